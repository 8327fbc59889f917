using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs2G;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Hhs2G's ParameterPattern keeps the protocol in a static property: these tests stay in one class, which xunit does not run in parallel with itself.
    /// </summary>
    public class Hhs2GDeviceTests
    {
        [Fact]
        public void StarDeviceReadsTheMeanOfBothSensors()
        {
            var communication = new TableCommunication().Answer("T1RT", "RTrt220 221");

            Assert.Equal(ErrorCode.NoError, new Device(1, 1).GetTemperature(communication, out double temperature));
            Assert.Equal(22.05, temperature, 3);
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
        }

        [Fact]
        public void UsbDeviceSwitchesToXrpWhenThePlateLockRequestIsAnsweredWithEr32()
        {
            var communication = new TableCommunication()
                .Answer("T0RF", "RFrf3.6.3.2 (HHS 2G)", "RFrf\"3.6.3.2\"")
                .Answer("T0RA", "RAer32");
            var device = new Device(1, 1, "00", 0x8002);

            Assert.Equal(ErrorCode.NoError, device.ValidateDeviceGeneration(communication));
            Assert.Equal("T0RAralp", communication.Sent[1]);
            Assert.Equal(ErrorCode.NoError, device.GetFirmwareVersion(communication, out string firmwareVersion));
            Assert.Equal("3.6.3.2", firmwareVersion);
        }
    }
}
