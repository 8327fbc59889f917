namespace Quasavel.LannoDex.DeviceLogic
{
    using System;
    using EventArgs;

    /// <summary>
    /// Operations shared by all generations. Calls that use the firmware take the ICommunication
    /// and return an ErrorCode.
    /// </summary>
    public interface IDevice
    {
        // CAN node of this device
        int CanNode { get; }

        // Type of communication to access the device
        CommunicationType CommunicationType { get; }

        // Number of the device
        int DeviceNumber { get; }

        // Defines if on trace level the communication of this device with the firmware is written to the log
        // The firmware must support this
        bool TraceCommunication { get; set; }

        // Serial number of USB device
        string UsbSerialNumber { get; }

        // Product number of USB device
        int UsbProductNumber { get; }

        // CAN node of periphery box
        // CAN node is needed to access the sensors of the device
        int PeripheryBoxNode { get; }

        // Parameters used by several methods
        int ShakerDriveTargetShakingSpeed { get; }
        int ShakerDriveDirectionOfRotation { get; }
        int ShakerDriveAccelerationRamp { get; }
        int TemperatureControllerTargetTemperature { get; }
        int TemperatureControllerSupervisionTimeout { get; }
        int TemperatureControllerSupervisionTolerance { get; }
        int TemperatureControllerSecurityTolerance { get; }

        // Occurs in Debug-mode; is used to output trace Strings
        event EventHandler<TraceMessageEventArgs> TraceMessage;

        //// Devices functions

        // Parameterless methods can access the property CAN node and can safely be called by the client
        ErrorCode Initialize(ICommunication communication);
        ErrorCode StopShaker(ICommunication communication);
        /// <summary>
        /// shakingTime defaults to null, so callers may leave it out and pass only the speed.
        /// </summary>
        ErrorCode StartShaker(ICommunication communication, int shakingSpeed, int? shakingTime = null);
        ErrorCode WaitForShaker(ICommunication communication);
        ErrorCode GetShakerSpeed(ICommunication communication, out int shakingSpeed);
        /// <summary>
        /// Returns void and takes no ICommunication, so it can report no firmware ErrorCode. The
        /// same holds for SetTemperatureParameter.
        /// </summary>
        void SetShakerParameter(ShakingDirection shakingDirection, int shakingAccRamp);
        void GetShakerParameter(out ShakingDirection shakingDirection, out int shakingAccRamp);
        ErrorCode SetPlateLock(ICommunication communication, PlateLock plateLock);
        ErrorCode StartTemperatureControl(ICommunication communication, double temperature);
        ErrorCode StopTemperatureControl(ICommunication communication);
        ErrorCode WaitForTemperatureControl(ICommunication communication);
        ErrorCode GetTemperature(ICommunication communication, out double temperature);
        ErrorCode GetTemperatureState(ICommunication communication, out TemperatureState temperatureState);
        /// <summary>
        /// startTimeout is an int, while both ranges are doubles. GetTemperatureParameter returns
        /// the same three values in the same order.
        /// </summary>
        void SetTemperatureParameter(int startTimeout, double toleranceRange, double securityRange);
        void GetTemperatureParameter(out int startTimeout, out double toleranceRange, out double securityRange);
        ErrorCode GetFirmwareVersion(ICommunication communication, out string firmwareVersion);
        ErrorCode GetSerialNumber(ICommunication communication, out string serialNumber);
        /// <summary>
        /// All four outputs are assigned whenever the method returns normally, even with an error
        /// code, so check the code before using them.
        /// </summary>
        ErrorCode GetDeviceStatus(ICommunication communication, out PlateLock plateLock, out bool isTemperatureControlActive, out bool isHeatingUp, out bool isShaking);
        ErrorCode StartTemperatureRecording(ICommunication communication);
        ErrorCode RequestRecordedTemperatureData(ICommunication communication, out double[] temperatureData);
        ErrorCode StopTemperatureRecording(ICommunication communication);
        ErrorCode SendFirmwareCommand(ICommunication communication, string command, string parameterString, out string response);
        /// <summary>
        /// A combined failure comes back as the single value HeatingAndShakingError, not as two
        /// results.
        /// </summary>
        ErrorCode GetMonitorStatus(ICommunication communication, int shakingTolerance, out MonitorResult monitorResult);
        ErrorCode ValidateDeviceGeneration(ICommunication communication);

        // Bereich Qualifizierung

        /// <summary>
        /// Ermittelt, ob der Schüttler aktiv ist.
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="isShaking">Ergebnis: Ist der Schüttler aktiv (true) oder nicht (false)?</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetShakingStatus(ICommunication communication, out bool isShaking);
    }
}
