/*
 * Runs a full field verification of one device through the COM class against Hhs3GDeviceStandIn,
 * whose state changes with each command. It checks that all six steps pass and that the result the
 * run wrote into the device reads back.
 */
using System;
using Quasavel.LannoDex.Stubs;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// A field verification against a device (the stand-in) through the COM class and StarCommunicationByEvent.
    /// </summary>
    public class DeviceVerificationTests
    {
        [Fact]
        public void DeviceRunPassesEveryStepAndWritesTheResultIntoTheDevice()
        {
            var verification = Venus.Initialize(0);
            verification.AddHhsDevice("T1", "", Venus.Communication(new Hhs3GDeviceStandIn("HHS3G0001")), out int deviceNumber);
            verification.SetHhsVerificationTemperature(deviceNumber, 70);

            verification.StartVerification(new[] { deviceNumber });
            Venus.WaitUntilEnded(verification, out int aborted, out int finished);
            verification.GetHhsVerificationResult(deviceNumber, out string[] stepNames, out int[] stepResults);
            // This query reads the table the run stored through the UC command, so today's date
            // with result 1 shows that the write reached the device.
            verification.GetHhsVerificationResultFromDevice(deviceNumber, out string lastVerificationDate, out int verificationResult);
            verification.Dispose();

            Assert.Equal((0, 1), (aborted, finished));
            Assert.Equal(6, stepNames.Length);
            Assert.All(stepResults, stepResult => Assert.Equal(1, stepResult));
            Assert.Equal((DateTime.Now.ToString("yyyy-MM-dd"), 1), (lastVerificationDate, verificationResult));
        }
    }
}
