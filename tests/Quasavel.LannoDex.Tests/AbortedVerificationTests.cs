using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Job 4: abort of a running verification.
    /// </summary>
    public class AbortedVerificationTests
    {
        [Fact]
        public void AbortedRunIsCleanedUpAndReportsAbortedByUser()
        {
            var verification = Venus.Initialize(1);
            verification.AddHhsDevice("T1", "", new TableCommunication(), out int deviceNumber);
            verification.SetHhsVerificationTemperature(deviceNumber, 70);
            verification.StartVerification(new[] { deviceNumber });

            verification.AbortVerification();
            string[] stepStatus = Venus.WaitUntilEnded(verification, out int aborted, out int finished);
            verification.GetVerificationResult(out int result, out int returnCode, out string description);
            verification.GetHhsVerificationResult(deviceNumber, out _, out int[] stepResults);

            Assert.Equal((1, 0), (aborted, finished));
            Assert.Equal("ABORTED", stepStatus[0]);
            Assert.Equal((0, 1, "The field verification was aborted by the user."), (result, returnCode, description));
            Assert.All(stepResults, stepResult => Assert.Equal(0, stepResult));
        }
    }
}
