using System;

namespace Quasavel.LannoDex.DeviceLogic.Hhs3G
{
    #region Patterns

    /// <summary>
    /// The CommandBuilder class creates the firmware commands.
    /// </summary>
    internal class CommandBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandBuilder" /> class.
        /// </summary>
        public CommandBuilder(ProtocolType protocolType)
        {
            // The protocol type is fixed for the builder's lifetime because the private setters
            // are used only here. Every command this builder creates therefore uses one protocol.
            this.ProtocolType = protocolType;
            // The parameter patterns are built from the same protocol type, so command codes and
            // parameter formats always come from one protocol.
            this.ParameterPattern = new ParameterPattern(protocolType);
        }

        /// <summary>
        /// Gets or sets the protocol type.
        /// </summary>
        /// <value>
        /// The protocol type.
        /// </value>
        private ProtocolType ProtocolType { get; set; }

        /// <summary>
        /// Gets or sets the parameter pattern.
        /// </summary>
        /// <value>
        /// The parameter pattern.
        /// </value>
        private ParameterPattern ParameterPattern { get; set; }

        /// <summary>
        /// Initializes the Plate Lock Drive.
        /// </summary>
        /// <returns>The firmware command for initializing the Plate Lock Drive.</returns>
        public FwCommand InitializePlateLockDrive()
        {
            // Each command maps to a two-letter code under Star and to a four-letter code under
            // Xrp that ends in the same two letters, here LI and DMLI.
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("LI");
                case ProtocolType.Xrp:
                    return new FwCommand("DMLI");
                default:
                    // This is reached for any ProtocolType value other than Star and Xrp,
                    // including values cast from integers, and no command is built then.
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Moves the plate lock drive to predefined position.
        /// </summary>
        /// <param name="predefinedPosition">The predefined position for initialization.</param>
        /// <param name="speed">The velocity (1-3000) [steps/s].</param>
        /// <param name="acceleration">The acceleration (usually 63`000, optional).</param>
        /// <returns>The firmware command for moving the plate lock drive to initialize position.</returns>
        public FwCommand MovePlateLockDriveToPredefinedPosition(int predefinedPosition, int? speed = null, int? acceleration = null)
        {
            // A new FwCommand is created on every call, so parameters added here never carry over
            // into a later command.
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("LP");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("DMLP");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // The order of the AddParameter calls is the order of the parameters in the string.
            // The position is always sent and comes first. No range check is made here: a value
            // that does not fit its pattern throws ParameterNotAddableException.
            command.AddParameter(this.ParameterPattern.PlateLockDrivePredefinedPosition, predefinedPosition);

            // A null speed omits the parameter instead of sending a default, and acceleration can
            // still be added without it.
            if (speed != null)
            {
                command.AddParameter(this.ParameterPattern.PlateLockDriveSpeed, speed.Value);
            }

            // Acceleration is added last, so when present it follows the position and any speed.
            if (acceleration != null)
            {
                command.AddParameter(this.ParameterPattern.PlateLockDriveAcceleration, acceleration.Value);
            }

            return command;
        }

        /// <summary>
        /// Requests the Plate Lock Drive status.
        /// </summary>
        /// <returns>The firmware command for requesting the Plate Lock Drive status.</returns>
        public FwCommand RequestPlateLockDriveStatus()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VA");
                case ProtocolType.Xrp:
                    return new FwCommand("DMVA");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the status of all heaters.
        /// </summary>
        /// <returns>The firmware command for requesting the status of all heaters.</returns>
        public FwCommand RequestHeaterStatus()
        {
            // The Xrp prefix differs between command groups: HM here, DM for the drive commands.
            // Copy the prefix of the matching group when adding a command.
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VC");
                case ProtocolType.Xrp:
                    return new FwCommand("HMVC");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Reads the technical status.
        /// </summary>
        /// <returns>The firmware command for reading the technical status.</returns>
        public FwCommand RequestTechnicalStatus()
        {
            // This request and the other requests outside the drive and heater groups use the AM
            // prefix under Xrp.
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("RT");
                case ProtocolType.Xrp:
                    return new FwCommand("AMRT");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the initialize status.
        /// </summary>
        /// <returns>The firmware command requesting the initialize status.</returns>
        public FwCommand RequestInitializeStatus()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VI");
                case ProtocolType.Xrp:
                    return new FwCommand("AMVI");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the temperature sensor serial numbers.
        /// </summary>
        /// <returns>The firmware command for requesting the temperature sensor serial numbers.</returns>
        public FwCommand RequestTemperatureSensorSerialNumbers()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VN");
                case ProtocolType.Xrp:
                    return new FwCommand("HMVN");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the shaker drive status.
        /// </summary>
        /// <returns>The firmware command for requesting the shaker drive status.</returns>
        public FwCommand RequestShakerDriveStatus()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VD");
                case ProtocolType.Xrp:
                    return new FwCommand("DMVD");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the firmware version.
        /// </summary>
        /// <returns>The firmware command for requesting the firmware version.</returns>
        public FwCommand RequestFirmwareVersion()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("RF");
                case ProtocolType.Xrp:
                    return new FwCommand("AMRF");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Request the actual rotation speed
        /// </summary>
        /// <returns>The firmware command for requestiong the actual rotation speed</returns>
        public FwCommand RequestRotationSpeed()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VR");
                case ProtocolType.Xrp:
                    return new FwCommand("DMVR");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the actual temperature.
        /// </summary>
        /// <returns>The firmware command for requesting the actual temperature.</returns>
        public FwCommand RequestActualTemperature()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("VT");
                case ProtocolType.Xrp:
                    return new FwCommand("HMVT");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the smart adapter data.
        /// </summary>
        /// <returns>The firmware commmand for requesting the smart adapter data.</returns>
        public FwCommand RequestSmartAdapterData()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("QS");
                case ProtocolType.Xrp:
                    return new FwCommand("AMQS");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// The firmware commmand for requesting the smart adapter curve.
        /// </summary>
        /// <returns>The firmware command for requesting the smart adapter curve.</returns>
        public FwCommand RequestSmartAdapterCurve()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("QA");
                case ProtocolType.Xrp:
                    return new FwCommand("AMQA");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Starts the shaker task.
        /// </summary>
        /// <param name="rotationDirection">The rotation direction (0=left-handed, 1=right-handed).</param>
        /// <param name="maxSpeed">The max speed (20 - max rotation speed rpm].</param>
        /// <param name="acceleration">The acceleration ramp (Default:100)</param>
        /// <returns>The firmware command for starting a shaker task.</returns>
        public FwCommand StartShakerDrive(int rotationDirection, int maxSpeed, int? acceleration = null)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("SB");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("DMSB");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // Direction and max speed are always sent, in this order. The documented ranges are
            // not checked here, only the pattern match inside AddParameter.
            command.AddParameter(this.ParameterPattern.ShakerDriveDirectionOfRotation, rotationDirection);
            command.AddParameter(this.ParameterPattern.ShakerDriveMaxSpeed, maxSpeed);
            // When acceleration is null, only direction and speed are sent.
            if (acceleration != null)
            {
                command.AddParameter(this.ParameterPattern.ShakerDriveAccelerationRamp, acceleration.Value);
            }

            return command;
        }

        /// <summary>
        /// Stops the shaker.
        /// </summary>
        /// <returns>The firmware command for stopping th eshaker task.</returns>
        public FwCommand StopShakerDrive()
        {
            // Stopping takes no parameters, so the command is returned exactly as created.
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("SC");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("DMSC");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            return command;
        }

        /// <summary>
        /// Initializes the shaker task.
        /// </summary>
        /// <returns>The firmware command for initializing the shaker drive.</returns>
        public FwCommand InitializeShakerDrive()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("SI");
                case ProtocolType.Xrp:
                    return new FwCommand("DMSI");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Starts the shaker timd task.
        /// </summary>
        /// <param name="duration">The shaking timer duration ms (3`600`000 = 1 hour).</param>
        /// <param name="rotationDirection">The rotation direction (0=left-handed, 1=right-handed).</param>
        /// <param name="maxSpeed">The max speed (20 - max rotation speed rpm].</param>
        /// <param name="acceleration">The acceleration ramp (Default:100)</param>
        /// <returns>The firmware command for starting a timed shaker task.</returns>
        public FwCommand StartShakerDriveTimed(int duration, int rotationDirection, int maxSpeed, int? acceleration = null)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("ST");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("DMST");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // The timed variant sends the duration first, then the same direction, speed and
            // optional acceleration as StartShakerDrive. Per the parameter docs, one hour is
            // passed as 3600000 ms.
            command.AddParameter(this.ParameterPattern.ShakerDriveTime, duration);
            command.AddParameter(this.ParameterPattern.ShakerDriveDirectionOfRotation, rotationDirection);
            command.AddParameter(this.ParameterPattern.ShakerDriveMaxSpeed, maxSpeed);
            if (acceleration != null)
            {
                command.AddParameter(this.ParameterPattern.ShakerDriveAccelerationRamp, acceleration.Value);
            }

            return command;
        }

        /// <summary>
        /// Waits until the shaker drive has stopped.
        /// </summary>
        /// <returns>The firmware command for waiting until the shaker drive has stopped.</returns>
        public FwCommand WaitUntilShakerDriveIsStopped()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("SW");
                case ProtocolType.Xrp:
                    return new FwCommand("DMSW");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Starts the temperature controller.
        /// </summary>
        /// <param name="targetTemperature">The target temperature (20-105 ° C).</param>
        /// <param name="timeoutUntilStartingOfTemperatureSupervision">The timeout until starting of temperature supervision in seconds (0-240).</param>
        /// <param name="toleranceForTemperatureSupervision">The tolerance around target temperature for transfering into "temperature reached supervision" state in (°C*10). (2-250)</param>
        /// <param name="securityToleranceForTemperatureSupervision">The security tolerance applied to target temperature, corrected by tolerance setting (°C*10). (0-250)</param>
        /// <returns>The firmware command for starting the temperature controller.</returns>
        public FwCommand StartTemperatureController(int targetTemperature, int? timeoutUntilStartingOfTemperatureSupervision = null, int? toleranceForTemperatureSupervision = null, int? securityToleranceForTemperatureSupervision = null)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("TA");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("HMTA");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // The target temperature is mandatory and always comes first. Each optional value
            // below is added on its own, so any subset of them may be sent.
            command.AddParameter(this.ParameterPattern.TemperatureControllerTargetTemperature, targetTemperature);

            // A timeout of 0 is still sent; only null omits it.
            if (timeoutUntilStartingOfTemperatureSupervision != null)
            {
                command.AddParameter(this.ParameterPattern.TemperatureControllerTimeout, timeoutUntilStartingOfTemperatureSupervision.Value);
            }

            if (toleranceForTemperatureSupervision != null)
            {
                // The tolerance is given in tenths of a degree, so 2.5 °C is passed as 25, and the
                // documented range 2 to 250 covers 0.2 to 25 °C.
                command.AddParameter(this.ParameterPattern.TemperatureControllerSupervisionTolerance, toleranceForTemperatureSupervision.Value);
            }

            if (securityToleranceForTemperatureSupervision != null)
            {
                // This tolerance is also in tenths of a degree, so the documented range 0 to 250
                // covers 0 to 25 °C.
                command.AddParameter(this.ParameterPattern.TemperatureControllerSecurityTolerance, securityToleranceForTemperatureSupervision.Value);
            }

            return command;
        }

