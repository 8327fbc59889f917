using System.Text.RegularExpressions;

namespace Quasavel.LannoDex.DeviceLogic.Hhs3G.Xrp
{
    /// <summary>
    /// Regex pattern to check the parameters attached to commands and responses
    /// </summary>
    static class ParameterPattern
    {
        /// <summary>
        /// Regex pattern to check the parameter of a time dependent shaker drive command that specifies the shaking duration in seconds
        /// </summary>
        public static readonly Regex ShakerDriveTime = new Regex(@"sd([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a shaker drive command that specifies the direction of rotation
        /// </summary>
        public static readonly Regex ShakerDriveDirectionOfRotation = new Regex(@"st([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a shaker drive command that specifies the maximum shaking speed in rpm
        /// </summary>
        public static readonly Regex ShakerDriveMaxSpeed = new Regex(@"sv([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a shaker drive command that specifies the acceleration ramp in rpm/sec
        /// </summary>
        public static readonly Regex ShakerDriveAccelerationRamp = new Regex(@"sr([0-9]+)");

        /// <summary>
        /// Regex pattern to check the (2-dimensional) parameter of a response to a command requesting the shaker drive status
        /// </summary>
        public static readonly Regex ShakerDriveStatus = new Regex(@"vd([0-9]+) ([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a response to a command requesting the current shaker drive speed
        /// </summary>
        public static readonly Regex ShakerDriveCurrentSpeed = new Regex(@"vr([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a plate lock drive command
        /// </summary>
        public static readonly Regex PlateLockDrivePredefinedPosition = new Regex(@"lp([0-9]+)");

        /// <summary>
        /// Defines the (optional) speed attached to a command requesting the plate lock drive to move to a predefined position
        /// </summary>
        public static readonly Regex PlateLockDriveSpeed = new Regex(@"lv([0-9]+)");

        /// <summary>
        /// Regex pattern to check the (optional) parameter of the plate lock drive command that specifies the acceleration (0=no ramp, 1=fast)
        /// </summary>
        public static readonly Regex PlateLockDriveAcceleration = new Regex(@"lw([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a plate lock drive response
        /// </summary>
        public static readonly Regex PlateLockDriveStatus = new Regex(@"va([0-9]+) ([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a device command that sets the (new) target temperature
        /// </summary>
        public static readonly Regex TemperatureControllerTargetTemperature = new Regex(@"ta([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a device command that sets the (optional) time until the temperature supervision starts
        /// </summary>
        public static readonly Regex TemperatureControllerTimeout = new Regex(@"tb([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a device command that sets the (optional) tolerance for temperature supervision
        /// </summary>
        public static readonly Regex TemperatureControllerSupervisionTolerance = new Regex(@"tc([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a device command that sets the (optional) security tolerance for temperature supervision
        /// </summary>
        public static readonly Regex TemperatureControllerSecurityTolerance = new Regex(@"td([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a response to a command requesting the temperature controller status
        /// </summary>
        public static readonly Regex TemperatureControllerStatus = new Regex(@"vc([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a response to a command requesting the temperature controller's current sensor values
        /// </summary>
        public static readonly Regex TemperatureControllerCurrentSensorValue = new Regex(@"vt([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a response to a command requesting the technical status
        /// </summary>
        public static readonly Regex TechnicalStatus = new Regex(@"at""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" ""(.*)""");

        /// <summary>
        /// Regex pattern to check the parameter of a response to a command requesting the (optional) error code in case of a negative command response
        /// </summary>
        public static readonly Regex ErrorCode = new Regex(@"er([0-9]+)");

        /// <summary>
        /// Regex pattern to check the string parameter of a response to the firmware version request
        /// </summary>
        public static readonly Regex FirmwareVersion = new Regex(@"rf""(.*)""");

        /// <summary>
        /// Regex pattern to check the parameter of a response to the initialize status request
        /// </summary>
        public static readonly Regex InitializeStatus = new Regex(@"vi([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a command that selects the buffer containing the temperature recording data
        /// </summary>
        public static readonly Regex RecorderBufferSelection = new Regex(@"az([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check whether a response answers the temperature recorder parameter request
        /// </summary>
        public static readonly Regex RecorderTotalNumberOfData = new Regex(@"ry""(.*)"" ""(.*)"" ""(.*)"" ""(.*)"" (.*) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check the parameter of a command that configures which data the recorder shall log
        /// </summary>
        public static readonly Regex RecorderDataFieldSettings = new Regex(@"ay([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check whether a response answers any temperature recorder data request
        /// </summary>
        public static readonly Regex RecorderData = new Regex(@"rz""(.*)""");

        /// <summary>
        /// Regex pattern to check whether a response answers the temperature recorder parameter request
        /// </summary>
        public static readonly Regex SmartAdapterData = new Regex(@"bp([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+) ([0-9]+)");

        /// <summary>
        /// Regex pattern to check whether a response answers the temperature recorder parameter request
        /// </summary>
        public static readonly Regex SmartAdapterCurve = new Regex(@"ba((\d+\s?){121})");

        /// <summary>
        /// Regex pattern to decode the serial number of the temperature sensor inside the temperature recorder
        /// </summary>
        public static readonly Regex TemperatureSensorSerialNumbers = new Regex(@"vn(\d+\s?) (\d+\s?)");

        /// <summary>
        /// Regex pattern to check whether a response answers the temperature recorder parameter request
        /// </summary>
        public static readonly Regex HeaterShakerConfigurationData = new Regex(@"bu(\d \d \d)bo(\d+)bi(\d+)bv(\d)");

        /// <summary>
        /// Regex pattern to parse the response to the initialize shaker drive request
        /// </summary>
        public static readonly Regex ShakerDriveInitializationMetaData = new Regex(@"si(\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+) (\d+)");

        /// <summary>
        /// Regex pattern to metch the verification data storage variable
        /// </summary>
        public static readonly Regex VerificationDataStorage = new Regex(@"ub""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})""");

        /// <summary>
        /// Regex pattern to match the verification data parameter
        /// </summary>
        public static readonly Regex VerificationData = new Regex(@"ab""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})"" ""([a-zA-Z0-9]{10}\s\d{4}\s\d{3})""");

        /// <summary>
        /// Regex pattern to match the verification status storage variable
        /// </summary>
        public static readonly Regex VerificationStatusStorage = new Regex(@"uc([01])");

        /// <summary>
        /// Regex pattern to match the verification status parameter
        /// </summary>
        public static readonly Regex VerificationStatus = new Regex(@"ac([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01]) ([01])");

        /// <summary>
        /// Regex pattern to match the verification index storage variable
        /// </summary>
        public static readonly Regex VerificationIndexStorage = new Regex(@"ud(\d+)");

        /// <summary>
        /// Regex pattern to decode the heating power
        /// </summary>
        public static readonly Regex HeaterPower = new Regex(@"tp(\d+)");

        /// <summary>
        /// Regex pattern to decode the hardware temperature limit
        /// </summary>
        public static readonly Regex HardwareTemperatureLimit = new Regex(@"te(\d+)");
    }
}
