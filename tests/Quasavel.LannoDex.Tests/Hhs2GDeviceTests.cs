/*
 * Tests the HHS 2G Device class against TableCommunication. The tests cover reading the
 * temperature, mapping firmware error codes, passing errors through monitor status, and using Star
 * or Xrp command forms, including the switch to Xrp that the generation check makes over USB.
 */
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs2G;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// The HHS 2G device library, Star and Xrp, protocol detection over USB.
    /// </summary>
    public class Hhs2GDeviceTests
    {
        [Fact]
        public void StarDeviceReadsTheMeanOfBothSensors()
        {
            var communication = new TableCommunication().Answer("T1RT", "RTrt220 221");

            // The two sensor readings, 220 and 221, are in 1/10 °C; their mean of 220.5 gives
            // 22.05 °C.
            Assert.Equal(ErrorCode.NoError, new Device(1, 1).GetTemperature(communication, out double temperature));
            Assert.Equal(22.05, temperature, 3);
            // Exactly one command is sent, with no parameters.
            Assert.Equal(new[] { "T1RT" }, communication.Sent);
        }

        [Theory]
        [InlineData("RTer51", ErrorCode.ShakerNotInitError)]
        [InlineData("RTer32", ErrorCode.RangeError)]
        [InlineData("RTer64", ErrorCode.TemperatureSensorError)]
        [InlineData("RTer99", ErrorCode.UnknownFirmwareError)]
        public void FirmwareErrorIsMappedToErrorCode(string response, ErrorCode expected)
        {
            var communication = new TableCommunication().Answer("T1RT", response);

            Assert.Equal(expected, new Device(1, 1).GetTemperature(communication, out _));
            // SendFirmwareCommand returns the same error code as GetTemperature and hands back the
            // raw reply, command code and error included.
            Assert.Equal(expected, new Device(1, 1).SendFirmwareCommand(communication, "RT", "", out string answer));
            Assert.Equal(response, answer);
        }

        [Theory]
        [InlineData("RTer32", "RRrr0")]
        [InlineData("RTrt220 221", "RRer32")]
        public void MonitorStatusPassesOnTheFirmwareErrorOfTheTemperatureOrSpeedRead(string temperature, string speed)
        {
            // QD is answered without error, so the error comes from RT in the first case and from
            // RR in the second, each er32 giving RangeError.
            var communication = new TableCommunication().Answer("T1QD", "QDqd0").Answer("T1RT", temperature).Answer("T1RR", speed);

            Assert.Equal(ErrorCode.RangeError, new Device(1, 1).GetMonitorStatus(communication, 10, out _));
        }

        [Fact]
        public void StarAndXrpDevicesEachKeepTheirOwnProtocol()
        {
            // Each device is answered under its own command form, T1RF or B1T1RF. The Xrp reply
            // repeats the command and quotes the version, which comes back without the quotes.
            var communication = new TableCommunication().Answer("T1RF", "RFrf3.6.3.2 (HHS 2G)").Answer("B1T1RF", "B1T1RFrf\"3.6.3.2\"");
            var starDevice = new Device(1, 1);
            var xrpDevice = new Device(1, 1, 2);

            Assert.Equal(ErrorCode.NoError, starDevice.GetFirmwareVersion(communication, out string starFirmwareVersion));
            Assert.Equal(ErrorCode.NoError, xrpDevice.GetFirmwareVersion(communication, out string xrpFirmwareVersion));
            Assert.Equal(("3.6.3.2 (HHS 2G)", "3.6.3.2"), (starFirmwareVersion, xrpFirmwareVersion));
        }

        [Fact]
        public void UsbDeviceSwitchesToXrpWhenThePlateLockRequestIsAnsweredWithEr32()
        {
            var communication = new TableCommunication()
                .Answer("T0RF", "RFrf3.6.3.2 (HHS 2G)", "RFrf\"3.6.3.2\"")
                .Answer("T0RA", "RAer32");
            var device = new Device(1, 1, "00", 0x8002);

            Assert.Equal(ErrorCode.NoError, device.ValidateDeviceGeneration(communication));
            // The second command sent is RA with ralp. Its er32 answer makes the device switch to
            // Xrp, which is why the quoted version read afterwards loses its quotes.
            Assert.Equal("T0RAralp", communication.Sent[1]);
            Assert.Equal(ErrorCode.NoError, device.GetFirmwareVersion(communication, out string firmwareVersion));
            Assert.Equal("3.6.3.2", firmwareVersion);
        }
    }
}
