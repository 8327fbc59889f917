/*
 * Tests that aborting a field verification ends the run as aborted, and that later runs start
 * clean. Runs go through either the COM-style object returned by Venus.Initialize, whose end is
 * polled with Venus.WaitUntilEnded, or FieldVerification directly. For FieldVerification,
 * VerificationAborted events are collected in a BlockingCollection so the test thread can wait on
 * them with a timeout. Devices are answered by TableCommunication, except in the shaker-speed
 * test, where Hhs3GDeviceStandIn sits behind a StarCommunicationByEvent whose handler makes two
 * commands fail.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Extensions.Logging.Abstractions;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Quasavel.LannoDex.Stubs;
using Quasavel.LannoDex.VenusCommunication;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Abort of a running verification.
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
            // WaitUntilEnded returns the step status strings and the aborted and finished flags of
            // the run that just ended.
            string[] stepStatus = Venus.WaitUntilEnded(verification, out int aborted, out int finished);
            verification.GetVerificationResult(out int result, out int returnCode, out string description);
            verification.GetHhsVerificationResult(deviceNumber, out _, out int[] stepResults);

            Assert.Equal((1, 0), (aborted, finished));
            Assert.Equal("ABORTED", stepStatus[0]);
            Assert.Equal((0, 1, "The field verification was aborted by the user."), (result, returnCode, description));
            Assert.All(stepResults, stepResult => Assert.Equal(0, stepResult));

            //// the next run, after a new Initialize, is neither aborted nor finished when it starts
            verification.Initialize("Test instrument", "INST0001", "VENUS 6.2", "Lab 1", "Operator", "Test", 22.5, 1);
            verification.AddHhsDevice("T1", "", new TableCommunication(), out deviceNumber);
            verification.SetHhsVerificationTemperature(deviceNumber, 70);
            verification.StartVerification(new[] { deviceNumber });
            // The status is read before the second abort. Aborted and finished of 0 therefore show
            // that the new Initialize cleared the flags left by the first run.
            verification.GetVerificationStatus(out _, out _, out _, out aborted, out finished);
            verification.AbortVerification();

            Assert.Equal((0, 0), (aborted, finished));
            // The second run still ends as aborted, so the reset did not stop a later abort from
            // taking effect.
            Venus.WaitUntilEnded(verification, out aborted, out _);
            Assert.Equal(1, aborted);
        }

        [Fact]
        public void AfterAnAbortTheInitializedVerificationRunsAgain()
        {
            var verification = new FieldVerification.Verification.FieldVerification(NullLogger.Instance);
            var abortedRuns = new BlockingCollection<VerificationReturnCode>();
            // The event can be raised off the test thread. The BlockingCollection lets TryTake
            // wait for it with a timeout instead of polling.
            verification.VerificationAborted += (sender, e) => abortedRuns.Add(e.VerificationReturnCode);
            StartSimulatedRun(verification);
            verification.AbortVerification();
            // The first abort must be seen before the second start, so the second run cannot pick
            // up the first run's event.
            Assert.True(abortedRuns.TryTake(out _, TimeSpan.FromMinutes(1)));

            StartSimulatedRun(verification);

            // Eight seconds with no abort event show that nothing left over from the first abort
            // ends the second run; only the abort that follows produces AbortedByUser.
            Assert.False(abortedRuns.TryTake(out _, TimeSpan.FromSeconds(8)));
            verification.AbortVerification();
            Assert.True(abortedRuns.TryTake(out VerificationReturnCode returnCode, TimeSpan.FromMinutes(1)));
            Assert.Equal(VerificationReturnCode.AbortedByUser, returnCode);
        }

        [Fact]
        public void ARunWhoseCleanUpFailsStillEndsAsAborted()
        {
            //// without a logger the steps fail, and so does the clean up after them
            var verification = new FieldVerification.Verification.FieldVerification(null);
            var abortedRuns = new BlockingCollection<VerificationReturnCode>();
            verification.VerificationAborted += (sender, e) => abortedRuns.Add(e.VerificationReturnCode);

            // No AbortVerification call is made here. The run ends on its own, and the failing
            // clean-up still raises VerificationAborted, with UnexpectedError rather than a user
            // abort.
            StartSimulatedRun(verification);

            Assert.True(abortedRuns.TryTake(out VerificationReturnCode returnCode, TimeSpan.FromMinutes(1)));
            Assert.Equal(VerificationReturnCode.UnexpectedError, returnCode);
        }

        [Fact]
        public void ARunWhoseShakerSpeedCannotBeReadAbortsAndItsStatusKeepsThatError()
        {
            //// neither the shaker speed can be read nor, after that, the shaker stopped
            var device = new Hhs3GDeviceStandIn("HHS3G0001");
            var communication = new StarCommunicationByEvent();
            // The command carries the node prefix, so EndsWith picks out VR and SC whatever the
            // node is. Both get er30, while every other command is answered by Hhs3GDeviceStandIn.
            communication.OnFirmwareCommandSend += (command, parameterString) => communication.SetResponse(
                command.EndsWith("VR") || command.EndsWith("SC") ? "er30" : device.Answer(command, parameterString));
            var verification = new FieldVerification.Verification.FieldVerification(NullLogger.Instance);
            var abortedRuns = new BlockingCollection<VerificationReturnCode>();
            verification.VerificationAborted += (sender, e) => abortedRuns.Add(e.VerificationReturnCode);
            verification.Initialize("Test instrument", "INST0001", "VENUS 6.2", "Lab 1", 22.5, "Operator", "Test", false);
            int deviceNumber = verification.AddHhsDevice(communication, 1, "");
            verification.SetVerificationTemperatureForDevice(deviceNumber, 70);

            verification.StartVerification(new[] { deviceNumber });

            Assert.True(abortedRuns.TryTake(out VerificationReturnCode returnCode, TimeSpan.FromMinutes(1)));
            Assert.Equal(VerificationReturnCode.UnexpectedError, returnCode);
            // The speed step keeps the exception from GetShakerSpeed even though the later SC also
            // fails, so the first failure is what the status reports.
            var speedStep = verification.Status.Hhs3GVerificationStatus[0].Steps.Single(step => step.Step == VerificationStep.ShakerSpeedTest);
            Assert.Equal("GetShakerSpeed", Assert.IsType<DeviceFunctionCallNotSuccessfulException>(speedStep.Exception).FunctionName);
        }

        private static void StartSimulatedRun(FieldVerification.Verification.FieldVerification verification)
        {
            // StartSimulatedRun passes true as the last Initialize argument, where the
            // shaker-speed test passes false. Device numbers are taken from AddHhsDevice, not
            // assumed.
            verification.Initialize("Test instrument", "INST0001", "VENUS 6.2", "Lab 1", 22.5, "Operator", "Test", true);
            int deviceNumber = verification.AddHhsDevice(new TableCommunication(), 1, "");
            verification.SetVerificationTemperatureForDevice(deviceNumber, 70);
            verification.StartVerification(new[] { deviceNumber });
        }
    }
}
