namespace Quasavel.LannoDex.DeviceLogic.Hhs2G
{
    using System;
    using System.ServiceModel;
    using System.Text.RegularExpressions;

    using Quasavel.LannoDex.DeviceLogic.EventArgs;
    using Quasavel.LannoDex.DeviceLogic.Exceptions;

    /// <summary>
    /// A HHS2G device.
    /// </summary>
    public class Device : IDevice
    {
        #region Private parameters

        /// <summary>
        /// Number of seconds to wait checking for shaking status repeatedly.
        /// </summary>
        private const int CheckShakingStatusInterval = 5;

        /// <summary>
        /// Number of seconds to wait checking for heating up status repeatedly.
        /// </summary>
        private const int CheckHeatingUpStatusInterval = 5;

        /// <summary>
        ///  Converting factor from rpm (=s^-1) to [step/ms]. 1000 ms/s * 300 step per revolution / 60 s = 5 step/ms = 1250 step/s
        /// </summary>
        private const double RpmToIpsFactor = 1.25;

        /// <summary>
        /// Converting factor from rps^2 (=s^-1/s) to step/ms^2. (300 step per revolution / 1000^2 * 3600 s) / 1000 ms/s = 1.25/1000 step/ms^2 = 1.25 step/s^2.
        /// </summary>
        private const double Rps2ToIps2Factor = 1.25;

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class for a LAN connection.
        /// </summary>
        /// <param name="canNode">The CAN Node.</param>
        /// <param name="deviceNumber">The device number.</param>
        public Device(int canNode, int deviceNumber)
        {
            // This constructor sets every default. The USB and VoV constructors chain to it and
            // then override only their own fields.
            this.CommunicationType = CommunicationType.Star;
            this.CommandBuilder = new CommandBuilder(ProtocolType.Star);
            this.CanNode = canNode;
            this.DeviceNumber = deviceNumber;
            this.ShakerDriveDirectionOfRotation = 0;
            // This default is in rps^2. StartShaker divides it by Rps2ToIps2Factor, so 1250 is
            // sent as 1000.
            this.ShakerDriveAccelerationRamp = 1250;
            this.TemperatureControllerTargetTemperature = 0;
            // The timeout is in seconds (1800 = 30 min). The tolerances are in 1/10 °C, so 20 and
            // 60 stand for 2.0 °C and 6.0 °C.
            this.TemperatureControllerSupervisionTimeout = 1800;
            this.TemperatureControllerSupervisionTolerance = 20;
            this.TemperatureControllerSecurityTolerance = 60;
            // Both times start at construction, so they count as already passed until a timed
            // start or WaitForTemperatureControl sets them.
            this.ShakingFinishedTime = DateTime.Now;
            this.MaxHeatingUpTime = DateTime.Now;
            this.TraceCommunication = true;
            this.UsbProductNumber = 1;
            this.UsbSerialNumber = string.Empty;
            this.PeripheryBoxNode = 0;
            // Every command is sent as this prefix plus the command code. CAN node 8 gives "T8".
            this.CommandPrefix = "T" + canNode.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class for a USB connection.
        /// </summary>
        /// <param name="canNode">The CAN Node.</param>
        /// <param name="deviceNumber">The device number.</param>
        /// <param name="usbSerialNumber">The USB serial number.</param>
        /// <param name="usbProductNumber">The USB product number.</param>
        public Device(int canNode, int deviceNumber, string usbSerialNumber, int usbProductNumber)
            : this(canNode, deviceNumber)
        {
            this.CommunicationType = CommunicationType.Usb;
            this.UsbProductNumber = usbProductNumber;
            this.UsbSerialNumber = usbSerialNumber;
            // Over USB the prefix uses the node minus one, so CAN node 8 is addressed as "T7".
            this.CommandPrefix = "T" + (canNode - 1).ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class for a direct VoV connection.
        /// </summary>
        /// <param name="peripheryBoxNode">Node of periphery box, typically 1.</param>
        /// <param name="canNode">The CAN Node.</param>
        /// <param name="deviceNumber">The device number.</param>
        public Device(int peripheryBoxNode, int canNode, int deviceNumber)
            : this(canNode, deviceNumber)
        {
            this.CommunicationType = CommunicationType.Vov;
            // The Star builder from the chained constructor is replaced, because parameter
            // patterns depend on the protocol type.
            this.CommandBuilder = new CommandBuilder(ProtocolType.Xrp);
            this.PeripheryBoxNode = peripheryBoxNode;
            // Periphery box 1 and CAN node 8 give "B1T8".
            this.CommandPrefix = "B" + this.PeripheryBoxNode.ToString() + "T" + canNode.ToString();
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The command builder used to create new commands.
        /// </summary>
        private CommandBuilder CommandBuilder { get; set; }

        /// <summary>
        /// A prefix that might be used command prefixing.
        /// </summary>
        private string CommandPrefix { get; set; }

        /// <summary>
        /// The calculated time when shaking has finished.
        /// </summary>
        private DateTime ShakingFinishedTime { get; set; }

        /// <summary>
        /// The calculated time until heating up has finished.
        /// </summary>
        private DateTime MaxHeatingUpTime { get; set; }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the CAN node.
        /// </summary>
        public int CanNode { get; }

        /// <summary>
        /// Gets the communication type.
        /// </summary>
        public CommunicationType CommunicationType { get; }

        /// <summary>
        /// Gets the device number.
        /// </summary>
        public int DeviceNumber { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the communication is traced.
        /// </summary>
        public bool TraceCommunication { get; set; }

        /// <summary>
        /// Gets the USB serial number.
        /// </summary>
        public string UsbSerialNumber { get; }

        /// <summary>
        /// Gets the USB product number.
        /// </summary>
        public int UsbProductNumber { get; }

        /// <summary>
        /// Gets the node of the periphery box.
        /// </summary>
        public int PeripheryBoxNode { get; }

        /// <summary>
        /// Gets the target shaking speed [rpm].
        /// </summary>
        public int ShakerDriveTargetShakingSpeed { get; private set; }

        /// <summary>
        /// Gets the direction of rotation of the shaker drive.
        /// </summary>
        public int ShakerDriveDirectionOfRotation { get; private set; }

        /// <summary>
        /// Gets the acceleration ramp of the shaker drive [rps^2].
        /// </summary>
        public int ShakerDriveAccelerationRamp { get; private set; }

        /// <summary>
        /// Gets the target temperature [1/10 °C].
        /// </summary>
        public int TemperatureControllerTargetTemperature { get; private set; }

        /// <summary>
        /// Gets the supervision timeout of the temperature controller [s].
        /// </summary>
        public int TemperatureControllerSupervisionTimeout { get; private set; }

        /// <summary>
        /// Gets the supervision tolerance of the temperature controller [1/10 °C].
        /// </summary>
        public int TemperatureControllerSupervisionTolerance { get; private set; }

        /// <summary>
        /// Gets the security tolerance of the temperature controller [1/10 °C].
        /// </summary>
        public int TemperatureControllerSecurityTolerance { get; private set; }

        #endregion

        #region EventHandler

        /// <summary>
        /// Handles trace messages.
        /// </summary>
        public event EventHandler<TraceMessageEventArgs> TraceMessage;
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the device.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode Initialize(ICommunication communication)
        {
            try
            {
                // QW reports 0 when the drives still need initializing. Any other value skips the
                // initialization sequence.
                IFwCommand command = this.CommandBuilder.RequestInitializeStatus();
                IFwResponse response = this.SendFirmwareCommand(communication, command);
                int initFeatures = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.InitializeStatus, 1);
                if (initFeatures == 0)
                {
                    // Command not yet initialized.
                    command = this.CommandBuilder.InitializePlateLockDrive();
                    this.SendFirmwareCommand(communication, command);
                    // The plate lock is initialized and closed before SI is sent, so the shaker
                    // drive is initialized with the plate lock closed.
                    command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Close);
                    this.SendFirmwareCommand(communication, command);
                    command = this.CommandBuilder.InitializeShakerDrive();
                    this.SendFirmwareCommand(communication, command);
                }
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }
            finally
            {
                // This check runs on every exit path, including after a catch has already
                // returned. Its own failures are only traced and never change the returned code.
                try
                {
                    // check if device is initialized and in idle.
                    IFwCommand command = this.CommandBuilder.RequestInitializeStatus();
                    IFwResponse response = this.SendFirmwareCommand(communication, command);
                    int initFeatures = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.InitializeStatus, 1);
                    if (initFeatures == 1)
                    {
                        // Command is initialized. Check feature state anyway.
                        command = this.CommandBuilder.RequestTemperatureControlData();
                        int temperatureStatus = this.SendFirmwareCommand(communication, command).GetNumericParameterValue(this.CommandBuilder.ParameterPattern.TemperatureControlStatus, 1);
                        // Any non-zero status from QC, QD or RD counts as active. If any of them
                        // is active, the plate lock is left as it is.
                        bool isTemperatureOn = temperatureStatus != 0;
                        command = this.CommandBuilder.RequestHeatingUpState();
                        int heatingUpState = this.SendFirmwareCommand(communication, command).GetNumericParameterValue(this.CommandBuilder.ParameterPattern.HeatingUpStatus, 1);
                        bool isHeatingUp = heatingUpState != 0;
                        command = this.CommandBuilder.RequestMovingStateShakerDrive();
                        int driveMovingState = this.SendFirmwareCommand(communication, command).GetNumericParameterValue(this.CommandBuilder.ParameterPattern.ShakerDriveMovingState, 1);
                        if (driveMovingState == 0 && isHeatingUp == false && isTemperatureOn == false)
                        {
                            // Auto open if no feature is active.
                            command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                            this.SendFirmwareCommand(communication, command);
                        }
                    }
                }
                catch (Exception error)
                {
                    this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                }
            }

            // This is also returned when QW reports a value other than 0 or 1 and nothing is
            // initialized.
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the shaker.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="shakingSpeed">The shaking speed [rpm].</param>
        /// <param name="shakingTime">The shaking time [s] (optional).</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StartShaker(ICommunication communication, int shakingSpeed, int? shakingTime = null)
        {
            try
            {
                // The plate lock is closed before every start, even if the shaker is already
                // running.
                IFwCommand command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Close);
                this.SendFirmwareCommand(communication, command);
                IFwCommand startCommand;
                // This converts rpm with truncation toward zero. For example, 1000 rpm gives 800
                // and 1001 rpm also gives 800.
                int shakingSpeedInPulsPerSecond = (int)(shakingSpeed / RpmToIpsFactor);
                // With the default ramp of 1250, this sends 1000.
                int accRampInPulsPerSecondSquared = (int)(this.ShakerDriveAccelerationRamp / Rps2ToIps2Factor);

                DateTime currentShakingFinishedTime;
                if (shakingTime == null)
                {
                    startCommand = this.CommandBuilder.StartShakerDrive(
                        this.ShakerDriveDirectionOfRotation,
                        shakingSpeedInPulsPerSecond,
                        accRampInPulsPerSecondSquared);
                    // An untimed start keeps the previous finish time. If that time has passed,
                    // WaitForShaker skips its polling loop and goes straight to SW.
                    currentShakingFinishedTime = this.ShakingFinishedTime;
                }
                else
                {
                    startCommand = this.CommandBuilder.StartShakerDriveTimed(
                        shakingTime.Value,
                        this.ShakerDriveDirectionOfRotation,
                        shakingSpeedInPulsPerSecond,
                        accRampInPulsPerSecondSquared);
                    // The finish time is taken before the command is sent, for example 60 s from
                    // now for shakingTime 60.
                    currentShakingFinishedTime = DateTime.Now.AddSeconds(shakingTime.Value);
                }

                try
                {
                    this.SendFirmwareCommand(communication, startCommand);
                }
                catch (FirmwareErrorReceivedException error)
                {
                    // Only step-loss and not-initialized errors trigger a recovery: one SI, then
                    // one resend of the same start command. A second failure goes to the outer
                    // catch.
                    if (error.FwResponse.ErrorCode == (int)FwErrorCode.ShakerMovementError || error.FwResponse.ErrorCode == (int)FwErrorCode.ShakerDriveNotInitialized)
                    {
                        // Device needs to be initialized
                        command = this.CommandBuilder.InitializeShakerDrive();
                        this.SendFirmwareCommand(communication, command);

                        // And retry starting the shaker drive.
                        this.SendFirmwareCommand(communication, startCommand);
                    }
                    else
                    {
                        return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
                    }
                }

                // The finish time is stored only after a successful send, so a failed start leaves
                // the previous finish time in place.
                this.ShakingFinishedTime = currentShakingFinishedTime;
            }
            catch (FirmwareErrorReceivedException error)
            {
                // The plate lock is opened after any firmware error that reaches here. If opening
                // fails, that is ignored so the original error code is returned.
                try
                {
                    IFwCommand command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    this.SendFirmwareCommand(communication, command);
                }
                catch
                {
                    // Do nothing.
                }

                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            // The target speed is stored in rpm only on success. GetMonitorStatus compares the
            // measured speed against it.
            this.ShakerDriveTargetShakingSpeed = shakingSpeed;
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the shaker.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StopShaker(ICommunication communication)
        {
            try
            {
                try
                {
                    IFwCommand command = this.CommandBuilder.StopShakerDrive();
                    this.SendFirmwareCommand(communication, command);
                }
                catch (FirmwareErrorReceivedException error)
                {
                    // This is the same single recovery as in StartShaker: SI, then one more SC. A
                    // second failure goes to the outer catch.
                    if (error.FwResponse.ErrorCode == (int)FwErrorCode.ShakerDriveNotInitialized || error.FwResponse.ErrorCode == (int)FwErrorCode.ShakerMovementError)
                    {
                        // Device needs to be initialized
                        IFwCommand command = this.CommandBuilder.InitializeShakerDrive();
                        this.SendFirmwareCommand(communication, command);

                        // And retry stopping the shaker drive.
                        command = this.CommandBuilder.StopShakerDrive();
                        this.SendFirmwareCommand(communication, command);
                    }
                    else
                    {
                        return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
                    }
                }

                try
                {
                    // The plate lock is opened only after the drive has been stopped.
                    IFwCommand command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    this.SendFirmwareCommand(communication, command);
                }
                catch (FirmwareErrorReceivedException error)
                {
                    return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
                }
            }
            catch (FirmwareErrorReceivedException error)
            {
                try
                {
                    IFwCommand command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    this.SendFirmwareCommand(communication, command);
                }
                catch
                {
                    // Do nothing.
                }

                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            // A target of 0 makes GetMonitorStatus accept any measured speed.
            this.ShakerDriveTargetShakingSpeed = 0;
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Waits for shaking to finish and opens the plate lock afterwards.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode WaitForShaker(ICommunication communication)
        {
            try
            {
                IFwCommand command;
                DateTime currentTime = DateTime.Now;
                // RD is polled every 5 s until it reports 0, or until 5 s before the stored finish
                // time. If the finish time has already passed, the loop does not run.
                while (currentTime.CompareTo(this.ShakingFinishedTime.AddSeconds(-CheckShakingStatusInterval)) < 0)
                {
                    command = this.CommandBuilder.RequestMovingStateShakerDrive();
                    IFwResponse response = this.SendFirmwareCommand(communication, command);
                    int shakerDriveStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.ShakerDriveMovingState, 1);
                    if (shakerDriveStatus == 0)
                    {
                        break;
                    }

                    // This blocks the calling thread for the whole interval.
                    System.Threading.Thread.Sleep(CheckShakingStatusInterval * 1000);
                    currentTime = DateTime.Now;
                }

                try
                {
                    // SW leaves the remaining wait to the firmware. A firmware error on SW is
                    // answered with SC.
                    command = this.CommandBuilder.WaitUntilShakerDriveIsStopped();
                    this.SendFirmwareCommand(communication, command);
                }
                catch (FirmwareErrorReceivedException)
                {
                    command = this.CommandBuilder.StopShakerDrive();
                    this.SendFirmwareCommand(communication, command);
                }

                // If opening fails here, the outer catch tries to open once more before returning
                // the error.
                command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                try
                {
                    IFwCommand command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    this.SendFirmwareCommand(communication, command);
                }
                catch
                {
                    // Do nothing
                }

                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            this.ShakerDriveTargetShakingSpeed = 0;
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the current shaking speed.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="shakingSpeed">The shaking speed in [rpm].</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetShakerSpeed(ICommunication communication, out int shakingSpeed)
        {
            shakingSpeed = 0;
            try
            {
                var command = this.CommandBuilder.RequestRotationSpeed();
                var response = this.SendFirmwareCommand(communication, command);
                // The reported value is passed on with no unit conversion here.
                shakingSpeed = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.ShakerDriveRotationSpeed, 1);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sets the shaker parameter locally.
        /// </summary>
        /// <param name="shakingDirection">The rotation direction for shaking.</param>
        /// <param name="shakingAccRamp">The shaking acceleration ramp [rps^2].</param>
        public void SetShakerParameter(ShakingDirection shakingDirection, int shakingAccRamp)
        {
            // These values are only stored locally. They take effect on the next StartShaker.
            this.ShakerDriveAccelerationRamp = shakingAccRamp;
            this.ShakerDriveDirectionOfRotation = (int)shakingDirection;
        }

        /// <summary>
        /// Gets the shaker parameter that have been set locally.
        /// </summary>
        /// <param name="shakingDirection">The rotation direction for shaking.</param>
        /// <param name="shakingAccRamp">The shaking acceleration ramp [rps^2].</param>
        public void GetShakerParameter(out ShakingDirection shakingDirection, out int shakingAccRamp)
        {
            shakingAccRamp = this.ShakerDriveAccelerationRamp;
            shakingDirection = (ShakingDirection)this.ShakerDriveDirectionOfRotation;
        }

        /// <summary>
        /// Sets the plate lock.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="plateLock">The plate lock state.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode SetPlateLock(ICommunication communication, PlateLock plateLock)
        {
            IFwCommand command;
            try
            {
                // Open and close the plate lock.
                command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)plateLock);
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                // If the move fails, the lock is moved to Open whatever state was requested.
                // Errors from that second move are ignored.
                try
                {
                    command = this.CommandBuilder.MovePlateLockDriveToPredefinedPosition((int)PlateLock.Open);
                    this.SendFirmwareCommand(communication, command);
                }
                catch
                {
                    // Do nothing
                }

                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the temperature control.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="temperature">The temperature that should be reached [°C].</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StartTemperatureControl(ICommunication communication, double temperature)
        {
            IFwCommand command;
            int temperatureInDeciDegreesCelsius;
            try
            {
                // This converts °C to 1/10 °C with truncation, so 37.5 gives 375.
                temperatureInDeciDegreesCelsius = (int)(temperature * 10);
                // The locally set timeout and tolerances are sent with every start.
                command = this.CommandBuilder.StartTemperatureController(
                    temperatureInDeciDegreesCelsius,
                    this.TemperatureControllerSupervisionTimeout,
                    this.TemperatureControllerSupervisionTolerance,
                    this.TemperatureControllerSecurityTolerance);
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            // This is stored only after the device has accepted the command. GetMonitorStatus uses
            // it as the range centre.
            this.TemperatureControllerTargetTemperature = temperatureInDeciDegreesCelsius;
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the temperature control.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StopTemperatureControl(ICommunication communication)
        {
            try
            {
                IFwCommand command = this.CommandBuilder.SwitchOffTemperatureController();
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            // A target of 0 makes GetMonitorStatus skip the temperature range check.
            this.TemperatureControllerTargetTemperature = 0;
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Waits until the target temperature is reached.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode WaitForTemperatureControl(ICommunication communication)
        {
            try
            {
                IFwCommand command;
                DateTime currentTime = DateTime.Now;
                // The deadline restarts on every call: now plus the supervision timeout, which is
                // 1800 s by default.
                this.MaxHeatingUpTime = currentTime.AddSeconds(this.TemperatureControllerSupervisionTimeout);
                // QD is polled every 5 s until it reports 0, or until 5 s before the deadline. A
                // timeout of 5 s or less skips the loop entirely.
                while (currentTime.CompareTo(this.MaxHeatingUpTime.AddSeconds(-CheckHeatingUpStatusInterval)) < 0)
                {
                    command = this.CommandBuilder.RequestHeatingUpState();
                    IFwResponse response = this.SendFirmwareCommand(communication, command);
                    int heatingUpStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.HeatingUpStatus, 1);
                    if (heatingUpStatus == 0)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(CheckHeatingUpStatusInterval * 1000);
                    currentTime = DateTime.Now;
                }

                // TW is always sent after the loop, whichever way the loop ended.
                command = this.CommandBuilder.WaitUntilTargetTemperatureIsReached();
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the actual temperature.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="temperature">The actual temperature [°C].</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetTemperature(ICommunication communication, out double temperature)
        {
            temperature = 0.0;
            try
            {
                IFwCommand command = this.CommandBuilder.RequestActualTemperature();
                IFwResponse response = this.SendFirmwareCommand(communication, command);

                // Example: "T8.00 = 220 221"
                string[] temperatures = response.GetStringParameterValue(this.CommandBuilder.ParameterPattern.TemperatureSensorValues, 1).Split(' ');
                double temperatureSensor1;
                double temperatureSensor2;
                // Exactly two space-separated numbers are required. double.TryParse uses the
                // current culture.
                if (temperatures.Length != 2 || !double.TryParse(temperatures[0], out temperatureSensor1) || !double.TryParse(temperatures[1], out temperatureSensor2))
                {
                    throw new ParameterNotExtractableException("Could not extract the temperature values from the response '" + response.ResponseString + "'.");
                }

                // This averages both sensors and converts from 1/10 °C: (220 + 221) / 20 = 22.05
                // °C.
                temperature = (temperatureSensor1 + temperatureSensor2) / 20;
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the temperature error code.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="temperatureState">The state of temperature control.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetTemperatureState(ICommunication communication, out TemperatureState temperatureState)
        {
            temperatureState = TemperatureState.Ok;
            try
            {
                IFwCommand command = this.CommandBuilder.RequestTemperatureErrorNumber();
                IFwResponse response = this.SendFirmwareCommand(communication, command);
                int intTemperatureState = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.TemperatureErrorNumber, 1);
                // Only these four codes are expected. Any other value yields ParameterError and
                // leaves the state at Ok.
                switch ((FwErrorCode)intTemperatureState)
                {
                    case FwErrorCode.NoError:
                        temperatureState = TemperatureState.Ok;
                        break;
                    case FwErrorCode.TemperatureOutOfSupervisionRange:
                        temperatureState = TemperatureState.OutOfRange;
                        break;
                    case FwErrorCode.TemperatureOutOfSecurityRange:
                        temperatureState = TemperatureState.OutOfSecurity;
                        break;
                    case FwErrorCode.TemperatureSetSupervisionTimeout:
                        temperatureState = TemperatureState.TimeOut;
                        break;
                    default:
                        throw new ParameterNotExtractableException("Cannot convert the returned temperature error '" + intTemperatureState.ToString() + "' from the response '" + response.ResponseString + "' to a temperature state because the error has not been defined.");
                }
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Sets the temperature parameters locally.
        /// </summary>
        /// <param name="startTimeout">Start timeout.</param>
        /// <param name="toleranceRange">The stable tolerance range [°C].</param>
        /// <param name="securityRange">The security range [°C].</param>
        public void SetTemperatureParameter(int startTimeout, double toleranceRange, double securityRange)
        {
            // The timeout is used as seconds elsewhere. The ranges are stored in 1/10 °C with
            // truncation, so 2.05 °C becomes 20.
            this.TemperatureControllerSupervisionTimeout = startTimeout;
            this.TemperatureControllerSupervisionTolerance = (int)(toleranceRange * 10);
            this.TemperatureControllerSecurityTolerance = (int)(securityRange * 10);
        }

        /// <summary>
        /// Gets the temperature parameters locally.
        /// </summary>
        /// <param name="startTimeout">Start timeout.</param>
        /// <param name="toleranceRange">The stable tolerance range [°C].</param>
        /// <param name="securityRange">The security range [°C].</param>
        public void GetTemperatureParameter(out int startTimeout, out double toleranceRange, out double securityRange)
        {
            startTimeout = this.TemperatureControllerSupervisionTimeout;
            // This divides back by 10, so a range set as 2.05 is read back as 2.0.
            toleranceRange = ((double)this.TemperatureControllerSupervisionTolerance) / 10;
            securityRange = ((double)this.TemperatureControllerSecurityTolerance) / 10;
        }

        /// <summary>
        /// Gets the firmware version of the controller.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="firmwareVersion">The firmware version information.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetFirmwareVersion(ICommunication communication, out string firmwareVersion)
        {
            firmwareVersion = string.Empty;
            try
            {
                var command = this.CommandBuilder.RequestFirmwareVersion();
                var response = this.SendFirmwareCommand(communication, command);
                firmwareVersion = response.GetStringParameterValue(this.CommandBuilder.ParameterPattern.FirmwareVersion, 1);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the serial number of the controller.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetSerialNumber(ICommunication communication, out string serialNumber)
        {
            serialNumber = string.Empty;
            try
            {
                var command = this.CommandBuilder.RequestTechnicalStatus();
                var response = this.SendFirmwareCommand(communication, command);
                string technicalStatus = response.GetStringParameterValue(this.CommandBuilder.ParameterPattern.TechnicalStatus, 1);

                // Example for HHS 2G USB and LAN: "S/30/H2379623 U/30/-- MI/00:40:9d:8a:c2:16 IP/ F/30/3.6.3.2 P/30/5.0.1.2 (HHSx)"
                // Example for HHS 2G VoV       : "S/5/21093 U/0/0 F/5/1.8 P/0/ (HHS 2G)"
                if (technicalStatus.Split(' ').Length != 2 || technicalStatus.Split(' ')[0].Split('/').Length != 3)
                {
                    // The value must have exactly two space-separated tokens, with three '/'
                    // fields in the first.
                    throw new ParameterNotExtractableException("Could not extract the serial number from the response '" + response.ResponseString + "'.");
                }

                // The serial number is the third '/' field of the first token, so "S/5/21093"
                // gives "21093".
                serialNumber = technicalStatus.Split(' ')[0].Split('/')[2];
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Gets the device status including the plate locker state and the temperature control state.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="plateLock">The plate lock state.</param>
        /// <param name="isTemperatureControlActive">Temperature control is running.</param>
        /// <param name="isHeatingUp">Temperature control is heating up.</param>
        /// <param name="isShaking">Shaker is running.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetDeviceStatus(ICommunication communication, out PlateLock plateLock, out bool isTemperatureControlActive, out bool isHeatingUp, out bool isShaking)
        {
            // The outputs start as closed, active, heating and shaking. Each one keeps that value
            // if an early error return means it is never read.
            plateLock = PlateLock.Close;
            isShaking = true;
            isTemperatureControlActive = true;
            isHeatingUp = true;
            try
            {
                IFwCommand command = this.CommandBuilder.RequestPlateLockDrivePredefinedPosition();
                IFwResponse response = this.SendFirmwareCommand(communication, command);
                var intPlateLock = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.PlateLockDrivePredefinedPosition, 1);
                // RA with "lp" returns the predefined position number, on the same scale that LP
                // takes.
                plateLock = (PlateLock)intPlateLock;

                command = this.CommandBuilder.RequestTemperatureControlData();
                response = this.SendFirmwareCommand(communication, command);
                var temperatureControlStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.TemperatureControlStatus, 1);
                isTemperatureControlActive = temperatureControlStatus != 0;

                command = this.CommandBuilder.RequestHeatingUpState();
                response = this.SendFirmwareCommand(communication, command);
                var heatingUpStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.HeatingUpStatus, 1);
                isHeatingUp = heatingUpStatus != 0;

                command = this.CommandBuilder.RequestMovingStateShakerDrive();
                response = this.SendFirmwareCommand(communication, command);
                var driveMovingStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.ShakerDriveMovingState, 1);
                isShaking = driveMovingStatus != 0;
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Starts the recording of the actual temperature.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StartTemperatureRecording(ICommunication communication)
        {
            try
            {
                IFwCommand command = this.CommandBuilder.StartTemperatureRecording();
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Requests the recorded temperature data.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="temperatureData">The recorded temperature data [°C].</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode RequestRecordedTemperatureData(ICommunication communication, out double[] temperatureData)
        {
            // The output stays empty if anything fails before the array is allocated.
            temperatureData = new double[] { };
            try
            {
                IFwCommand command = this.CommandBuilder.RequestTemperatureRecordingParameter();
                IFwResponse response = this.SendFirmwareCommand(communication, command);

                // Example: "T8.00 = 542 1 0.5 1 30"
                string[] recordingParameter = response.GetStringParameterValue(this.CommandBuilder.ParameterPattern.TemperatureRecordingParameter, 1).Split(' ');
                int numberOfTemperatureData;
                // Only the first of the five RB fields is used. It holds the number of stored
                // values, so "542 1 0.5 1 30" gives 542.
                if (recordingParameter.Length != 5 || !int.TryParse(recordingParameter[0], out numberOfTemperatureData))
                {
                    throw new ParameterNotExtractableException("Could not extract the number of recorded temperature data from the response '" + response.ResponseString + "'.");
                }

                // The array is assigned before fetching. If a later block fails, the output keeps
                // the partly filled array, with zeros for values not yet read.
                temperatureData = new double[numberOfTemperatureData];
                int recordedTemperatureDataIndex = 0;
                // Data is fetched in blocks of at most 50. For example, 542 values take ten
                // requests of 50 and one of 42. A count of 0 sends no RC command and returns an
                // empty array.
                while (numberOfTemperatureData > 0)
                {
                    int numberOfTemperatureDataToTransmit = 50;

                    // Currently Star Protocol supports a maximum number of 50 parameters for P commands.
                    if (numberOfTemperatureData < 50)
                    {
                        numberOfTemperatureDataToTransmit = numberOfTemperatureData;
                    }

                    command = this.CommandBuilder.RequestRecordedTemperatureData(recordedTemperatureDataIndex, numberOfTemperatureDataToTransmit);
                    response = this.SendFirmwareCommand(communication, command);

                    // Example: "T8.00 = 217 216 207 198 192 ..."
                    string[] recordedTemperatureData = response.GetStringParameterValue(this.CommandBuilder.ParameterPattern.RecordedTemperatureData, 1).TrimStart(' ').TrimEnd(' ').Split(' ');
                    // Surrounding spaces are trimmed first so the value count has to match the
                    // block size exactly.
                    if (recordedTemperatureData.Length != numberOfTemperatureDataToTransmit)
                    {
                        throw new ParameterNotExtractableException("Could not extract the temperature values from the response '" + response.ResponseString + "'.");
                    }

                    for (int i = 0; i < numberOfTemperatureDataToTransmit; i++)
                    {
                        double temperature;
                        if (!double.TryParse(recordedTemperatureData[i], out temperature))
                        {
                            throw new ParameterNotExtractableException("Could not extract the temperature values from the response '" + response.ResponseString + "'.");
                        }

                        // This converts 1/10 °C to °C, so 217 becomes 21.7.
                        temperatureData[recordedTemperatureDataIndex + i] = temperature / 10;
                    }

                    recordedTemperatureDataIndex = recordedTemperatureDataIndex + numberOfTemperatureDataToTransmit;
                    numberOfTemperatureData = numberOfTemperatureData - numberOfTemperatureDataToTransmit;
                }
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the temperature recording.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode StopTemperatureRecording(ICommunication communication)
        {
            try
            {
                IFwCommand command = this.CommandBuilder.StopTemperatureRecording();
                this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Checks the actual device status for abnormalities.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="shakingTolerance">Shaking control tolerance since some imprecision is given by the controller.</param>
        /// <param name="monitorResult">The monitor result.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetMonitorStatus(ICommunication communication, int shakingTolerance, out MonitorResult monitorResult)
        {
            // This is the worst result. It is returned unchanged whenever the method returns early
            // with an error code.
            monitorResult = MonitorResult.HeatingAndShakingError;
           
            IFwCommand command;
            bool monitorTemperatureResult = false;
            bool monitorShakingResult = false;

            try
            {
                command = this.CommandBuilder.RequestHeatingUpState();
                IFwResponse response = this.SendFirmwareCommand(communication, command);
                int heatingUpState = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.HeatingUpStatus, 1);
                // The range check only applies when QD reports 0. While the device is heating up,
                // the temperature counts as fine.
                if (heatingUpState == 0)
                {
                    // Heating is done or currently no heating required
                    var temperatureErrorCode = this.GetTemperature(communication, out var actualTemperature);
                    // GetTemperature and GetShakerSpeed catch their own exceptions. Their error
                    // codes are passed straight on, and monitorResult keeps its starting value.
                    if (temperatureErrorCode != ErrorCode.NoError)
                    {
                        return temperatureErrorCode;
                    }

                    // Bounds are exclusive. With target 370 and tolerance 20, only readings
                    // strictly between 35.0 and 39.0 °C pass. A target of 0, set after
                    // StopTemperatureControl, always passes.
                    if ((actualTemperature * 10 > (this.TemperatureControllerTargetTemperature - this.TemperatureControllerSupervisionTolerance) && actualTemperature * 10 < (this.TemperatureControllerTargetTemperature + this.TemperatureControllerSupervisionTolerance)) || this.TemperatureControllerTargetTemperature == 0)
                    {
                        monitorTemperatureResult = true;
                    }

                    this.OnTraceMessage(new TraceMessageEventArgs($"{nameof(this.GetMonitorStatus)}: The current temperature of device {this.DeviceNumber} is {actualTemperature:0.##} [°C]."));
                }
                else
                {
                    // Currently heating
                    monitorTemperatureResult = true;
                }

                var shakerSpeedErrorCode = this.GetShakerSpeed(communication, out var actualShakingSpeed);
                if (shakerSpeedErrorCode != ErrorCode.NoError)
                {
                    return shakerSpeedErrorCode;
                }

                // Bounds are inclusive. With target 800 and tolerance 10, speeds from 790 to 810
                // pass. A target of 0 always passes.
                if ((actualShakingSpeed >= (this.ShakerDriveTargetShakingSpeed - shakingTolerance) && actualShakingSpeed <= (this.ShakerDriveTargetShakingSpeed + shakingTolerance)) || this.ShakerDriveTargetShakingSpeed == 0)
                {
                    monitorShakingResult = true;
                }

                this.OnTraceMessage(new TraceMessageEventArgs($"{nameof(this.GetMonitorStatus)}: The current shaking speed of device {this.DeviceNumber} is {actualShakingSpeed:0.##} [rpm]."));
            }
            catch (FirmwareErrorReceivedException error)
            {
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            if (monitorTemperatureResult && monitorShakingResult)
            {
                monitorResult = MonitorResult.Ok;
            }
            else if (monitorTemperatureResult && !monitorShakingResult)
            {
                monitorResult = MonitorResult.ShakingError;
            }
            else if (!monitorTemperatureResult && monitorShakingResult)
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
        /// Sends a command, which is plain text.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="command">The command.</param>
        /// <param name="parameterString">The command parameters.</param>
        /// <param name="response">The response of the device.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode SendFirmwareCommand(ICommunication communication, string command, string parameterString, out string response)
        {
            // The command code and parameter string are sent as given. Only the device prefix is
            // added.
            var fwCommand = new FwCommand(command, parameterString);
            try
            {
                var fwResponse = this.SendFirmwareCommand(communication, fwCommand);
                response = fwResponse.ResponseString;
            }
            catch (FirmwareErrorReceivedException error)
            {
                // On a firmware error the raw response string is still handed back along with the
                // mapped code.
                response = error.FwResponse.ResponseString;
                return MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Validates the connected device if it is a HHS 2G device.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode ValidateDeviceGeneration(ICommunication communication)
        {
            try
            {
                var status = this.GetFirmwareVersion(communication, out var firmwareVersion);
                if (status == ErrorCode.NoError)
                {
                    // Any version string without the "(HHS 3G)" marker, in any letter case, is
                    // treated as 2G.
                    if (!Regex.Match(firmwareVersion, @"\([H,h][H,h][S,s] 3[G,g]\)").Success)
                    {
                        this.OnTraceMessage(new TraceMessageEventArgs("Detected HHS 2G firmware version."));
                        // Only USB connections are probed for their protocol. The probe may
                        // replace CommandBuilder.
                        if (this.CommunicationType == CommunicationType.Usb)
                        {
                            status = this.CheckProtocolType(communication);
                        }

                        this.OnTraceMessage(new TraceMessageEventArgs($"Using protocol type {this.CommandBuilder.ProtocolType}."));
                    }
                    else
                    {
                        // Controller with 3G device number cannot be used.
                        return ErrorCode.UnknownDeviceGeneration;
                    }
                }

                // If GetFirmwareVersion fails, its error code is returned as it is, without the
                // generation check.
                return status;
            }
            catch (ParameterNotExtractableException)
            {
                return ErrorCode.UnknownDeviceGeneration;
            }
            catch (FirmwareErrorReceivedException)
            {
                return ErrorCode.UnknownDeviceGeneration;
            }
            catch (FaultException)
            {
                // A FaultException raised through the communication interface also counts as an
                // unknown generation.
                return ErrorCode.UnknownDeviceGeneration;
            }
        }

        /// <summary>
        /// Gets the device status including the shaking state.
        /// </summary>
        /// <param name="communication">The communication link to the shaker controller.</param>
        /// <param name="isShaking">Shaker is running.</param>
        /// <returns>The error code after execution.</returns>
        public ErrorCode GetShakingStatus(ICommunication communication, out bool isShaking)
        {
            // The drive is reported as shaking whenever its state cannot be read.
            isShaking = true;
            try
            {
                var command = this.CommandBuilder.RequestMovingStateShakerDrive();
                var response = this.SendFirmwareCommand(communication, command);
                var driveMovingStatus = response.GetNumericParameterValue(this.CommandBuilder.ParameterPattern.ShakerDriveMovingState, 1);
                isShaking = driveMovingStatus != 0;
            }
            catch (FirmwareErrorReceivedException error)
            {
                return this.MapHhs2GFwErrorCode(error.FwResponse.ErrorCode);
            }
            catch (ParameterNotExtractableException error)
            {
                this.OnTraceMessage(new TraceMessageEventArgs(error.Message));
                return ErrorCode.ParameterError;
            }

            return ErrorCode.NoError;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Sends a message over the underlying communication channel.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <param name="fwCommand">The command that should be sent.</param>
        /// <param name="trace">Trace the communication.</param>
        /// <returns>The response of the device.</returns>
        internal virtual IFwResponse SendFirmwareCommand(ICommunication communication, IFwCommand fwCommand, bool trace = true)
        {
            // The prefix goes in front of the command code only. The parameter string is passed to
            // the communication separately.
            string command = this.CommandPrefix + fwCommand.Command;
            if (trace && this.TraceCommunication)
            {
                this.OnTraceMessage(new TraceMessageEventArgs("Send message = " + command + fwCommand.ParameterString));
            }

            IFwResponse response = new FwResponse(communication.SendFirmwareCommand(command, fwCommand.ParameterString));
            if (trace && this.TraceCommunication)
            {
                this.OnTraceMessage(new TraceMessageEventArgs("Received answer = " + response.ResponseString));
            }

            // Every non-zero error code becomes an exception, so callers only see successful
            // responses on the normal path.
            if (response.ErrorCode != 0)
            {
                throw new FirmwareErrorReceivedException(response);
            }

            return response;
        }

        /// <summary>
        /// Maps the firmware error codes to a standardized error code.
        /// </summary>
        /// <param name="fwErrorCode">The firmware error code.</param>
        /// <returns>The mapped controller error code.</returns>
        internal virtual ErrorCode MapHhs2GFwErrorCode(int fwErrorCode)
        {
            switch ((FwErrorCode)fwErrorCode)
            {
                case FwErrorCode.NoError:
                    return ErrorCode.NoError;
                case FwErrorCode.FatalError:
                    return ErrorCode.FatalError;
                case FwErrorCode.NotInitError:
                    return ErrorCode.NotInitializedError;
                case FwErrorCode.NotConnectedError:
                    return ErrorCode.NoConnectionError;
                case FwErrorCode.CanError:
                    return ErrorCode.CanError;
                case FwErrorCode.NoCommunicationToEeeprom:
                    return ErrorCode.EepromError;
                case FwErrorCode.UndefinedCommand:
                    return ErrorCode.CommandError;
                case FwErrorCode.UndefinedParameter:
                    return ErrorCode.ParameterError;
                case FwErrorCode.ParameterOutOfRange:
                    return ErrorCode.RangeError;
                case FwErrorCode.VoltagesOutsidePermittedRange:
                    return ErrorCode.VoltageError;
                case FwErrorCode.StopDuringExecutionOfACommand:
                    return ErrorCode.StopError;
                case FwErrorCode.WrongSystemAddress:
                    return ErrorCode.SystemAddressError;
                // All three parallel-process codes map to ParallelError.
                case FwErrorCode.ParallelProcessPermitted0:
                    return ErrorCode.ParallelError;
                case FwErrorCode.ParallelProcessPermitted1:
                    return ErrorCode.ParallelError;
                case FwErrorCode.ParallelProcessPermitted2:
                    return ErrorCode.ParallelError;
                case FwErrorCode.ShakerInitializationFailed:
                    return ErrorCode.ShakerInitError;
                case FwErrorCode.ShakerDriveNotInitialized:
                    return ErrorCode.ShakerNotInitError;
                case FwErrorCode.ShakerMovementError:
                    return ErrorCode.ShakerStepLossError;
                case FwErrorCode.ShakerWaitNotAllowed:
                    return ErrorCode.ShakerStartModeError;
                case FwErrorCode.PlateLockInitializationFailed:
                    return ErrorCode.PlateLockInitError;
                case FwErrorCode.PlateLockDriveNotInitialized:
                    return ErrorCode.PlateLockNotInitError;
                case FwErrorCode.PlateLockDriveMovementError:
                    return ErrorCode.PlateLockStepLossError;
                case FwErrorCode.TemperatureControlNotActive:
                    return ErrorCode.TemperatureNotStartError;
                case FwErrorCode.TemperatureSetSupervisionTimeout:
                    return ErrorCode.TemperatureTimeoutError;
                case FwErrorCode.TemperatureOutOfSupervisionRange:
                    return ErrorCode.TemperatureSuperRangeError;
                case FwErrorCode.TemperatureOutOfSecurityRange:
                    return ErrorCode.TemperatureSecurityError;
                case FwErrorCode.TemperatureSensorError:
                    return ErrorCode.TemperatureSensorError;
                case FwErrorCode.TimeoutError:
                    return ErrorCode.CommandTimeoutError;
                default:
                    // Codes not listed here, including values outside the enum, map to
                    // UnknownFirmwareError.
                    return ErrorCode.UnknownFirmwareError;
            }
        }

        /// <summary>
        /// Raises the trace message event.
        /// </summary>
        /// <param name="e">Trace Message.</param>
        protected virtual void OnTraceMessage(TraceMessageEventArgs e)
        {
            // Trace messages are dropped when nobody is subscribed.
            this.TraceMessage?.Invoke(this, e);
        }

        /// <summary>
        /// Check protocol type of the connected interface.
        /// </summary>
        /// <param name="communication">The communication interface.</param>
        /// <returns>The error code after protocol type checking.</returns>
        protected virtual ErrorCode CheckProtocolType(ICommunication communication)
        {
            IFwCommand command = this.CommandBuilder.RequestPlateLockDrivePredefinedPosition();
            IFwResponse response;
            try
            {
                response = this.SendFirmwareCommand(communication, command);
            }
            catch (FirmwareErrorReceivedException error)
            {
                // A firmware error is kept as the response so its code can be examined rather than
                // propagated.
                response = error.FwResponse;
            }

            ErrorCode status = MapHhs2GFwErrorCode(response.ErrorCode);
            // Only RangeError switches the protocol. Any other mapped code, including NoError,
            // leaves the Star builder in place.
            if (status == ErrorCode.RangeError)
            {
                // Device returns error 32 because sent command and present protocol does not match
                this.CommandBuilder = new CommandBuilder(ProtocolType.Xrp);
                // Replacing the builder also replaces ParameterPattern, so every later command and
                // response uses Xrp.
                status = ErrorCode.NoError;
            }

            return status;
        }
        #endregion
    }
}
