namespace Quasavel.LannoDex.DeviceLogic.Hhs2G
{
    /// <summary>
    /// This class builds up all commands and responses that are defined by the command set of the
    /// HeaterShaker 2G device.
    /// </summary>
    class CommandBuilder
    {
        internal ProtocolType ProtocolType { get; }

        internal ParameterPattern ParameterPattern { get; }

        /// <summary>
        /// ParameterPattern is derived from the protocol type once. Switching protocols means
        /// creating a new builder, as Device does.
        /// </summary>
        internal CommandBuilder(ProtocolType protocolType)
        {
            this.ProtocolType = protocolType;
            this.ParameterPattern = new ParameterPattern(protocolType);
        }

        /// <summary>
        /// Generates the command to initialize the heater shaker's plate lock drive.
        /// </summary>
        /// <returns>
        /// command string: "LI"
        /// </returns>
        internal FwCommand InitializePlateLockDrive()
        {
            // Commands without parameters use an empty parameter string. Commands with parameters
            // add them afterwards through AddParameter.
            return new FwCommand("LI", "");
        }

        /// <summary>
        /// Generates the command to position the plate lock drive to its predefined position.
        /// </summary>
        /// <param name="predefinedPosition">predefined plate lock position</param>
        /// <param name="maxSpeed">maximum plate lock drive speed in [1/10mm]/s</param>
        /// <param name="moveTorque">motor current in [1/10A]</param>
        /// <returns>
        /// command string: "LP[ predefinedPosition ][ "lv[ maxSpeed ]" ][ "lt[ moveTorque ]" ]"
        /// example      : "LP1"
        /// </returns>
        internal FwCommand MovePlateLockDriveToPredefinedPosition(int predefinedPosition, int? maxSpeed = null, int? moveTorque = null)
        {
            // The position is always added first. Speed and torque are added after it, in that
            // order, and only when non-null.
            FwCommand command = new FwCommand("LP", "");
            command.AddParameter(ParameterPattern.PlateLockDrivePredefinedPosition, predefinedPosition);

            if (maxSpeed != null)
            {
                command.AddParameter(ParameterPattern.PlateLockDriveMaxSpeed, (int)maxSpeed);
            }

            if (moveTorque != null)
            {
                command.AddParameter(ParameterPattern.PlateLockDriveMoveTorque, (int)moveTorque);
            }

            return command;
        }

        internal FwCommand RequestHeatingUpState()
        {
            return new FwCommand("QD", "");
        }

        internal FwCommand RequestTemperatureErrorNumber()
        {
            return new FwCommand("QE", "");
        }

        internal FwCommand RequestTechnicalStatus()
        {
            return new FwCommand("QT", "");
        }

        internal FwCommand RequestConfigurationOfHeaterShaker()
        {
            return new FwCommand("QU", "");
        }

        /// <summary>
        /// Generates the command to request the status of the plate lock drive and shaker drive initialization.
        /// </summary>
        /// <returns>
        /// command string: "QW"
        /// </returns>
        internal FwCommand RequestInitializeStatus()
        {
            return new FwCommand("QW", "");
        }

        internal FwCommand RequestTemperatureControlData()
        {
            return new FwCommand("QC", "");
        }

        internal FwCommand RequestPlateLockDrivePredefinedPosition()
        {
            // RA asks for the value of a named parameter. "lp" requests the plate lock predefined
            // position, which Device reads back with PlateLockDrivePredefinedPosition.
            FwCommand command = new FwCommand("RA", "");
            string parameter = "lp";
            command.AddParameter(ParameterPattern.RequestParameterValue, parameter);
            return command;
        }

        internal FwCommand RequestMovingStateShakerDrive()
        {
            return new FwCommand("RD", "");
        }

        /// <summary>
        /// Generates the command to request the firmware version.
        /// </summary>
        /// <returns>
        /// command string: "RF"
        /// </returns>
        internal FwCommand RequestFirmwareVersion()
        {
            return new FwCommand("RF", "");
        }

        internal FwCommand RequestRotationSpeed()
        {
            return new FwCommand("RR", "");
        }

        internal FwCommand RequestActualTemperature()
        {
            return new FwCommand("RT", "");
        }

