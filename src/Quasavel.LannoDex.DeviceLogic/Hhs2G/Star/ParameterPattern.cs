/*
 * Regular expressions for the Star protocol that find a two-letter parameter code followed by its
 * value in firmware text, with the value in capture group 1. They are unanchored, so a match can
 * start anywhere in a reply, and a fixed digit count takes only that many digits: sd([0-9]{5}) on
 * sd001234 yields 00123. The same Regex objects are the type taken by IFwCommand.AddParameter and
 * by the IFwResponse getters.
 */
namespace Quasavel.LannoDex.DeviceLogic.Hhs2G.Star
{
    using System.Text.RegularExpressions;

    internal static class ParameterPattern
    {
        //// Shaker drive

        public static readonly Regex ShakerDriveTime                   = new Regex("sd([0-9]{5})");
        public static readonly Regex ShakerDriveDirectionOfRotation    = new Regex("st([0-9]{1})");
        public static readonly Regex ShakerDriveMaxSpeed               = new Regex("sv([0-9]{4})");
        public static readonly Regex ShakerDriveAccelerationRamp       = new Regex("sr([0-9]{5})");
        public static readonly Regex ShakerDriveMovingState            = new Regex("rd([0-9]{1})");
        /// <summary>
        /// Unlike the fixed-width patterns, this one takes one or more digits, so rr1500 yields
        /// 1500.
        /// </summary>
        public static readonly Regex ShakerDriveRotationSpeed          = new Regex("rr([0-9]+)");

        //// Lock plate drive

        public static readonly Regex PlateLockDrivePredefinedPosition  = new Regex("lp([0-9]{1})");
        public static readonly Regex PlateLockDriveMaxSpeed            = new Regex("lv([0-9]{4})");
        public static readonly Regex PlateLockDriveMoveTorque          = new Regex("lw([0-9]{1})");

        //// Temperature controller

        public static readonly Regex TemperatureControllerTargetTemperature            = new Regex("ta([0-9]{4})");
        public static readonly Regex TemperatureControllerTimeout                      = new Regex("tb([0-9]{4})");
        public static readonly Regex TemperatureControllerSupervisionTolerance         = new Regex("tc([0-9]{4})");
        public static readonly Regex TemperatureControllerSecurityTolerance            = new Regex("td([0-9]{4})");
        /// <summary>
        /// At least one whitespace character must follow rt; on rt21.5 22.0, group 1 is 21.5 22.0.
        /// </summary>
        public static readonly Regex TemperatureSensorValues                           = new Regex("rt(.*\\s.*)");
        /// <summary>
        /// Three groups for one reply, picked by valueIndex 1 to 3: qc1 0370 0 gives 1, 0370 and 0.
        /// The middle field must be exactly four digits.
        /// </summary>
        public static readonly Regex TemperatureControlStatus                          = new Regex("qc([0-9]{1}) ([0-9]{4}) ([0-9]{1})");
        public static readonly Regex InitializeStatus                                  = new Regex("qw([0-9]{1})");

        //// General

        public static readonly Regex ErrorCode                                         = new Regex("er([0-9]{2})");
        /// <summary>
        /// Takes everything after rf to the end of the line, including any quotes.
        /// </summary>
        public static readonly Regex FirmwareVersion                                   = new Regex("rf(.*)");
        public static readonly Regex HeatingUpStatus                                   = new Regex("qd([0-9]{1})");
        public static readonly Regex TemperatureErrorNumber                            = new Regex("qe([0-9]{2})");
        public static readonly Regex TechnicalStatus                                   = new Regex("qt(.*)");
        public static readonly Regex StartIndexOfRequestedTemperatureData              = new Regex("li([0-9]{5})");
        public static readonly Regex NumberOfRequestedTemperatureDataValues            = new Regex("ln([0-9]{2})");

        public static readonly Regex RecordedTemperatureData                           = new Regex("rc(.*)");

        public static readonly Regex TemperatureRecordingParameter                     = new Regex("rb(.*)");

        public static readonly Regex RequestParameterValue                                    = new Regex("ra(.*)");
    }
}
