// Stand-in for the HHS 3G firmware (a device, not rebuilt here): it answers the Star firmware commands that
// Hhs3G.Device sends, computed from those commands and the state they change. Its answer is the reply after the
// two-letter command code, as VENUS hands it to StarCommunicationByEvent.SetResponse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quasavel.LannoDex.Stubs
{
    /// <summary>
    /// Plain stand-in for the firmware of one Heater Shaker 3G device (Star protocol).
    /// </summary>
    public class Hhs3GDeviceStandIn
    {
        #region Constants

        private const string DefaultVerificationEntry = "yyMMddHHmm 0000 000";
        private const int NumberOfVerificationEntries = 24;
        private const int AmbientTemperature = 250; //// 1/10 °C
        private const int OrbitInHundredthMm = 200;
        private const double TemperatureRisePerWattSecond = 0.05; //// 1/10 °C per watt and second of a power run
        private const int NumberOfReferenceCurveValues = 121;

        #endregion Constants

        #region Fields

        private readonly string _serialNumber;
        private readonly string[] _verificationEntries = Enumerable.Repeat(DefaultVerificationEntry, NumberOfVerificationEntries).ToArray();
        private readonly int[] _verificationStatus = new int[NumberOfVerificationEntries];

        private bool _plateLockInitialized, _shakerInitialized, _plateLockOpen = true;
        private int _shakerSpeed; //// ips, 0 when stopped
        private bool _controllerOn;
        private int _targetTemperature; //// 1/10 °C
        private int _hardwareTemperatureLimit = 1050; //// 1/10 °C

        private int? _runPower; //// W of the last power run, null for a controlled run
        private int _runStartTemperature;
        private DateTime? _runStart, _runEnd;
        private int _lastPower;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="Hhs3GDeviceStandIn"/> class.
        /// </summary>
        /// <param name="serialNumber">The serial number the device reports.</param>
        public Hhs3GDeviceStandIn(string serialNumber)
        {
            _serialNumber = serialNumber;
        }

        /// <summary>
        /// Answers a firmware command.
        /// </summary>
        /// <param name="command">The command with node prefix, e.g. T1VT.</param>
        /// <param name="parameterString">The parameter string.</param>
        /// <returns>The reply after the two-letter command code.</returns>
        public string Answer(string command, string parameterString)
        {
            switch (command.Substring(2, 2))
            {
                case "RF":
                    return "rf1.0.0 (HHS 3G)";
                case "RT":
                    return $"at199027/01/{_serialNumber} 0";
                case "QS":
                    return "bp10120567 00561651 100 0000 0000 0000 0000 000 000 000 0000 0000 0000";
                case "VN":
                    return "vn0000001234 0000005678";
                case "QU":
                    return $"bu0 0 0bo{OrbitInHundredthMm:000}bi00bv0";
                case "QK":
                    return $"te{_hardwareTemperatureLimit:0000}";
                case "BK":
                    _hardwareTemperatureLimit = Parameter(parameterString, "te");
                    return "";
                case "VI":
                    return _plateLockInitialized && _shakerInitialized ? "vi1" : "vi0";
                case "LI":
                    _plateLockInitialized = true;
                    return "";
                case "SI":
                    _shakerInitialized = true;
                    return $"si00 000 0000 {OrbitInHundredthMm:000} {OrbitInHundredthMm:000} 000 000 00 000 0000 {OrbitInHundredthMm:000} {OrbitInHundredthMm:000} 000 000";
                case "LP":
                    _plateLockOpen = Parameter(parameterString, "lp") == 0;
                    return "";
                case "VA":
                    return $"va0 {(_plateLockOpen ? 1 : 0)} 000";
                case "SB":
                    _shakerSpeed = Parameter(parameterString, "sv");
                    return "";
                case "SC":
                    _shakerSpeed = 0;
                    return "";
                case "VR":
                    return $"vr{_shakerSpeed:0000}";
                case "VD":
                    return $"vd0 {(_shakerSpeed > 0 ? 1 : 0)} 000";
                case "TA":
                    _targetTemperature = Parameter(parameterString, "ta");
                    _controllerOn = true;
                    StartRun(null);
                    return "";
                case "TP":
                    _lastPower = Parameter(parameterString, "tp");
                    _controllerOn = false;
                    StartRun(_lastPower);
                    return "";
                case "TO":
                    if (_runStart != null && _runEnd == null)
                    {
                        _runEnd = DateTime.Now;
                    }

                    _controllerOn = false;
                    return "";
                case "VC":
                    return $"vc0 {(_controllerOn ? 1 : 0)} {_targetTemperature:0000} {(_controllerOn ? 3 : 0)} 000";
                case "VT":
                    int temperature = CurrentTemperature();
                    return $"vt{temperature:0000} {temperature:0000}";
                case "RY":
                    return $"ry0 0 0 0 0 0 0 {RecordedValues(Parameter(parameterString, "az")).Count} 0";
                case "RZ":
                    return "rz" + RecordedChunk(parameterString);
                case "QA":
                    return "ba" + string.Join(" ", Enumerable.Range(0, NumberOfReferenceCurveValues)
                        .Select(second => PowerRunTemperature(AmbientTemperature, _lastPower, second).ToString("0000")));
                case "RC":
                    return "ab" + string.Join(" ", _verificationEntries) + "ac" + string.Join(" ", _verificationStatus);
                case "UC":
                    int index = Parameter(parameterString, "ud");
                    _verificationEntries[index] = Regex.Match(parameterString, @"ub(\S+ \d+ \d+)").Groups[1].Value;
                    _verificationStatus[index] = Parameter(parameterString, "uc");
                    return "";
                case "SW":
                case "ST":
                case "TW":
                case "TR":
                case "TS":
                    return "";
                default:
                    return "er30";
            }
        }

        #region Privates

        private static int Parameter(string parameterString, string name)
        {
            return int.Parse(Regex.Match(parameterString, name + @"(\d+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The temperature of a power run: it rises with power and time from the start temperature.
        /// </summary>
        private static int PowerRunTemperature(int startTemperature, int power, double seconds)
        {
            return startTemperature + (int)Math.Round(TemperatureRisePerWattSecond * power * seconds);
        }

        private void StartRun(int? power)
        {
            _runStartTemperature = CurrentTemperature();
            _runPower = power;
            _runStart = DateTime.Now;
            _runEnd = null;
        }

        private int CurrentTemperature()
        {
            if (_controllerOn)
            {
                return _targetTemperature;
            }

            if (_runPower != null && _runEnd == null)
            {
                return PowerRunTemperature(_runStartTemperature, _runPower.Value, (DateTime.Now - _runStart.Value).TotalSeconds);
            }

            return AmbientTemperature;
        }

        /// <summary>
        /// The values recorded in a frame: sensor 1 (21) and sensor 2 (22) hold one value per second of the last run.
        /// </summary>
        private List<int> RecordedValues(int frame)
        {
            if ((frame != 21 && frame != 22) || _runStart == null)
            {
                return new List<int>();
            }

            int seconds = (int)((_runEnd ?? DateTime.Now) - _runStart.Value).TotalSeconds;
            return Enumerable.Range(0, seconds)
                .Select(second => _runPower == null ? _targetTemperature : PowerRunTemperature(_runStartTemperature, _runPower.Value, second))
                .ToList();
        }

        private string RecordedChunk(string parameterString)
        {
            Match selection = Regex.Match(parameterString, @"ay(\d+) (\d+)");
            int start = int.Parse(selection.Groups[1].Value, CultureInfo.InvariantCulture);
            int count = int.Parse(selection.Groups[2].Value, CultureInfo.InvariantCulture);

            var bytes = new List<byte>();
            if (start == 0)
            {
                bytes.Add(1); //// offset of the data
            }

            foreach (int value in RecordedValues(Parameter(parameterString, "az")).Skip(start).Take(count))
            {
                bytes.Add((byte)(value & 0xFF)); //// little-endian 16-bit value
                bytes.Add((byte)(value >> 8));
            }

            return Convert.ToBase64String(bytes.ToArray());
        }

        #endregion Privates
    }
}
