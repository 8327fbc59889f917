/*
 * Tests the HHS 3G Device class against TableCommunication replies. The tests cover temperature
 * and shaker commands, firmware error mapping including er99 resolved through the drive statuses,
 * the generation check, monitor status, writing and reading the verification table, recorded
 * temperatures sent in base64 chunks, and the Xrp form used behind a periphery box. Each test sets
 * only the replies it needs, and several check the exact commands in Sent.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    public class Hhs3GDeviceTests
    {
        /// <summary>
        /// Matches the default entry of Hhs3GDeviceStandIn; a row holding this text reads back as
        /// DateTime.MinValue.
        /// </summary>
        private const string DefaultEntry = "yyMMddHHmm 0000 000";

        [Fact]
        public void StarDeviceReadsTheTemperatureAndStartsTheShakerInIps()
        {
            var communication = new TableCommunication().Answer("T1VT", "VTvt0370 0372").Answer("T1LP", "LP").Answer("T1SB", "SB");
            var device = new Device(1, 1);

            Assert.Equal(ErrorCode.NoError, device.GetTemperature(communication, out double temperature));
            // The sensors read 370 and 372 in 1/10 °C; their mean of 371 gives 37.1 °C.
            Assert.Equal(37.1, temperature, 3);
            Assert.Equal(ErrorCode.NoError, device.StartShaker(communication, 1000));
            // StartShaker sends LP with lp1 before SB. The requested 1000 appears as sr01000,
            // beside st0 and sv0800.
            Assert.Equal(new[] { "T1VT", "T1LPlp1", "T1SBst0sv0800sr01000" }, communication.Sent);
        }

        [Theory]
        [InlineData("VTer30", ErrorCode.CommandError)]
        [InlineData("VTer21", ErrorCode.RangeError)]
        [InlineData("VTer98", ErrorCode.CommandTimeoutError)]
        [InlineData("VTer82/123", ErrorCode.TemperatureSecurityError)]
        [InlineData("VTer77", ErrorCode.UnknownFirmwareError)]
        public void FirmwareErrorIsMappedToErrorCode(string response, ErrorCode expected)
        {
            var communication = new TableCommunication().Answer("T1VT", response);

            Assert.Equal(expected, new Device(1, 1).GetTemperature(communication, out _));
            Assert.Equal(expected, new Device(1, 1).SendFirmwareCommand(communication, "VT", "", out string answer));
            Assert.Equal(response, answer);
        }

        [Theory]
        [InlineData("VDvd0 0 112", "VCvc0 0 0000 0 000", ErrorCode.ShakerStepLossError)]
        [InlineData("VDvd0 0 000", "VCvc0 0 0000 0 122", ErrorCode.TemperatureSuperRangeError)]
        [InlineData("VDvd0 0 000", "VCvc0 0 0000 0 000", ErrorCode.UnknownFirmwareError)]
        public void Er99IsResolvedThroughTheThreeDigitCodeOfTheDrives(string shakerStatus, string heaterStatus, ErrorCode expected)
        {
            var communication = new TableCommunication().Answer("T1VT", "VTer99").Answer("T1VD", shakerStatus)
                .Answer("T1VC", heaterStatus).Answer("T1VA", "VAva0 0 000");

            Assert.Equal(expected, new Device(1, 1).GetTemperature(communication, out _));
        }

        [Theory]
        [InlineData("RFrf1.2.3 (HHS 3G)", ErrorCode.NoError)]
        [InlineData("RFrf3.6.3.2 (HHS 2G)", ErrorCode.UnknownDeviceGeneration)]
        [InlineData("RFer30", ErrorCode.CommandError)]
        public void ValidateDeviceGenerationAcceptsOnlyHhs3GFirmwareAndPassesFirmwareErrorsOn(string response, ErrorCode expected)
        {
            var communication = new TableCommunication().Answer("T1RF", response);

            // A well-formed reply naming HHS 2G gives UnknownDeviceGeneration, while a firmware
            // error is returned as its own code.
            Assert.Equal(expected, new Device(1, 1).ValidateDeviceGeneration(communication));
        }

        [Theory]
        [InlineData("VTer30", "VRvr0000")]
        [InlineData("VTvt0250 0250", "VRer30")]
        public void MonitorStatusPassesOnTheFirmwareErrorOfTheTemperatureOrSpeedRead(string temperature, string speed)
        {
            // VC reports the controller off, so the error comes from VT in the first case and from
            // VR in the second, each er30 giving CommandError.
            var communication = new TableCommunication().Answer("T1VC", "VCvc0 0 0000 0 000").Answer("T1VT", temperature).Answer("T1VR", speed);

            Assert.Equal(ErrorCode.CommandError, new Device(1, 1).GetMonitorStatus(communication, 10, out _));
        }

        [Fact]
        public void UnreadableShakerSpeedIsAParameterError()
        {
            var communication = new TableCommunication().Answer("T1VR", "VR");

            // A VR reply with no value is a parse failure rather than a firmware error, so it is
            // reported as ParameterError.
            Assert.Equal(ErrorCode.ParameterError, new Device(1, 1).GetShakerSpeed(communication, out _));
        }

        [Fact]
        public void VerificationDataWrittenIsReadBackNewestFirst()
        {
            string[] entries = Enumerable.Repeat(DefaultEntry, 24).ToArray();
            // A row holds the date as yyMMddHHmm, the temperature in 1/10 °C and the orbit in
            // 1/100 mm, so 0555 is 55.5 °C and 300 is 3.0.
            entries[0] = "2601151230 0555 300";
            var communication = new TableCommunication()
                .Answer("T1RC", "RCab" + string.Join(" ", entries) + "ac" + string.Join(" ", Enumerable.Repeat("0", 24)))
                .Answer("T1UC", "UC");
            var device = new Device(1, 1);

            // Writing a new entry rewrites all 24 rows. The new entry goes to ud00 with status 1,
            // and each old row moves down one, so the former row 0 goes to ud01 and the last old
            // row drops out.
            Assert.Equal(ErrorCode.NoError, device.SetVerificationData(communication, new DateTime(2026, 12, 10, 18, 30, 0), 1, 70, 2));

            string[] stored = communication.Sent.Where(sent => sent.StartsWith("T1UC")).ToArray();
            Assert.Equal(24, stored.Length);
            // The temperature 70 and the orbit 2 are written as 0700 and 200.
            Assert.Equal("T1UCub2612101830 0700 200uc1ud00", stored[0]);
            Assert.Equal("T1UCub2601151230 0555 300uc0ud01", stored[1]);
            // The written rows are joined into an RC reply, so the read below sees exactly what
            // was stored.
            string storedEntries = string.Join(" ", stored.Select(s => Regex.Match(s, "ub(.*)uc").Groups[1].Value));
            // The status is a single digit per row, so uc(.) takes it without the ud that follows.
            string storedStatus = string.Join(" ", stored.Select(s => Regex.Match(s, "uc(.)").Groups[1].Value));
            communication.Answer("T1RC", "RCab" + storedEntries + "ac" + storedStatus);

            Assert.Equal(ErrorCode.NoError, device.GetVerificationData(communication, out DateTime[] dates, out int[] status, out double[] temperatures, out double[] orbits));
            Assert.Equal(new DateTime(2026, 12, 10, 18, 30, 0), dates[0]);
            Assert.Equal(new DateTime(2026, 1, 15, 12, 30, 0), dates[1]);
            // Row 23 still holds the default entry, which reads as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, dates[23]);
            Assert.Equal(new[] { 1, 0 }, status.Take(2));
            Assert.Equal(new[] { 70, 55.5 }, temperatures.Take(2));
            Assert.Equal(new[] { 2.0, 3.0 }, orbits.Take(2));
        }

        [Fact]
        public void RecordedTemperaturesAreDecodedFromBase64Chunks()
        {
            // The 101 values, 300 to 400, are 16-bit integers in machine byte order, 202 bytes in
            // all.
            byte[] values = Enumerable.Range(0, 101).SelectMany(i => BitConverter.GetBytes((short)(300 + i))).ToArray();
            var communication = new TableCommunication()
                .Answer("T1RY", "RYry0 0 0 0 0 0 0 101 0")
                .Answer("T1RZ", "RZrz" + Convert.ToBase64String(new byte[] { 1 }.Concat(values.Take(200)).ToArray()),
                    "RZrz" + Convert.ToBase64String(values.Skip(200).ToArray()));

            Assert.Equal(ErrorCode.NoError, new Device(1, 1).RequestRecordedTemperatureData(communication, out double[] temperatures));
            // Each value is in 1/10 °C, so 300 becomes 30.0.
            Assert.Equal(Enumerable.Range(0, 101).Select(i => (300 + i) / 10d), temperatures);
            // RY returns the count 101 in its eighth field. RZ then asks, through ay, for start 0
            // with count 100 and then start 100 with count 1.
            Assert.Equal(new[] { "T1RYaz0030 0000", "T1RZaz0030 0000ay0000000000 0000000100", "T1RZaz0030 0000ay0000000100 0000000001" }, communication.Sent);
        }

        [Fact]
        public void PeripheryBoxDeviceSpeaksXrpWithQuotedResponses()
        {
            var communication = new TableCommunication()
                .Answer("B1T1AMRF", "B1T1AMRFrf\"2.1.0 (HHS 3G)\"")
                .Answer("B1T1HMVT", "B1T1HMVTvt370 372");
            // In Xrp the commands are B1T1AMRF and B1T1HMVT, and the replies repeat them. The
            // temperature fields carry no zero padding, yet 370 and 372 still give 37.1 °C.
            var device = new Device(1, 1, 1, ProtocolType.Xrp);

            Assert.Equal(ErrorCode.NoError, device.GetFirmwareVersion(communication, out string firmwareVersion));
            Assert.Equal(ErrorCode.NoError, device.GetTemperature(communication, out double temperature));
            Assert.Equal("2.1.0 (HHS 3G)", firmwareVersion);
            Assert.Equal(37.1, temperature, 3);
            Assert.Equal(CommunicationType.Vov, device.CommunicationType);
        }
    }
}