        /// <summary>
        /// Switches off the temperature controller.
        /// </summary>
        /// <returns>The firmware command for switching of the temperature controller</returns>
        public FwCommand SwitchOffTemperatureController()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("TO");
                case ProtocolType.Xrp:
                    return new FwCommand("HMTO");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Waits until the target temperature is reached.
        /// </summary>
        /// <returns>The firmware command for waiting until the target temperature is reached.</returns>
        public FwCommand WaitUntilTargetTemperatureIsReached()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("TW");
                case ProtocolType.Xrp:
                    return new FwCommand("HMTW");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Starts the temperature recording.
        /// </summary>
        /// <returns>The firmware command for starting the temperature recording.</returns>
        public FwCommand StartTemperatureRecording()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("TR");
                case ProtocolType.Xrp:
                    return new FwCommand("HMTR");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the recorded buffer information.
        /// </summary>
        /// <param name="bufferFrame">The buffer frame.</param>
        /// <param name="dataField">The data field.</param>
        /// <returns>The firmware command for requesting the recorded buffer information.</returns>
        public FwCommand RequestRecordedBufferInformation(int bufferFrame, int dataField)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("RY");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("AMRY");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // Buffer frame and data field share one two-value pattern, so that pattern must have
            // two separator-delimited pieces.
            command.AddParameter(this.ParameterPattern.RecorderBufferSelection, bufferFrame, dataField);
            return command;
        }

        /// <summary>
        /// Requests the recorded buffer data.
        /// </summary>
        /// <param name="bufferFrame">The buffer frame (1-2).</param>
        /// <param name="dataField">The data field (0-4). 0=System, 1=Temperature sensor 1, 2=Temperature sensor 2, 3=Target temperature, 4=Heater power [W].</param>
        /// <param name="startIndex">The start index (2-(10*60*15)+2).</param>
        /// <param name="numberOfData">The number of data (1-X).</param>
        /// <returns>The firmware command for requesting the recorded buffer data.</returns>
        public FwCommand RequestRecordedBufferData(int bufferFrame, int dataField, int startIndex, int numberOfData)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("RZ");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("AMRZ");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // Selection comes before the data field settings. Each pattern can be added only once,
            // so adding the same one again would throw.
            command.AddParameter(this.ParameterPattern.RecorderBufferSelection, bufferFrame, dataField);
            // Start index and count form one two-value pattern. Per the parameter docs, the start
            // index runs from 2 to 10*60*15+2 = 9002.
            command.AddParameter(this.ParameterPattern.RecorderDataFieldSettings, startIndex, numberOfData);
            return command;
        }

        /// <summary>
        /// Stops the temperature recording
        /// </summary>
        /// <returns>The required firmware command</returns>
        public FwCommand StopTemperatureRecording()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("TS");
                case ProtocolType.Xrp:
                    return new FwCommand("HMTS");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Requests the status of the verification- and modification- state
        /// </summary>
        /// <returns>Command of the Configuration of the Heater Shaker</returns>
        public FwCommand RequestConfigurationOfHeaterShaker()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("QU");
                case ProtocolType.Xrp:
                    return new FwCommand("AMQU");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Sets the status of the verification- and modification- state
        /// </summary>
        /// <param name="verificationData">Optional stored data</param>
        /// <param name="verificationStatus">Number of the verification status</param>
        /// <param name="verificationIndex">Current index of the verification process</param>
        /// <returns>Command of the Configuration of the Heater Shaker</returns>
        public FwCommand StoreVerificationData(string verificationData, string verificationStatus, int verificationIndex)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("UC");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("AMUC");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // Only ints are zero-padded, not strings. A null verificationData adds nothing without
            // an error, and the two following parameters are still added.
            command.AddParameter(this.ParameterPattern.VerificationDataStorage, verificationData);
            // verificationStatus is passed as a string, so any digits in it are matched as given
            // and never padded.
            command.AddParameter(this.ParameterPattern.VerificationStatusStorage, verificationStatus);
            // The index is an int and is zero-padded to the width of its pattern.
            command.AddParameter(this.ParameterPattern.VerificationIndexStorage, verificationIndex);
            return command;
        }

        /// <summary>
        /// Requests Verification data
        /// </summary>
        /// <returns>Command of the Configuration of the Heater Shaker</returns>
        public IFwCommand RequestVerificationData()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("RC");
                case ProtocolType.Xrp:
                    return new FwCommand("AMRC");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Runs the heater with a fixed power.
        /// </summary>
        /// <param name="powerInWatt">The heater power [W].</param>
        /// <returns>The firmware command for running the heater with a fixed power.</returns>
        public IFwCommand HeaterPowerRun(int powerInWatt)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("TP");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("HMTP");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // The power is the only parameter, and like every int it is padded to its pattern
            // width.
            command.AddParameter(this.ParameterPattern.HeaterPower, powerInWatt);
            return command;
        }

        /// <summary>
        /// Requests the module adjustment data.
        /// </summary>
        /// <returns>The firmware command for requesting the module adjustment data.</returns>
        public IFwCommand RequestModuleAdjustmentData()
        {
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    return new FwCommand("QK");
                case ProtocolType.Xrp:
                    return new FwCommand("AMQK");
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }
        }

        /// <summary>
        /// Sets the module adjustment data.
        /// </summary>
        /// <param name="temperatureLimit">The hardware temperature limit.</param>
        /// <returns>The firmware command for setting the module adjustment data.</returns>
        public IFwCommand SetModuleAdjustmentData(int temperatureLimit)
        {
            FwCommand command;
            switch (this.ProtocolType)
            {
                case ProtocolType.Star:
                    command = new FwCommand("BK");
                    break;
                case ProtocolType.Xrp:
                    command = new FwCommand("AMBK");
                    break;
                default:
                    throw new InvalidOperationException(@"The defined ProtocolType '" + this.ProtocolType.ToString() + " has not been defined.");
            }

            // No range check is made here. A limit that does not fit the pattern throws
            // ParameterNotAddableException from AddParameter.
            command.AddParameter(this.ParameterPattern.HardwareTemperatureLimit, temperatureLimit);

            return command;
        }
    }
    #endregion Patterns
}
