using Quasavel.LannoDex.DeviceLogic.EventArgs;
using Quasavel.LannoDex.DeviceLogic.Exceptions;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quasavel.LannoDex.DeviceLogic.Hhs3G
{
    /// <summary>
    /// Logical representation of a LannoDex device.
    /// Implements IHhs3GSpecificCommands.
    /// </summary>
    public class Device : IDevice, IHhs3GSpecificCommands
    {
        /// <summary>
        /// This value has two uses: the sleep between shaker status polls, and the margin before
        /// ShakingFinishedTime at which WaitForShaker stops polling.
        /// </summary>
        private const int CheckShakingStatusInterval = 5; //// 5 seconds
        /// <summary>
        /// This value has the same two uses for WaitForTemperatureControl: the poll period and the
        /// margin before MaxHeatingUpTime.
        /// </summary>
        private const int CheckHeatingUpStatusInterval = 5; //// 5 seconds
        /// <summary>
        /// This factor converts rpm to the firmware speed unit on start and back on reading. 1000
        /// rpm is sent as 800, and a reading of 800 reports 1000 rpm. Casts truncate, so 999 rpm is
        /// sent as 799 and read back as 998.
        /// </summary>
        private const double RpmToIpsFactor = 1.25;
        private const double Rps2ToIps2Factor = 1.25;

        /// <summary>
        /// The fixed number of verification slots read and written. Patterns are queried with group
        /// indices 1 to 24.
        /// </summary>
        private const int NumberOfVerificationEntries = 24;
        /// <summary>
        /// The smart adapter base curve must contain exactly this many values; otherwise RangeError
        /// is returned.
        /// </summary>
        private const int NumberOfTemperatureValuesSmartAdapter = 121;
        /// <summary>
        /// Serves both as the ParseExact format and as a literal placeholder. A date field equal to
        /// this text is read as DateTime.MinValue.
        /// </summary>
        private const string DefaultVerificationDate = "yyMMddHHmm";

        /// <summary>
        /// After these two shaker codes, StartShaker and StopShaker initialize the shaker once and
        /// retry.
        /// </summary>
        private const int FwErrorShakerNotInitialized = (int)FwErrorCode.ShakerDriveIsNotInitialized;
        private const int FwErrorShakerStepLoss = (int)FwErrorCode.ShakerDriveMovementFailed;
        /// <summary>
        /// Returned by GetThreeDigitsErrorCode when no status gives a non-zero code or when a query
        /// fails. It maps to UnknownFirmwareError.
        /// </summary>
        private const int FwErrorGeneralNoReason = (int)FwErrorCode.UnknownFirmwareError;

        /// <summary>
        /// Frame 30 feeds RequestRecordedTemperatureData. Frames 21 and 22 feed the per-sensor
        /// curves of the heating measurements.
        /// </summary>
        private const int RecorderFrameIndexHeaterShaker = 30;
        private const int RecorderFrameIndexTemperatureSensor1 = 21;
        private const int RecorderFrameIndexTemperatureSensor2 = 22;
        private const int RecorderDataFieldIndexTemperature = 0;
        /// <summary>
        /// The upper limit for one buffer read. Larger recordings are fetched in chunks with
        /// increasing offsets.
        /// </summary>
        private const int RecorderMaxNumberOfValuesPerReadDataCall = 100;

        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Device" /> class.
        /// Allowed communication types: Star.
        /// </summary>
        /// <param name="canNode">The can node (not used for Star).</param>
        /// <param name="deviceNumber">The device number of the device.</param>
        public Device(int canNode, int deviceNumber)
        {
            // The other constructors chain to this one for the defaults, then overwrite
            // communication type, builder, pattern set and prefix.
            CommunicationType = CommunicationType.Star;
            CommandBuilder = new CommandBuilder(ProtocolType.Star);
            ParameterPattern = new ParameterPattern(ProtocolType.Star);

            CanNode = canNode;
            DeviceNumber = deviceNumber;

            //// do not initialize from firmware information and set to default values
            ShakerDriveAccelerationRamp = 1250; //// [Hz/s] - default shaker acceleration is 1000 rpm/s, but 750 rpm/s has more torque
            ShakerDriveDirectionOfRotation = 0;

            TemperatureControllerTargetTemperature = 0;
            // These three values are sent with every StartTemperatureControl. Changes made through
            // SetTemperatureParameter take effect at the next start.
            TemperatureControllerSupervisionTimeout = 1800; //// 30 min
            TemperatureControllerSupervisionTolerance = 20; //// 2 °C (set value as tenths of °C)
            TemperatureControllerSecurityTolerance = 60; //// 6 °C (set value as tenths of °C)

            ShakerDriveTargetShakingSpeed = 0;
            // Until a timed start stores a later time, WaitForShaker skips its polling loop and
            // goes straight to the firmware wait.
            ShakingFinishedTime = DateTime.Now;
            // WaitForTemperatureControl overwrites this before reading it.
            MaxHeatingUpTime = DateTime.Now;

            TraceCommunication = true;

            UsbProductNumber = 1;
            UsbSerialNumber = "";

            PeripheryBoxNode = 0;

            // Every command is sent with this prefix. For Star it is "T" plus the CAN node, so
            // node 3 gives "T3".
            CommandPrefix = "T" + canNode.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Device" /> class.
        /// Allowed communication types: Usb.
        /// </summary>
        /// <param name="canNode">The can node (not used for Usb).</param>
        /// <param name="deviceNumber">The device number of the device.</param>
        /// <param name="usbSerialNumber">The Usb serial number.</param>
        /// <param name="usbProductNumber">The Usb product number.</param>
        public Device(int canNode, int deviceNumber, string usbSerialNumber, int usbProductNumber)
            : this(canNode, deviceNumber)
        {
            // Overrides the Star type set by the chained constructor, but the command protocol
            // stays Star.
            CommunicationType = CommunicationType.Usb;
            CommandBuilder = new CommandBuilder(ProtocolType.Star);
            ParameterPattern = new ParameterPattern(ProtocolType.Star);

            UsbProductNumber = usbProductNumber;
            UsbSerialNumber = usbSerialNumber;

            //// Command prefix is CanNode - 1 (refers to Star, but for being compatible, keep it)
            CommandPrefix = "T" + (canNode - 1).ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Device" /> class.
        /// Allowed communication types: Vov, Vantage.
        /// </summary>
        /// <param name="peripheryBoxNode">The periphery box node.</param>
        /// <param name="canNode">The can node in the periphery box.</param>
        /// <param name="deviceNumber">The device number of the device.</param>
        /// <param name="protocolType">The firmware command protocol (Vov, Vantage).</param>
        public Device(int peripheryBoxNode, int canNode, int deviceNumber, ProtocolType protocolType)
            : this(canNode, deviceNumber)
        {
            // Only Xrp selects Vov. Every other protocol type, Star included, is treated as
            // Vantage.
            switch (protocolType)
            {
                case ProtocolType.Xrp:
                    CommunicationType = CommunicationType.Vov;
                    break;

                default:
                    CommunicationType = CommunicationType.Vantage;
                    break;
            }

            CommandBuilder = new CommandBuilder(protocolType);
            ParameterPattern = new ParameterPattern(protocolType);

            PeripheryBoxNode = peripheryBoxNode;

            // The prefix addresses a CAN node behind a periphery box. Box 1 and node 3 give
            // "B1T3".
            CommandPrefix = "B" + PeripheryBoxNode.ToString() + "T" + canNode.ToString();
        }

        #endregion Constructors and destructor

        #region Public properties - IDevice

        /// <summary>
        /// Gets the can node.
        /// </summary>
        public int CanNode { get; }

        /// <summary>
        /// Gets the communication type of the device: Star/Vantage/ Vov / Usb.
        /// </summary>
        public CommunicationType CommunicationType { get; }

        /// <summary>
        /// Gets the device number.
        /// </summary>
        public int DeviceNumber { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the device's communication should be traced.
        /// </summary>
        public bool TraceCommunication { get; set; }

        #endregion Public properties - IDevice

        #region Public properties - IHhs3GSpecificCommands

        /// <summary>
        /// Gets the Usb com parameter for standard Usb's.
        /// </summary>
        public string UsbSerialNumber { get; }

        /// <summary>
        /// Gets the Usb product number to decide Usb or Usb-CAN.
        /// </summary>
        public int UsbProductNumber { get; }

        /// <summary>
        /// Gets the Periphery box node.
        /// </summary>
        public int PeripheryBoxNode { get; }

        /// <summary>
        /// Gets the target shaking speed in rpm.
        /// </summary>
        public int ShakerDriveTargetShakingSpeed { get; private set; }

        /// <summary>
        /// Gets the actual shaker direction of rotation.
        /// </summary>
        public int ShakerDriveDirectionOfRotation { get; private set; }

        /// <summary>
        /// Gets the actual acceleration ramp.
        /// </summary>
        public int ShakerDriveAccelerationRamp { get; private set; }

        /// <summary>
        /// Gets the temperature controller target temperature in tenths of a degree.
        /// </summary>
        public int TemperatureControllerTargetTemperature { get; private set; }

        /// <summary>
        /// Gets timeout for starting a temperature controller operation in seconds.
        /// </summary>
        public int TemperatureControllerSupervisionTimeout { get; private set; }

        /// <summary>
        /// Gets tolerance range of supervision in tenths of a degree.
        /// </summary>
        public int TemperatureControllerSupervisionTolerance { get; private set; }

        /// <summary>
        /// Gets security range range of supervision in tenths of a degree.
        /// </summary>
        public int TemperatureControllerSecurityTolerance { get; private set; }

        #endregion Public properties - IHhs3GSpecificCommands

        #region Private Properties

        /// <summary>
        /// Gets or sets the command prefix.
        /// The result of firmware commands are prefixed by a specific character set for Star, Usb, Vantage and Vov.
        /// </summary>
        private string CommandPrefix { get; set; }

        /// <summary>
        /// The expected end of the current timed shaking. An untimed start leaves the previous
        /// value in place.
        /// </summary>
        private DateTime ShakingFinishedTime { get; set; }

        /// <summary>
        /// The deadline for the polling phase of WaitForTemperatureControl.
        /// </summary>
        private DateTime MaxHeatingUpTime { get; set; }

        private CommandBuilder CommandBuilder { get; set; }

        private ParameterPattern ParameterPattern { get; set; }

        #endregion Private Properties

        /// <summary>
        /// Occurs when a message should be traced.
        /// </summary>
        public event EventHandler<TraceMessageEventArgs> TraceMessage;

        /// <summary>
        /// Initialization should be done before first access to the device.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode Initialize(ICommunication communication)
        {
            IFwCommand fwCommand;

            try
            {
                //// Check if smart adapter is connected
                fwCommand = CommandBuilder.RequestSmartAdapterData();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                int partNumber = fwResponse.GetNumericParameterValue(ParameterPattern.SmartAdapterData, 1);
                // The part number is group 1 of the smart adapter pattern. Zero ends
                // initialization with NoConnectionError, although the finally block still runs.
                if (partNumber == 0)
                {
                    OnTraceMessage(new TraceMessageEventArgs("Smart adapter is not connected or defect."));
                    return ErrorCode.NoConnectionError;
                }

                fwCommand = CommandBuilder.RequestInitializeStatus();
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                // Drive initialization runs only for status 0. Any other value goes straight to
                // the finally block.
                int initializeStatus = fwResponse.GetNumericParameterValue(ParameterPattern.InitializeStatus, 1);

                //// not yet initialized
                if (initializeStatus == 0)
                {
                    // Each step throws on a firmware error. A failing step skips the remaining
                    // ones, and its mapped code is returned.
                    fwCommand = CommandBuilder.InitializePlateLockDrive();
                    SendFirmwareCommand(communication, fwCommand);
                    fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Close);
                    SendFirmwareCommand(communication, fwCommand);
                    fwCommand = CommandBuilder.InitializeShakerDrive();
                    SendFirmwareCommand(communication, fwCommand);
                }
            }
            catch (FirmwareErrorReceivedException exception)
            {
                // The mapped code is returned, but the finally block still checks the status and
                // may open the plate lock.
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }
            finally
            {
                // This block runs after every outcome of the try: normal completion, the
                // NoConnectionError return, a caught exception or an uncaught one. Its own
                // failures are only traced, so they do not replace the result chosen above.
                try
                {
                    fwCommand = CommandBuilder.RequestInitializeStatus();
                    IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                    int initializeStatus = fwResponse.GetNumericParameterValue(ParameterPattern.InitializeStatus, 1);

                    //// Initialization successful
                    if (initializeStatus == 1)
                    {
                        // Only a fully initialized device is checked here. Field 2 of the heater
                        // status is read as "controller active" and field 1 as "heating up", the
                        // same reading GetDeviceStatus uses.
                        fwCommand = CommandBuilder.RequestHeaterStatus();
                        fwResponse = SendFirmwareCommand(communication, fwCommand);
                        bool isTemperatureControlActive = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 2) != 0;
                        bool isHeatingUp = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 1) != 0;

                        fwCommand = CommandBuilder.RequestShakerDriveStatus();
                        fwResponse = SendFirmwareCommand(communication, fwCommand);
                        bool isShaking = fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveStatus, 2) != 0;

                        //// Bring open position if no error or inconsistencies occurred
                        if (!isShaking && !isHeatingUp && !isTemperatureControlActive)
                        {
                            fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                            SendFirmwareCommand(communication, fwCommand);
                        }
                    }
                }
                catch (Exception exception)
                {
                    OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                }
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the shaker.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="shakingSpeed">The shaking speed in rpm.</param>
        /// <param name="shakingTime">The shaking time in [sec], only needed by ShakerDriveTimed commands.</param>
        /// <returns>>An enum's error code.</returns>
        public ErrorCode StartShaker(ICommunication communication, int shakingSpeed, int? shakingTime = null)
        {
            IFwCommand fwCommand;

            try
            {
                // The plate lock is closed before any shaker command. Every failure caught by the
                // outer handler tries to reopen it.
                fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Close);
                SendFirmwareCommand(communication, fwCommand);

                IFwCommand startShakerCommand;
                // With 1000 rpm and the default ramp of 1250, the speed sent is 800 and the
                // acceleration 1000. Fractions are truncated by the casts.
                int shakingSpeedIps = (int)(shakingSpeed / RpmToIpsFactor);
                int accelerationIps = (int)(ShakerDriveAccelerationRamp / RpmToIpsFactor);
                DateTime shakingFinishedTime;

                // An untimed start keeps the previous ShakingFinishedTime. WaitForShaker polls
                // only if that older time still lies more than 5 s ahead.
                if (shakingTime is null)
                {
                    startShakerCommand = CommandBuilder.StartShakerDrive(ShakerDriveDirectionOfRotation, shakingSpeedIps, accelerationIps);
                    shakingFinishedTime = ShakingFinishedTime;
                }
                else
                {
                    startShakerCommand = CommandBuilder.StartShakerDriveTimed((int)shakingTime, ShakerDriveDirectionOfRotation, shakingSpeedIps, accelerationIps);
                    // The finish time is computed before the command is sent, but it is stored
                    // only after the start was accepted.
                    shakingFinishedTime = DateTime.Now.AddSeconds((double)shakingTime);
                }

                try
                {
                    SendFirmwareCommand(communication, startShakerCommand);
                }
                catch (FirmwareErrorReceivedException exception)
                {
                    // Only one recovery attempt is made: the shaker is initialized and the same
                    // start command is resent. A second failure of either call goes to the outer
                    // handler.
                    if (exception.FwResponse.ErrorCode == FwErrorShakerNotInitialized ||
                        exception.FwResponse.ErrorCode == FwErrorShakerStepLoss)
                    {
                        //// try to initialize shaker first
                        fwCommand = CommandBuilder.InitializeShakerDrive();
                        SendFirmwareCommand(communication, fwCommand);
                        //// and retry
                        SendFirmwareCommand(communication, startShakerCommand);
                    }
                    else
                    {
                        return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
                    }
                }

                // Assigned only after an accepted start, so a failed start leaves the previous
                // finish time.
                ShakingFinishedTime = shakingFinishedTime;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                // Reopening is best effort. Its failure is swallowed so that the original firmware
                // error is the one reported.
                try
                {
                    fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch
                {
                }

                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            // Only a successful start sets the target speed that GetMonitorStatus compares
            // against.
            ShakerDriveTargetShakingSpeed = shakingSpeed;

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the shaker.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode StopShaker(ICommunication communication)
        {
            IFwCommand fwCommand;

            try
            {
                try
                {
                    fwCommand = CommandBuilder.StopShakerDrive();
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch (FirmwareErrorReceivedException exception)
                {
                    // This is the same single recovery as in StartShaker: initialize, then send a
                    // fresh stop command.
                    if (exception.FwResponse.ErrorCode == FwErrorShakerNotInitialized ||
                        exception.FwResponse.ErrorCode == FwErrorShakerStepLoss)
                    {
                        //// try to initialize shaker first
                        fwCommand = CommandBuilder.InitializeShakerDrive();
                        SendFirmwareCommand(communication, fwCommand);
                        //// and resend the stop command
                        fwCommand = CommandBuilder.StopShakerDrive();
                        SendFirmwareCommand(communication, fwCommand);
                    }
                    else
                    {
                        return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
                    }
                }

                // The plate lock opens only after the stop was accepted.
                fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                try
                {
                    fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch
                {
                }

                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            // A target of 0 makes GetMonitorStatus accept any measured speed.
            ShakerDriveTargetShakingSpeed = 0;

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Waits for shaker.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode WaitForShaker(ICommunication communication)
        {
            IFwCommand fwCommand;

            try
            {
                // This polls every 5 s until the drive reports idle, or until 5 s before
                // ShakingFinishedTime. If the finish time is already that close or past, no status
                // is requested here.
                while (DateTime.Now.CompareTo(ShakingFinishedTime.AddSeconds(-CheckShakingStatusInterval)) < 0)
                {
                    fwCommand = CommandBuilder.RequestShakerDriveStatus();
                    IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                    bool isShaking = fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveStatus, 2) != 0;
                    if (!isShaking)
                    {
                        break;
                    }

                    Thread.Sleep(CheckShakingStatusInterval * 1000);
                }

                try
                {
                    // The firmware-side wait for standstill runs in every case, whether the loop
                    // ended early or reached its time limit.
                    fwCommand = CommandBuilder.WaitUntilShakerDriveIsStopped();
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch (FirmwareErrorReceivedException)
                {
                    //// The HHS has not stopped the shaking
                    fwCommand = CommandBuilder.StopShakerDrive();
                    // A firmware error from the wait leads to an explicit stop and ParameterError
                    // instead of the mapped firmware code. An error from this stop goes to the
                    // outer handler.
                    SendFirmwareCommand(communication, fwCommand);
                    return ErrorCode.ParameterError;
                }
                catch (ParameterNotExtractableException exception)
                {
                    //// The HHS has not sent back the needed parameters
                    fwCommand = CommandBuilder.StopShakerDrive();
                    // Missing parameters in the wait answer are handled the same way: stop the
                    // shaker, trace, and report ParameterError.
                    SendFirmwareCommand(communication, fwCommand);
                    OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                    return ErrorCode.ParameterError;
                }

                // The plate lock is opened only after standstill was confirmed by the wait
                // command.
                fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                try
                {
                    fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch
                {
                }

                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            ShakerDriveTargetShakingSpeed = 0;

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the current shaking speed in rpm.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="shakingSpeed">The shaking speed.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetShakerSpeed(ICommunication communication, out int shakingSpeed)
        {
            shakingSpeed = 0;
            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestRotationSpeed();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                // Only the first space-separated token of the speed field is used.
                string retVal = fwResponse.GetStringParameterValue(ParameterPattern.ShakerDriveCurrentSpeed, 1);
                string[] values = retVal.Split(' ');
                // A non-numeric first token is reported as ParameterError, with shakingSpeed left
                // at 0.
                if (!int.TryParse(values[0], out int returnValue))
                {
                    throw new ParameterNotExtractableException("Cannot extract the shaking speed.");
                }

                shakingSpeed = (int)(returnValue * RpmToIpsFactor);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sets the shaker parameter.
        /// </summary>
        /// <param name="shakingDirection">The shaking direction.</param>
        /// <param name="shakingAccRamp">The shaking acc ramp.</param>
        public void SetShakerParameter(ShakingDirection shakingDirection, int shakingAccRamp)
        {
            // These values are only stored. They reach the device with the next StartShaker.
            ShakerDriveAccelerationRamp = shakingAccRamp;
            ShakerDriveDirectionOfRotation = (int)shakingDirection;
        }

        /// <summary>
        /// Gets the shaker parameter.
        /// </summary>
        /// <param name="shakingDirection">The shaking direction.</param>
        /// <param name="shakingAccRamp">The shaking acc ramp.</param>
        public void GetShakerParameter(out ShakingDirection shakingDirection, out int shakingAccRamp)
        {
            shakingAccRamp = ShakerDriveAccelerationRamp;
            shakingDirection = (ShakingDirection)ShakerDriveDirectionOfRotation;
        }

        /// <summary>
        /// Sets the plate lock.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="plateLock">The plate lock.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode SetPlateLock(ICommunication communication, PlateLock plateLock)
        {
            IFwCommand fwCommand;

            try
            {
                // The enum value is passed to the firmware as the number of the predefined
                // position.
                int plateLockDiscreteValues = (int)plateLock;
                fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition(plateLockDiscreteValues);
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                try
                {
                    // After a failure the plate lock is sent to open, even when opening was what
                    // failed.
                    fwCommand = CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    SendFirmwareCommand(communication, fwCommand);
                }
                catch
                {
                }

                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the temperature control.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="temperature">The temperature in degree Celsius.</param>
        /// <returns>
        /// An enum's error code.
        /// </returns>
        public ErrorCode StartTemperatureControl(ICommunication communication, double temperature)
        {
            IFwCommand fwCommand;

            try
            {
                // Converted to tenths of a degree with truncation, so 37.56 °C becomes 375.
                int temperatureFp1 = (int)(temperature * 10);

                fwCommand = CommandBuilder.StartTemperatureController(
                    temperatureFp1,
                    TemperatureControllerSupervisionTimeout,
                    TemperatureControllerSupervisionTolerance,
                    TemperatureControllerSecurityTolerance);

                SendFirmwareCommand(communication, fwCommand);
                // Updated only after the firmware accepted the start, because GetMonitorStatus
                // compares against it.
                TemperatureControllerTargetTemperature = temperatureFp1;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the temperature control.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode StopTemperatureControl(ICommunication communication)
        {
            try
            {
                IFwCommand fwCommand = CommandBuilder.SwitchOffTemperatureController();
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            // A value of zero disables the temperature check in GetMonitorStatus.
            TemperatureControllerTargetTemperature = 0;

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Waits for temperature control.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode WaitForTemperatureControl(ICommunication communication)
        {
            IFwCommand fwCommand;

            try
            {
                // The deadline comes from the configured supervision timeout, 1800 s by default.
                // Polling ends 5 s before it.
                MaxHeatingUpTime = DateTime.Now.AddSeconds(TemperatureControllerSupervisionTimeout);

                while (DateTime.Now.CompareTo(MaxHeatingUpTime.AddSeconds(-CheckHeatingUpStatusInterval)) < 0)
                {
                    fwCommand = CommandBuilder.RequestHeaterStatus();
                    IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                    int heaterPermission = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 1);
                    int statusField = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 4);
                    // Field 1 equal to 0 together with field 4 equal to 3 ends polling early.
                    if (heaterPermission == 0 && statusField == 3)
                    {
                        break;
                    }

                    double actualTemperature;
                    // The returned error code is ignored. On a failed read, the traced temperature
                    // is 0.
                    GetTemperature(communication, out actualTemperature);
                    OnTraceMessage(new TraceMessageEventArgs("Current temperature (°C) = " + actualTemperature.ToString(CultureInfo.InvariantCulture)));
                    Thread.Sleep(CheckHeatingUpStatusInterval * 1000);
                }

                // The firmware wait follows in every case, both after an early break and when the
                // deadline is near.
                fwCommand = CommandBuilder.WaitUntilTargetTemperatureIsReached();
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the temperature in degree Celsius.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="temperature">The temperature in °C.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetTemperature(ICommunication communication, out double temperature)
        {
            // Stays 0 on any error return.
            temperature = 0;
            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestActualTemperature();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                double temperature1 = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerCurrentSensorValue, 1);
                double temperature2 = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerCurrentSensorValue, 2);

                // Both sensors report tenths, so dividing the sum by 20 gives the mean in °C. For
                // example, 370 and 374 give 37.2.
                temperature = (temperature1 + temperature2) / 20; //// Mean of both sensors in °C
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the state of the temperature.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="temperatureState">State of the temperature.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetTemperatureState(ICommunication communication, out TemperatureState temperatureState)
        {
            // On an error return the state stays Ok, so callers must check the returned ErrorCode.
            temperatureState = TemperatureState.Ok; //// default value
            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestHeaterStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                // Field 5 carries a firmware error code. Only the four codes below map to a state;
                // any other code becomes ParameterError.
                int temperatureController = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 5);

                switch ((FwErrorCode)temperatureController)
                {
                    case FwErrorCode.NoError:
                        temperatureState = TemperatureState.Ok;
                        break;

                    case FwErrorCode.HeaterTemperatureOutOfSupervisionRange:
                        temperatureState = TemperatureState.OutOfRange;
                        break;

                    case FwErrorCode.HeaterTemperatureOutOfSecurityRange:
                        temperatureState = TemperatureState.OutOfSecurity;
                        break;

                    case FwErrorCode.HeaterControlSupervisionTimeout:
                        temperatureState = TemperatureState.TimeOut;
                        break;

                    default:
                        throw new ParameterNotExtractableException(
                            "Cannot map the returned temperature error '" + temperatureController +
                            "' from the response '" + fwResponse.ResponseString + "' to a temperature state because the error has not been defined.");
                }
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sets the temperature parameter.
        /// </summary>
        /// <param name="startTimeout">The start timeout in seconds.</param>
        /// <param name="toleranceRange">The tolerance range in °C.</param>
        /// <param name="securityRange">The security range in °C.</param>
        public void SetTemperatureParameter(int startTimeout, double toleranceRange, double securityRange)
        {
            TemperatureControllerSupervisionTimeout = startTimeout;
            // Converted from degrees to tenths with truncation, so 2.5 becomes 25.
            TemperatureControllerSupervisionTolerance = (int)(toleranceRange * 10);
            TemperatureControllerSecurityTolerance = (int)(securityRange * 10);
        }

        /// <summary>
        /// Gets the temperature parameter.
        /// </summary>
        /// <param name="startTimeout">The start timeout in seconds.</param>
        /// <param name="toleranceRange">The tolerance range in °C.</param>
        /// <param name="securityRange">The security range in °C.</param>
        public void GetTemperatureParameter(out int startTimeout, out double toleranceRange, out double securityRange)
        {
            startTimeout = TemperatureControllerSupervisionTimeout;
            // The reverse of SetTemperatureParameter: 25 gives 2.5.
            toleranceRange = TemperatureControllerSupervisionTolerance / 10d;
            securityRange = TemperatureControllerSecurityTolerance / 10d;
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <returns>>An enum's error code.</returns>
        public ErrorCode GetFirmwareVersion(ICommunication communication, out string firmwareVersion)
        {
            firmwareVersion = "";

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestFirmwareVersion();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                firmwareVersion = fwResponse.GetStringParameterValue(ParameterPattern.FirmwareVersion, 1);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetSerialNumber(ICommunication communication, out string serialNumber)
        {
            serialNumber = "";

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestTechnicalStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                string returnValue = fwResponse.GetStringParameterValue(ParameterPattern.TechnicalStatus, 1);

                string[] returnValues = returnValue.Split('/');

                // The technical status must split into exactly three parts on '/'. The serial
                // number is the third part, up to the first space, so "A/B/C D" gives "C".
                if (returnValues.Length != 3)
                {
                    throw new ParameterNotExtractableException("Could not extract the serial number from the response '" + fwResponse.ResponseString + "'.");
                }

                serialNumber = returnValue.Split(' ')[0].Split('/')[2];
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the state of the device.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="plateLock">The state of the plate lock.</param>
        /// <param name="isTemperatureControlActive">if set to <c>true</c> [is temperature control active].</param>
        /// <param name="isHeatingUp">if set to <c>true</c> [is heating up].</param>
        /// <param name="isShaking">if set to <c>true</c> [is shaking].</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetDeviceStatus(ICommunication communication, out PlateLock plateLock, out bool isTemperatureControlActive, out bool isHeatingUp, out bool isShaking)
        {
            // The defaults describe a closed, busy device. On an error return, values read before
            // the failure are kept and the rest keep these defaults.
            plateLock = PlateLock.Close;
            isShaking = true;
            isTemperatureControlActive = true;
            isHeatingUp = true;

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestPlateLockDriveStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                int discretePlateLockState = fwResponse.GetNumericParameterValue(ParameterPattern.PlateLockDriveStatus, 2);
                // Status field 2 equal to 1 maps to (PlateLock)0. Every other value maps to
                // (PlateLock)1.
                plateLock = (PlateLock)(discretePlateLockState == 1 ? 0 : 1);

                fwCommand = CommandBuilder.RequestHeaterStatus();
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                isTemperatureControlActive = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 2) != 0;
                isHeatingUp = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 1) != 0;

                fwCommand = CommandBuilder.RequestShakerDriveStatus();
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                isShaking = fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveStatus, 2) != 0;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the temperature recording.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode StartTemperatureRecording(ICommunication communication)
        {
            try
            {
                IFwCommand fwCommand = CommandBuilder.StartTemperatureRecording();
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Requests the recorded temperature data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="temperatureData">The temperature data.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode RequestRecordedTemperatureData(ICommunication communication, out double[] temperatureData)
        {
            temperatureData = Array.Empty<double>();

            try
            {
                // Frame 30, temperature field. All recorded values are returned, without trimming.
                temperatureData = RequestAndConvertRecordedTemperatureData(communication, RecorderFrameIndexHeaterShaker, RecorderDataFieldIndexTemperature).ToArray();
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the temperature recording.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode StopTemperatureRecording(ICommunication communication)
        {
            try
            {
                IFwCommand fwCommand = CommandBuilder.StopTemperatureRecording();
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the state of the monitor.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="shakingTolerance">The tolerance range of the shaking speed.</param>
        /// <param name="monitorResult">The monitor result.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetMonitorStatus(ICommunication communication, int shakingTolerance, out MonitorResult monitorResult)
        {
            // This stays at the worst result on every error return.
            monitorResult = MonitorResult.HeatingAndShakingError;
            IFwCommand fwCommand;
            bool isTempErrorInTolerance = false;
            bool isShakingErrorInTolerance = false;

            try
            {
                //// temperature
                fwCommand = CommandBuilder.RequestHeaterStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                int heaterPermission = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 1);

                // The temperature is compared only while field 1 of the heater status is 0.
                // Otherwise it counts as in tolerance.
                if (heaterPermission == 0)
                {
                    // A failed temperature read ends monitoring with that code, and the result
                    // stays at its worst value.
                    ErrorCode temperatureErrorCode = GetTemperature(communication, out double temperature);
                    if (temperatureErrorCode != ErrorCode.NoError)
                    {
                        return temperatureErrorCode;
                    }

                    // The bounds are strict and in tenths. A target of 370 with tolerance 20
                    // accepts 35.1 to 38.9 °C, but not 35.0 or 39.0. A target of 0 accepts any
                    // temperature.
                    if ((temperature * 10 > (TemperatureControllerTargetTemperature - TemperatureControllerSupervisionTolerance) &&
                        temperature * 10 < (TemperatureControllerTargetTemperature + TemperatureControllerSupervisionTolerance)) ||
                        TemperatureControllerTargetTemperature == 0)
                    {
                        isTempErrorInTolerance = true;
                    }

                    OnTraceMessage(new TraceMessageEventArgs(string.Format("{0}: The current temperature of device {1} is {2:0.##} [°C].",
                        nameof(GetMonitorStatus), DeviceNumber, temperature)));
                }
                else
                {
                    //// The heater state is off, so no temperature error is possible, because the correctness of the temperature control is supervised by the smartadapater itself
                    isTempErrorInTolerance = true;
                }

                //// shaking speed
                ErrorCode shakerSpeedErrorCode = GetShakerSpeed(communication, out int actualShakingSpeed);
                if (shakerSpeedErrorCode != ErrorCode.NoError)
                {
                    return shakerSpeedErrorCode;
                }

                // The bounds are inclusive and in rpm. A target of 1000 with tolerance 50 accepts
                // 950 to 1050. A target of 0 accepts any speed.
                if ((actualShakingSpeed >= (ShakerDriveTargetShakingSpeed - shakingTolerance) &&
                    actualShakingSpeed <= (ShakerDriveTargetShakingSpeed + shakingTolerance)) ||
                    ShakerDriveTargetShakingSpeed == 0)
                {
                    isShakingErrorInTolerance = true;
                }

                OnTraceMessage(new TraceMessageEventArgs(string.Format("{0}: The current shaking speed of device {1} is {2:0.##} [rpm].",
                        nameof(GetMonitorStatus), DeviceNumber, actualShakingSpeed)));
            }
            catch (FirmwareErrorReceivedException exception)
            {
                //// Possibly irreparable firmware error -> break monitoring
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            if (isTempErrorInTolerance && isShakingErrorInTolerance)
            {
                monitorResult = MonitorResult.Ok;
            }
            else if (isTempErrorInTolerance && !isShakingErrorInTolerance)
            {
                monitorResult = MonitorResult.ShakingError;
            }
            else if (!isTempErrorInTolerance && isShakingErrorInTolerance)
            {
                monitorResult = MonitorResult.HeatingError;
            }
            else
            {
                monitorResult = MonitorResult.HeatingAndShakingError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sends an individual firmware command.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="command">The command of one or more characters.</param>
        /// <param name="parameterString">The parameter string.</param>
        /// <param name="response">The response.</param>
        /// <returns>
        /// An enum's error code.
        /// </returns>
        public ErrorCode SendFirmwareCommand(ICommunication communication, string command, string parameterString, out string response)
        {
            IFwCommand fwCommand = new FwCommand(command, parameterString);
            try
            {
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                response = fwResponse.ResponseString;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                // The raw answer is returned even when it carried a firmware error.
                response = exception.FwResponse.ResponseString;
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Validates the device generation.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>
        /// An enum's error code.
        /// </returns>
        public ErrorCode ValidateDeviceGeneration(ICommunication communication)
        {
            try
            {
                ErrorCode errorCode = GetFirmwareVersion(communication, out string firmwareVersion);

                if (errorCode == ErrorCode.NoError)
                {
                    // Only the marker "(HHS 3G)" in the version text is accepted, with letters in
                    // either case.
                    if (Regex.Match(firmwareVersion, @"\([H,h][H,h][S,s] 3[G,g]\)").Success)
                    {
                        OnTraceMessage(new TraceMessageEventArgs($"Detected HHS 3G firmware version."));
                    }
                    else
                    {
                        return ErrorCode.UnknownDeviceGeneration;
                    }
                }

                // Errors reported by GetFirmwareVersion are passed through unchanged.
                return errorCode;
            }
            catch (ParameterNotExtractableException)
            {
                return ErrorCode.UnknownDeviceGeneration;
            }
            catch (FirmwareErrorReceivedException)
            {
                return ErrorCode.UnknownDeviceGeneration;
            }
            catch (System.ServiceModel.FaultException)
            {
                return ErrorCode.UnknownDeviceGeneration;
            }
        }

        /// <summary>
        /// Gets the state of shaking.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="isShaking">if set to <c>true</c> the shaker is busy.</param>
        /// <returns>An enum's error code.</returns>
        public ErrorCode GetShakingStatus(ICommunication communication, out bool isShaking)
        {
            // Defaults to shaking, so an error return is not read as idle.
            isShaking = true;

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestShakerDriveStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                isShaking = fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveStatus, 2) != 0;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the verification data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="verificationDates">The verification dates.</param>
        /// <param name="verificationStatus">The verification status.</param>
        /// <param name="verificationTemperatures">The verification temperatures.</param>
        /// <param name="verificationOrbits">The verification orbits.</param>
        /// <returns>An enum with error codes.</returns>
        public ErrorCode GetVerificationData(ICommunication communication, out DateTime[] verificationDates, out int[] verificationStatus, out double[] verificationTemperatures, out double[] verificationOrbits)
        {
            verificationDates = new DateTime[0];
            verificationStatus = new int[0];
            verificationTemperatures = new double[0];
            verificationOrbits = new double[0];

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestVerificationData();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);

                // Dates, temperatures and orbits come from the 24 data groups. Statuses come from
                // a separate pattern in the same response.
                string[] verificationData = GetStringArrayFromFirmwareResponse(fwResponse, ParameterPattern.VerificationData, NumberOfVerificationEntries);
                ExtractVerificationData(verificationData, out verificationDates, out verificationTemperatures, out verificationOrbits);

                verificationStatus = GetIntegerArrayFromFirmwareResponse(fwResponse, ParameterPattern.VerificationStatus, NumberOfVerificationEntries);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the serial numbers of the temperature sensors.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="serialNumberSensor1">The serial number sensor1.</param>
        /// <param name="serialNumberSensor2">The serial number sensor2.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode GetSerialNumbersOfTemperatureSensors(ICommunication communication, out string serialNumberSensor1, out string serialNumberSensor2)
        {
            // These stay null, not empty, on an error return.
            serialNumberSensor1 = null;
            serialNumberSensor2 = null;

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestTemperatureSensorSerialNumbers();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                serialNumberSensor1 = fwResponse.GetStringParameterValue(ParameterPattern.TemperatureSensorSerialNumbers, 1);
                serialNumberSensor2 = fwResponse.GetStringParameterValue(ParameterPattern.TemperatureSensorSerialNumbers, 2);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the smart adapter data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="partNumber">The part number.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="weight">The weight.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode GetSmartAdapterData(ICommunication communication, out int partNumber, out int serialNumber, out int weight)
        {
            partNumber = 0;
            serialNumber = 0;
            weight = 0;

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestSmartAdapterData();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                partNumber = fwResponse.GetNumericParameterValue(ParameterPattern.SmartAdapterData, 1);
                if (partNumber == 0)
                {
                    OnTraceMessage(new TraceMessageEventArgs("Smart adapter is not connected or defect."));
                    return ErrorCode.NoConnectionError;
                }

                serialNumber = fwResponse.GetNumericParameterValue(ParameterPattern.SmartAdapterData, 2);
                weight = fwResponse.GetNumericParameterValue(ParameterPattern.SmartAdapterData, 3);
                // A weight of zero or less is also treated as no connection, with part and serial
                // number already filled.
                if (weight <= 0)
                {
                    /* This case happens, if the comm stick is only connected to the Hhs3G device
                     * and the smart adapter is not connected at all.
                     */
                    OnTraceMessage(new TraceMessageEventArgs("Smart adapter is not connected or defect."));
                    return ErrorCode.NoConnectionError;
                }
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Measures the heating curve.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="targetStartTemperature">The target start temperature.</param>
        /// <param name="numberSeconds">The number seconds.</param>
        /// <param name="powerInWatt">The power in watt.</param>
        /// <param name="heatingCurveTemperatureValuesSensor1">The heating curve temperature values sensor1.</param>
        /// <param name="heatingCurveTemperatureValuesSensor2">The heating curve temperature values sensor2.</param>
        /// <param name="referenceCurveTemperatureValues">The reference curve temperature values.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode MeasureHeatingCurve(ICommunication communication, double targetStartTemperature, int numberSeconds, int powerInWatt, out double[] heatingCurveTemperatureValuesSensor1, out double[] heatingCurveTemperatureValuesSensor2, out double[] referenceCurveTemperatureValues)
        {
            heatingCurveTemperatureValuesSensor1 = Array.Empty<double>();
            heatingCurveTemperatureValuesSensor2 = Array.Empty<double>();
            referenceCurveTemperatureValues = Array.Empty<double>();

            ErrorCode rt;
            int startTemperature = (int)(targetStartTemperature * 10);

            try
            {
                // start stabilization at a starting temperature
                IFwCommand fwCommand = CommandBuilder.StartTemperatureController(startTemperature);
                // This overload gets only the temperature. The polling deadline in
                // WaitForTemperatureControl still comes from
                // TemperatureControllerSupervisionTimeout.
                SendFirmwareCommand(communication, fwCommand);
                rt = WaitForTemperatureControl(communication);

                // end stabilization
                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                // The controller is switched off before the power run. StopTemperatureControl also
                // resets the stored target to 0.
                rt = StopTemperatureControl(communication);
                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                // start power request
                WaitBeforeNextFirmwareCommand();
                fwCommand = CommandBuilder.HeaterPowerRun(powerInWatt);
                SendFirmwareCommand(communication, fwCommand);
                // The power runs for numberSeconds of wall time. Only the last numberSeconds
                // values of each sensor are kept afterwards.
                Thread.Sleep(numberSeconds * 1000);

                // end power request
                rt = StopTemperatureControl(communication);
                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                WaitBeforeNextFirmwareCommand();
                rt = GetTemperatureDataSensor1(communication, numberSeconds, out heatingCurveTemperatureValuesSensor1);
                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                rt = GetTemperatureDataSensor2(communication, numberSeconds, out heatingCurveTemperatureValuesSensor2);
                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                // This result is returned as is. A base curve of the wrong length gives
                // RangeError, with both sensor curves already filled.
                rt = GetSmartAdapterBaseTemperatureCurve(communication, out referenceCurveTemperatureValues);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return rt;
        }

        /// <summary>
        /// Measures the controlled heating.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="verificationTemperature">The verification temperature.</param>
        /// <param name="numberSeconds">The number seconds.</param>
        /// <param name="toleranceForTemperatureSupervision">The tolerance for temperature supervision.</param>
        /// <param name="controlledHeatingTemperatureValuesSensor1">The controlled heating temperature values sensor1.</param>
        /// <param name="controlledHeatingTemperatureValuesSensor2">The controlled heating temperature values sensor2.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode MeasureControlledHeating(ICommunication communication, double verificationTemperature, int numberSeconds, double? toleranceForTemperatureSupervision, out double[] controlledHeatingTemperatureValuesSensor1, out double[] controlledHeatingTemperatureValuesSensor2)
        {
            controlledHeatingTemperatureValuesSensor1 = Array.Empty<double>();
            controlledHeatingTemperatureValuesSensor2 = Array.Empty<double>();

            try
            {
                int targetTemperatureFp1 = (int)(verificationTemperature * 10);
                // Null leaves the tolerance unset. Otherwise it is converted from degrees to
                // tenths, so 0.5 becomes 5.
                int? toleranceForTemperatureSupervisionFp1 = toleranceForTemperatureSupervision is null ? null : (int?)((double)toleranceForTemperatureSupervision * 10);

                //// start heating
                if (TraceCommunication)
                {
                    OnTraceMessage(new TraceMessageEventArgs($"Preparation: Heating to target temperature ({verificationTemperature} °C)."));
                }

                // Only target and supervision tolerance are passed. Timeout and security tolerance
                // are left null.
                IFwCommand controlCommand = CommandBuilder.StartTemperatureController(targetTemperatureFp1, null, toleranceForTemperatureSupervisionFp1, null);
                SendFirmwareCommand(communication, controlCommand);
                ErrorCode rt = WaitForTemperatureControl(communication);

                //// stabilized at starting temperature, start observing for {numberSeconds} seconds
                if (TraceCommunication)
                {
                    OnTraceMessage(new TraceMessageEventArgs($"Start of temperature data recording period ({numberSeconds} s)."));
                }

                //// Wait for stabilization and run sampling (measurement by smart adapter)
                if (rt == ErrorCode.NoError)
                {
                    // The recording period is waited out only after the target was reached.
                    Thread.Sleep(numberSeconds * 1000);
                }

                //// Stop heating
                controlCommand = CommandBuilder.SwitchOffTemperatureController();
                // The controller is switched off even when waiting failed, before that error is
                // returned.
                SendFirmwareCommand(communication, controlCommand);

                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                if (TraceCommunication)
                {
                    OnTraceMessage(new TraceMessageEventArgs("Finished recording; gathering sensor data."));
                }

                WaitBeforeNextFirmwareCommand();
                rt = GetTemperatureDataSensor1(communication, numberSeconds, out controlledHeatingTemperatureValuesSensor1);

                if (rt != ErrorCode.NoError)
                {
                    return rt;
                }

                rt = GetTemperatureDataSensor2(communication, numberSeconds, out controlledHeatingTemperatureValuesSensor2);
                return rt;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }
        }

        /// <summary>
        /// Sets the verification data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="verificationDate">The verification date.</param>
        /// <param name="verificationResult">The verification result.</param>
        /// <param name="verificationTemperature">The verification temperature.</param>
        /// <param name="verificationOrbit">The verification orbit.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode SetVerificationData(ICommunication communication, DateTime verificationDate, int verificationResult, double verificationTemperature, double verificationOrbit)
        {
            try
            {
                //// read out verification values first
                IFwCommand fwCommand = CommandBuilder.RequestVerificationData();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                string[] verificationData = GetStringArrayFromFirmwareResponse(fwResponse, ParameterPattern.VerificationData, NumberOfVerificationEntries);
                int verificationTemperatureResult = (int)(verificationTemperature * 10);
                int verificationOrbitResult = (int)(verificationOrbit * 100);
                // The temperature is written in tenths, padded to four digits, and the orbit in
                // hundredths. For example, 37.0 °C and an orbit of 1.5 give "0370 150" after the
                // yyMMddHHmm date.
                string verification = $"{verificationDate:yyMMddHHmm} {verificationTemperatureResult.ToString().PadLeft(4, '0')} {verificationOrbitResult}";
                // The new entry goes into slot 0 and every stored entry moves up by one. Only the
                // first 24 are written back, so the former last entry drops out.
                string[] verificationResults = verificationData.Prepend(verification).ToArray();

                // The status list is shifted the same way, so index i of both arrays describes the
                // same verification.
                int[] verificationStatusData = GetIntegerArrayFromFirmwareResponse(fwResponse, ParameterPattern.VerificationStatus, NumberOfVerificationEntries).Prepend(verificationResult).ToArray();

                // Slots are written one command at a time. A failure partway leaves the earlier
                // slots already shifted and the later ones unchanged.
                for (int i = 0; i < NumberOfVerificationEntries; i++)
                {
                    fwCommand = CommandBuilder.StoreVerificationData(verificationResults[i], verificationStatusData[i].ToString(), i);
                    SendFirmwareCommand(communication, fwCommand);
                }
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="partNumber">The part number.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode GetPartNumber(ICommunication communication, out string partNumber)
        {
            partNumber = "";

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestTechnicalStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                string returnValue = fwResponse.GetStringParameterValue(ParameterPattern.TechnicalStatus, 1);

                string[] returnValues = returnValue.Split('/');

                if (returnValues.Length != 3)
                {
                    throw new ParameterNotExtractableException("Could not extract the part number from the response '" + fwResponse.ResponseString + "'.");
                }

                // The part number is the first part, so "A/B/C D" gives "A".
                partNumber = returnValue.Split(' ')[0].Split('/')[0];
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the shaker orbit.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="shakerOrbit">The shaker orbit.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode GetShakerOrbit(ICommunication communication, out double shakerOrbit)
        {
            shakerOrbit = 0;

            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestConfigurationOfHeaterShaker();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                // Field 2 is in hundredths, so 150 gives 1.5.
                shakerOrbit = (double)fwResponse.GetNumericParameterValue(ParameterPattern.HeaterShakerConfigurationData, 2) / 100;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Requests the orbit values from shaker initialization.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="orbitG1XAxis">The orbit g1 x axis.</param>
        /// <param name="orbitG1YAxis">The orbit g1 y axis.</param>
        /// <param name="orbitG2XAxis">The orbit g2 x axis.</param>
        /// <param name="orbitG2YAxis">The orbit g2 y axis.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode RequestOrbitValuesFromShakerInitialization(ICommunication communication, out double orbitG1XAxis, out double orbitG1YAxis, out double orbitG2XAxis, out double orbitG2YAxis)
        {
            orbitG1XAxis = 0;
            orbitG1YAxis = 0;
            orbitG2XAxis = 0;
            orbitG2YAxis = 0;

            try
            {
                // These values come from running a full shaker initialization, not from a status
                // query. Fields 4/5 and 11/12 are in hundredths.
                IFwCommand fwCommand = CommandBuilder.InitializeShakerDrive();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                orbitG1XAxis = (double)fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveInitializationMetaData, 4) / 100;
                orbitG1YAxis = (double)fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveInitializationMetaData, 5) / 100;
                orbitG2XAxis = (double)fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveInitializationMetaData, 11) / 100;
                orbitG2YAxis = (double)fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveInitializationMetaData, 12) / 100;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Requests the hardware temperature limit.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="hardwareTemperatureLimit">The hardware temperature limit.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode RequestHardwareTemperatureLimit(ICommunication communication, out double hardwareTemperatureLimit)
        {
            hardwareTemperatureLimit = 0;
            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestModuleAdjustmentData();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                // The limit is in tenths, so 1050 gives 105.0 °C.
                hardwareTemperatureLimit = (double)fwResponse.GetNumericParameterValue(ParameterPattern.HardwareTemperatureLimit, 1) / 10;
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sets the hardware temperature limit.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="hardwareTemperatureLimit">The hardware temperature limit.</param>
        /// <returns>an enum's error code.</returns>
        public ErrorCode SetHardwareTemperatureLimit(ICommunication communication, double hardwareTemperatureLimit)
        {
            // Converted from degrees to tenths with truncation, so 105.0 becomes 1050.
            int temperatureFp1 = (int)(hardwareTemperatureLimit * 10);
            try
            {
                IFwCommand fwCommand = CommandBuilder.SetModuleAdjustmentData(temperatureFp1);
                SendFirmwareCommand(communication, fwCommand);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Waits the before next firmware command.
        /// </summary>
        /// <param name="millisecondsTimeout">The milliseconds timeout.</param>
        private static void WaitBeforeNextFirmwareCommand(int millisecondsTimeout = 1500)
        {
            // Blocks the calling thread, 1.5 s by default.
            Thread.Sleep(millisecondsTimeout);
        }

        /// <summary>
        /// Extracts the validation data.
        /// </summary>
        /// <param name="verificationData">The validation data.</param>
        /// <param name="verificationDates">The validation dates.</param>
        /// <param name="verificationTemperatures">The validation temperatures.</param>
        /// <param name="verificationOrbits">The validation orbits.</param>
        private void ExtractVerificationData(string[] verificationData, out DateTime[] verificationDates, out double[] verificationTemperatures, out double[] verificationOrbits)
        {
            //// extract verification data from readout
            /* Syntax for value per index:
             * [date] [temperature] [orbit]
             *   [0]      [1]         [2]
             *
             * Value meaning:
             * [0] = date in the format yyMMddHHmm
             * [1] = value/10 [°C]
             * [2] = value/100 [1/s]
             *
             * One complete validation consists of 24 entries
             */

            var verificationDatesList = new System.Collections.Generic.List<DateTime>();
            var verificationTemperaturesList = new System.Collections.Generic.List<double>();
            var verificationOrbitList = new System.Collections.Generic.List<double>();

            for (int val = 0; val < verificationData.Length; val++)
            {
                string[] elements = verificationData[val].Split(' ');
                // Every entry must split into exactly three space-separated fields. One malformed
                // entry fails the whole read.
                if (elements.Length == 3)
                {
                    //// Value extraction

                    //// Date
                    try
                    {
                        if (elements[0] == DefaultVerificationDate)
                        {
                            verificationDatesList.Add(DateTime.MinValue);
                        }
                        else
                        {
                            // The invariant culture makes the date parse independent of the
                            // machine settings.
                            verificationDatesList.Add(DateTime.ParseExact(elements[0], DefaultVerificationDate, CultureInfo.InvariantCulture));
                        }

                        //// Temperature
                        var temperature = double.Parse(elements[1].Trim(), CultureInfo.InvariantCulture);
                        temperature /= 10;
                        verificationTemperaturesList.Add(temperature); //// value/10 [°C]

                        //// Orbit
                        var orbit = double.Parse(elements[2].Trim(), CultureInfo.InvariantCulture);
                        orbit /= 100;
                        verificationOrbitList.Add(orbit); //// value/100 [1/s]
                    }
                    catch (Exception ex)
                    {
                        // Any parse failure in date, temperature or orbit is rethrown as an
                        // extraction error with the cause attached.
                        throw new ParameterNotExtractableException("Could not parse the validation date", ex);
                    }
                }
                else
                {
                    throw new ParameterNotExtractableException("Could not parse the validation date");
                }
            }

            verificationTemperatures = verificationTemperaturesList.ToArray();
            verificationDates = verificationDatesList.ToArray();
            verificationOrbits = verificationOrbitList.ToArray();
        }

        /// <summary>
        /// Creates the parameter string from array.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>
        /// The parameter string.
        /// </returns>
        private string CreateParameterStringFromArray(System.Collections.IEnumerable items)
        {
            //// separator is space [0x20]
            char separator = ' ';
            var retVal = string.Empty;

            foreach (var item in items)
            {
                // A null item throws a NullReferenceException at ToString.
                retVal += item.ToString() + separator;
            }

            // Trim removes the trailing separator. An empty sequence gives an empty string.
            return retVal.Trim();
        }

        /// <summary>
        /// Gets the string array from response.
        /// </summary>
        /// <param name="fwResponse">The fw response.</param>
        /// <param name="parameterPatternVerificationData">The parameter pattern verification data.</param>
        /// <param name="numberOfEntries">The number of entries.</param>
        /// <returns>the right string array from firmware response.</returns>
        private string[] GetStringArrayFromFirmwareResponse(IFwResponse fwResponse, Regex parameterPatternVerificationData, int numberOfEntries)
        {
            string[] parameter = new string[numberOfEntries];
            for (int i = 0; i < numberOfEntries; i++)
            {
                // Groups are numbered from 1, so slot i reads group i + 1.
                parameter[i] = fwResponse.GetStringParameterValue(parameterPatternVerificationData, i + 1);
            }

            return parameter;
        }

        /// <summary>
        /// Gets the integer array from response.
        /// </summary>
        /// <param name="fwResponse">The fw response.</param>
        /// <param name="parameterPatternVerificationData">The parameter pattern verification data.</param>
        /// <param name="numberOfEntries">The number of entries.</param>
        /// <returns>the right integer array from firmware response.</returns>
        private int[] GetIntegerArrayFromFirmwareResponse(IFwResponse fwResponse, Regex parameterPatternVerificationData, int numberOfEntries)
        {
            int[] parameter = new int[numberOfEntries];
            for (int i = 0; i < numberOfEntries; i++)
            {
                parameter[i] = fwResponse.GetNumericParameterValue(parameterPatternVerificationData, i + 1);
            }

            return parameter;
        }

        /// <summary>
        /// Gets the smart adapter base temperature curve.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="temperatureBaseCurveData">The temperature base curve data.</param>
        /// <returns>the read out base temperature curve in [°C].</returns>
        private ErrorCode GetSmartAdapterBaseTemperatureCurve(ICommunication communication, out double[] temperatureBaseCurveData)
        {
            // Null on every error return, unlike the empty arrays the public methods preset.
            temperatureBaseCurveData = null;
            try
            {
                IFwCommand fwCommand = CommandBuilder.RequestSmartAdapterCurve();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                // Empty entries are dropped, so repeated spaces do not change the count.
                string[] temperatureData = fwResponse.GetStringParameterValue(ParameterPattern.SmartAdapterCurve, 1).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (temperatureData.Length != NumberOfTemperatureValuesSmartAdapter)
                {
                    OnTraceMessage(new TraceMessageEventArgs(string.Format("The smart adapter base curve must consist of {0} entries.", NumberOfTemperatureValuesSmartAdapter)));
                    return ErrorCode.RangeError;
                }

                temperatureBaseCurveData = GetTemperatureValues(fwResponse, temperatureData);
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the temperature data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="numberOfEntriesToRead">The number of entries to read.</param>
        /// <param name="temperatureData">The temperature data.</param>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <returns>ErrorCode.</returns>
        private ErrorCode GetTemperatureDataSensor(ICommunication communication, int numberOfEntriesToRead, ref double[] temperatureData, int frameIndex)
        {
            try
            {
                //// values need to be trimmed if less entries are requested, because device may return more
                System.Collections.Generic.List<double> returnData = RequestAndConvertRecordedTemperatureData(communication, frameIndex, RecorderDataFieldIndexTemperature);
                // This keeps the newest values. With 130 recorded and 120 requested, the first 10
                // are skipped. If fewer are recorded than requested, all are returned.
                temperatureData = returnData.Skip(Math.Max(0, returnData.Count - numberOfEntriesToRead)).ToArray();
            }
            catch (FirmwareErrorReceivedException exception)
            {
                return MapHhs3GFwErrorCode(communication, exception.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException exception)
            {
                OnTraceMessage(new TraceMessageEventArgs(exception.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the temperature data sensor1.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="numberOfEntriesToRead">The number of entries to read.</param>
        /// <param name="temperatureData">The temperature data.</param>
        /// <returns>ErrorCode the operation returns.</returns>
        private ErrorCode GetTemperatureDataSensor1(ICommunication communication, int numberOfEntriesToRead, out double[] temperatureData)
        {
            temperatureData = Array.Empty<double>();
            return GetTemperatureDataSensor(communication, numberOfEntriesToRead, ref temperatureData, RecorderFrameIndexTemperatureSensor1);
        }

        /// <summary>
        /// Gets the temperature data sensor2.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="numberOfEntriesToRead">The number of entries to read.</param>
        /// <param name="temperatureData">The temperature data.</param>
        /// <returns>ErrorCode the operation returns.</returns>
        private ErrorCode GetTemperatureDataSensor2(ICommunication communication, int numberOfEntriesToRead, out double[] temperatureData)
        {
            temperatureData = Array.Empty<double>();
            return GetTemperatureDataSensor(communication, numberOfEntriesToRead, ref temperatureData, RecorderFrameIndexTemperatureSensor2);
        }

        /// <summary>
        /// Requests and converts recorded temperature data.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <param name="dataField">The data field.</param>
        /// <returns>A list of converted temperatures in degree Celsius.</returns>
        private System.Collections.Generic.List<double> RequestAndConvertRecordedTemperatureData(ICommunication communication, int frameIndex, int dataField)
        {
            IFwCommand fwCommand;
            var temperatureData = new System.Collections.Generic.List<double>();

            fwCommand = CommandBuilder.RequestRecordedBufferInformation(frameIndex, dataField);
            IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
            // The total count is field 8 of the buffer information. A total of 0 sends no data
            // request and returns an empty list.
            int totalNumberOfData = fwResponse.GetNumericParameterValue(ParameterPattern.RecorderTotalNumberOfData, 8);

            int numberOfEntriesToRead = totalNumberOfData;
            bool firstReturningValue = true;
            while (numberOfEntriesToRead > 0)
            {
                //// read values in chunks of no more than {RecorderMaxNumberOfValuesPerReadDataCall} values
                int numValuesToRead = (numberOfEntriesToRead < RecorderMaxNumberOfValuesPerReadDataCall) ? numberOfEntriesToRead : RecorderMaxNumberOfValuesPerReadDataCall;

                // Offsets advance by the requested chunk size. For example, 250 recorded values
                // are read as offset/count 0/100, 100/100 and 200/50.
                int offset = totalNumberOfData - numberOfEntriesToRead;

                fwCommand = CommandBuilder.RequestRecordedBufferData(frameIndex, dataField, offset, numValuesToRead);
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                byte[] dataForBuffer = Convert.FromBase64String(fwResponse.GetStringParameterValue(ParameterPattern.RecorderData, 1));

                //// first value in array is length
                int startIndex;
                if (firstReturningValue)
                {
                    // In the first chunk, byte 0 gives the index of the first data byte, so the
                    // header bytes are skipped. Later chunks carry data from byte 0.
                    startIndex = dataForBuffer[0];
                    firstReturningValue = false;
                }
                else
                {
                    startIndex = 0;
                }

                var tempArrayResult = new System.Collections.Generic.List<double>();
                for (int index = startIndex; index < dataForBuffer.Length - 1; index += 2)
                {
                    // Each value is two bytes, low byte first, in tenths of a degree. The bytes
                    // 0x72 0x01 give 370, which is 37.0 °C. An odd trailing byte is ignored
                    // because the loop stops at Length - 1.
                    double temp = ((dataForBuffer[index + 1] << 8) + dataForBuffer[index]) / 10d;
                    tempArrayResult.Add(temp);
                }

                temperatureData.AddRange(tempArrayResult);

                if (TraceCommunication)
                {
                    string temperatureString = string.Join(" ", tempArrayResult.Select(i => string.Format("{0,5:0.0}", i)));
                    OnTraceMessage(new TraceMessageEventArgs("Converted temperature values: " + temperatureString));
                }

                // The counter goes down by the requested size, not by the number of values
                // actually decoded from the chunk.
                numberOfEntriesToRead -= numValuesToRead;
            }

            return temperatureData;
        }

        /// <summary>
        /// Sends a firmware command by the communication way.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="fwCommand">The fw command.</param>
        /// <param name="trace">if set to <c>true</c> the communication will be traced.</param>
        /// <returns>
        /// A logical firmware response.
        /// </returns>
        internal virtual IFwResponse SendFirmwareCommand(ICommunication communication, IFwCommand fwCommand, bool trace = true)
        {
            IFwResponse fwResponse = null;
            // The prefix is prepended to the command text only. Parameters are passed separately.
            string message = CommandPrefix + fwCommand.Command;

            if (trace && TraceCommunication)
            {
                OnTraceMessage(new TraceMessageEventArgs("Send message = " + message + fwCommand.ParameterString));
            }

            try
            {
                fwResponse = new FwResponse(communication.SendFirmwareCommand(message, fwCommand.ParameterString));

                // Any non-zero firmware error code becomes an exception, so callers see firmware
                // errors only as FirmwareErrorReceivedException.
                if (fwResponse.ErrorCode != 0)
                {
                    throw new FirmwareErrorReceivedException(fwResponse);
                }
            }
            finally
            {
                // The answer is traced even when it carried an error, because finally runs before
                // the exception leaves. Nothing is traced if the communication call itself threw.
                if (trace && TraceCommunication && (fwResponse != null))
                {
                    OnTraceMessage(new TraceMessageEventArgs("Received answer = " + fwResponse.ResponseString));
                }
            }

            return fwResponse;
        }

        /// <summary>
        /// Maps the HHS 3G firmware error code.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <param name="fwErrorCode">The firmware error code.</param>
        /// <returns>
        /// An enum's error code.
        /// </returns>
        internal virtual ErrorCode MapHhs3GFwErrorCode(ICommunication communication, int fwErrorCode)
        {
            ErrorCode errorCode;

            // Codes without a case, including values outside the enum, become
            // UnknownFirmwareError.
            switch ((FwErrorCode)fwErrorCode)
            {
                case FwErrorCode.NoError:
                    errorCode = ErrorCode.NoError;
                    break;

                case FwErrorCode.UnexpectedPointerViolation:
                    errorCode = ErrorCode.FatalError;
                    break;

                case FwErrorCode.SendingMessageToSlaveWentWrong:
                    errorCode = ErrorCode.CanError;
                    break;
                case FwErrorCode.ReceivingMessageFromSlaveWentWrong:
                    errorCode = ErrorCode.CanError;
                    break;
                case FwErrorCode.SlaveDeviceAnsweredWithErrorCode:
                    errorCode = ErrorCode.CanError;
                    break;
                case FwErrorCode.SlaveCommunicationTimeout:
                    errorCode = ErrorCode.CanError;
                    break;

                case FwErrorCode.UndefinedCommand:
                    errorCode = ErrorCode.CommandError;
                    break;
                case FwErrorCode.UndefinedParameter:
                    errorCode = ErrorCode.ParameterError;
                    break;
                case FwErrorCode.ParameterOutOfRange:
                    errorCode = ErrorCode.RangeError;
                    break;

                case FwErrorCode.VoltagesOutsidePermittedRange:
                    errorCode = ErrorCode.VoltageError;
                    break;

                case FwErrorCode.StopDuringExecutionOfACommand:
                    errorCode = ErrorCode.StopError;
                    break;

                case FwErrorCode.ProcessBusy:
                    errorCode = ErrorCode.ParallelError;
                    break;

                case FwErrorCode.ShakerDriveInitializationFailed:
                    errorCode = ErrorCode.ShakerInitError;
                    break;
                case FwErrorCode.ShakerDriveIsNotInitialized:
                    errorCode = ErrorCode.ShakerNotInitError;
                    break;
                case FwErrorCode.ShakerDriveMovementFailed:
                    errorCode = ErrorCode.ShakerStepLossError;
                    break;
                case FwErrorCode.ShakerWaitCommandSwNotAllowed:
                    errorCode = ErrorCode.ShakerStartModeError;
                    break;

                case FwErrorCode.PlateLockInitializationFailed:
                    errorCode = ErrorCode.PlateLockInitError;
                    break;
                case FwErrorCode.PlateLockDriveIsNotInitialized:
                    errorCode = ErrorCode.PlateLockNotInitError;
                    break;
                case FwErrorCode.PlateLockDriveMovementFailed:
                    errorCode = ErrorCode.PlateLockStepLossError;
                    break;

                case FwErrorCode.HeaterControlIsNotStarted:
                    errorCode = ErrorCode.TemperatureNotStartError;
                    break;
                case FwErrorCode.HeaterControlSupervisionTimeout:
                    errorCode = ErrorCode.TemperatureTimeoutError;
                    break;
                case FwErrorCode.HeaterTemperatureOutOfSupervisionRange:
                    errorCode = ErrorCode.TemperatureSuperRangeError;
                    break;
                case FwErrorCode.HeaterTemperatureOutOfSecurityRange:
                    errorCode = ErrorCode.TemperatureSecurityError;
                    break;
                case FwErrorCode.HeaterTemperatureSensorError:
                    errorCode = ErrorCode.TemperatureSensorError;
                    break;

                case FwErrorCode.ErrorCodeNotManageableWithStarProtocol:
                    {
                        // This code only says the real error did not fit the Star protocol. The
                        // detailed code is read from the device status and passed through this
                        // mapping again.
                        int threeDigitsErrorCode = GetThreeDigitsErrorCode(communication);
                        return MapHhs3GFwErrorCode(communication, threeDigitsErrorCode);
                    }
                case FwErrorCode.PlateLockDriveInstallationFailed:
                    errorCode = ErrorCode.PlateLockDriveInstallationFailed;
                    break;
                case FwErrorCode.ShakerInstallationFailed:
                    errorCode = ErrorCode.ShakerInstallationFailed;
                    break;
                case FwErrorCode.ShakerSpeedIsTooHigh:
                    errorCode = ErrorCode.ShakerSpeedIsTooHigh;
                    break;
                case FwErrorCode.ShakerCommunicationTimeout:
                    errorCode = ErrorCode.ShakerCommunicationTimeout;
                    break;
                case FwErrorCode.ShakerGSensorAreNotAvailable:
                    errorCode = ErrorCode.ShakerGSensorAreNotAvailable;
                    break;
                case FwErrorCode.HeaterInstallationFailed:
                    errorCode = ErrorCode.HeaterInstallationFailed;
                    break;
                case FwErrorCode.HeaterCommunicationTimeoutError:
                    errorCode = ErrorCode.HeaterCommunicationTimeout;
                    break;
                case FwErrorCode.TimeoutError:
                    errorCode = ErrorCode.CommandTimeoutError;
                    break;
                default:
                    errorCode = ErrorCode.UnknownFirmwareError;
                    break;
            }

            return errorCode;
        }

        /// <summary>
        /// Gets the three digits firmware error code.
        /// </summary>
        /// <param name="communication">The communication.</param>
        /// <returns>A three digits firmware error code.</returns>
        internal int GetThreeDigitsErrorCode(ICommunication communication)
        {
            try
            {
                // Statuses are queried in a fixed order: shaker, heater, plate lock. The first
                // non-zero code wins.
                IFwCommand fwCommand = CommandBuilder.RequestShakerDriveStatus();
                IFwResponse fwResponse = SendFirmwareCommand(communication, fwCommand);
                int fwErrorCode = fwResponse.GetNumericParameterValue(ParameterPattern.ShakerDriveStatus, 3);

                if (fwErrorCode != 0)
                {
                    return fwErrorCode;
                }

                fwCommand = CommandBuilder.RequestHeaterStatus();
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                fwErrorCode = fwResponse.GetNumericParameterValue(ParameterPattern.TemperatureControllerStatus, 5);

                if (fwErrorCode != 0)
                {
                    return fwErrorCode;
                }

                fwCommand = CommandBuilder.RequestPlateLockDriveStatus();
                fwResponse = SendFirmwareCommand(communication, fwCommand);
                fwErrorCode = fwResponse.GetNumericParameterValue(ParameterPattern.PlateLockDriveStatus, 3);

                if (fwErrorCode != 0)
                {
                    return fwErrorCode;
                }
            }
            catch
            {
                // Any failure of these queries, including a firmware error, falls back to the
                // general firmware error code.
                return FwErrorGeneralNoReason;
            }

            return FwErrorGeneralNoReason;
        }

        /// <summary>
        /// Called when [trace message].
        /// </summary>
        /// <param name="e">The <see cref="TraceMessageEventArgs" /> instance containing the event data.</param>
        protected virtual void OnTraceMessage(TraceMessageEventArgs e)
        {
            // With no subscriber nothing happens. Handlers run on the calling thread.
            TraceMessage?.Invoke(this, e);
        }

        /// <summary>
        /// Gets the temperature values.
        /// </summary>
        /// <param name="fwResponse">The fw response.</param>
        /// <param name="temperatureData">The temperature data.</param>
        /// <returns>the converted temperature data in a double array.</returns>
        private double[] GetTemperatureValues(IFwResponse fwResponse, string[] temperatureData)
        {
            var retVal = new System.Collections.Generic.List<double>();
            foreach (string temperature in temperatureData)
            {
                // double.TryParse without a culture argument uses the current culture. Each value
                // is in tenths, so "370" gives 37.0.
                if (!double.TryParse(temperature, out double value))
                {
                    throw new ParameterNotExtractableException("Could not extract temperature '" + temperature + "' from '" + fwResponse.ResponseString + "'.");
                }

                retVal.Add(value / 10);
            }

            return retVal.ToArray();
        }
    }
}