        /// <summary>
        /// Direction and speed are always added. The acceleration ramp is left out when null rather
        /// than sent as zero. Device passes values already converted to steps.
        /// </summary>
        internal FwCommand StartShakerDrive(int rotationDirection, int maxSpeed, int? acceleration = null )
        {
            FwCommand command = new FwCommand("SB", "");
            command.AddParameter(ParameterPattern.ShakerDriveDirectionOfRotation, rotationDirection);
            command.AddParameter(ParameterPattern.ShakerDriveMaxSpeed, maxSpeed);

            if (acceleration != null)
            {
                command.AddParameter(ParameterPattern.ShakerDriveAccelerationRamp, (int)acceleration);
            }

            return command;
        }

        internal FwCommand StopShakerDrive()
        {
            return new FwCommand("SC", "");
        }

        /// <summary>
        /// Generates the command to initialize the heater shaker's shaker drive.
        /// </summary>
        /// <returns>
        /// command string: "SI"
        /// </returns>
        internal FwCommand InitializeShakerDrive()
        {
            return new FwCommand("SI", "");
        }

        /// <summary>
        /// The duration is added before direction and speed. The acceleration ramp is optional, as
        /// in StartShakerDrive.
        /// </summary>
        internal FwCommand StartShakerDriveTimed(int duration, int rotationDirection, int maxSpeed, int? acceleration = null)
        {
            FwCommand command = new FwCommand("ST", "");
            command.AddParameter(ParameterPattern.ShakerDriveTime, duration);
            command.AddParameter(ParameterPattern.ShakerDriveDirectionOfRotation, rotationDirection);
            command.AddParameter(ParameterPattern.ShakerDriveMaxSpeed, maxSpeed);

            if (acceleration != null)
            {
                command.AddParameter(ParameterPattern.ShakerDriveAccelerationRamp, (int)acceleration);
            }

            return command;
        }

        internal FwCommand WaitUntilShakerDriveIsStopped()
        {
            return new FwCommand("SW", "");
        }

        /// <summary>
        /// Each supervision value is optional on its own. A null value is left out of the command
        /// instead of being sent as zero.
        /// </summary>
        internal FwCommand StartTemperatureController(int targetTemperature,
            int? timeoutUntilStartingOfTemperatureSupervision = null,
            int? toleranceForTemperatureSupervision = null,
            int? securityToleranceForTemperatureSupervision = null)
        {
            FwCommand command = new FwCommand("TA", "");
            command.AddParameter(ParameterPattern.TemperatureControllerTargetTemperature, targetTemperature);

            if (timeoutUntilStartingOfTemperatureSupervision != null)
            {
                command.AddParameter(ParameterPattern.TemperatureControllerTimeout, (int)timeoutUntilStartingOfTemperatureSupervision);
            }

            if (toleranceForTemperatureSupervision != null)
            {
                command.AddParameter(ParameterPattern.TemperatureControllerSupervisionTolerance, (int)toleranceForTemperatureSupervision);
            }

            if (securityToleranceForTemperatureSupervision != null)
            {
                command.AddParameter(ParameterPattern.TemperatureControllerSecurityTolerance, (int)securityToleranceForTemperatureSupervision);
            }

            return command;
        }

        internal FwCommand SwitchOffTemperatureController()
        {
            return new FwCommand("TO", "");
        }

        internal FwCommand WaitUntilTargetTemperatureIsReached()
        {
            return new FwCommand("TW", "");
        }

        /// <summary>
        /// Generate the command to start to the temperature recording
        /// </summary>
        internal FwCommand StartTemperatureRecording()
        {
            return new FwCommand("BR", "");
        }

        /// <summary>
        /// Generate the command to request the recorded temperature data
        /// </summary>
        internal FwCommand RequestRecordedTemperatureData(int dataStartIndex, int numberOfDataValues)
        {
            FwCommand command = new FwCommand("RC", "");
            command.AddParameter(ParameterPattern.StartIndexOfRequestedTemperatureData , dataStartIndex);
            command.AddParameter(ParameterPattern.NumberOfRequestedTemperatureDataValues, numberOfDataValues);
            return command;
        }

        /// <summary>
        /// Generate the command to stop the temperature recording
        /// </summary>
        internal FwCommand StopTemperatureRecording()
        {
            return new FwCommand("BS", "");
        }

        /// <summary>
        /// Generate the command to request the temperature Recording parameter
        /// </summary>
        internal FwCommand RequestTemperatureRecordingParameter()
        {
            return new FwCommand("RB", "");
        }
    }
}
