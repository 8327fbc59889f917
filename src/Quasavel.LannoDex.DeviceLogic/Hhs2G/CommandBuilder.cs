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
            FwCommand command = new FwCommand("LI", "");
            return command;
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
            FwCommand command = new FwCommand("QD", "");
            return command;
        }

        internal FwCommand RequestTemperatureErrorNumber()
        {
            FwCommand command = new FwCommand("QE", "");
            return command;
        }

        internal FwCommand RequestTechnicalStatus()
        {
            FwCommand command = new FwCommand("QT", "");
            return command;
        }

        internal FwCommand RequestConfigurationOfHeaterShaker()
        {
            FwCommand command = new FwCommand("QU", "");
            return command;
        }

        /// <summary>
        /// Generates the command to request the status of the plate lock drive and shaker drive initialization.
        /// </summary>
        /// <returns>
        /// command string: "QW"
        /// </returns>
        internal FwCommand RequestInitializeStatus()
        {
            FwCommand command = new FwCommand("QW", "");
            return command;
        }

        internal FwCommand RequestTemperatureControlData()
        {
            FwCommand command = new FwCommand("QC", "");
            return command;
        }

        internal FwCommand RequestPlateLockDrivePredefinedPosition()
        {
            FwCommand command = new FwCommand("RA", "");
            string parameter = "lp";
            command.AddParameter(ParameterPattern.RequestParameterValue, parameter);
            return command;
        }

        internal FwCommand RequestMovingStateShakerDrive()
        {
            FwCommand command = new FwCommand("RD", "");
            return command;
        }

        /// <summary>
        /// Generates the command to request the firmware version.
        /// </summary>
        /// <returns>
        /// command string: "RF"
        /// </returns>
        internal FwCommand RequestFirmwareVersion()
        {
            FwCommand command = new FwCommand("RF", "");
            return command;
        }

        internal FwCommand RequestRotationSpeed()
        {
            FwCommand command = new FwCommand("RR", "");
            return command;
        }

        internal FwCommand RequestActualTemperature()
        {
            FwCommand command = new FwCommand("RT", "");
            return command;
        }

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
            FwCommand command = new FwCommand("SC", "");
            return command;
        }

        /// <summary>
        /// Generates the command to initialize the heater shaker's shaker drive.
        /// </summary>
        /// <returns>
        /// command string: "SI"
        /// </returns>
        internal FwCommand InitializeShakerDrive()
        {
            FwCommand command = new FwCommand("SI", "");
            return command;
        }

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
            FwCommand command = new FwCommand("SW", "");
            return command;
        }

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
            FwCommand command = new FwCommand("TO", "");
            return command;
        }

        internal FwCommand WaitUntilTargetTemperatureIsReached()
        {
            FwCommand command = new FwCommand("TW", "");
            return command;
        }

        /// <summary>
        /// Generate the command to start to the temperature recording
        /// </summary>
        internal FwCommand StartTemperatureRecording()
        {
            FwCommand command = new FwCommand("BR", "");
            return command;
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
            FwCommand command = new FwCommand("BS", "");
            return command;
        }

        /// <summary>
        /// Generate the command to request the temperature Recording parameter
        /// </summary>
        internal FwCommand RequestTemperatureRecordingParameter()
        {
            FwCommand command = new FwCommand("RB", "");
            return command;
        }
    }
}
