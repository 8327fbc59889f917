/*
 * Runs one field verification of one device in simulation mode through the COM class, then checks
 * its outcome, its report and the stored last-verification entry. A second class checks the
 * simulated device before any run. The run happens once, in the FinishedRun fixture, which xUnit
 * builds before the first test of the class and shares with all of its tests, so every test reads
 * the same finished run. The report tests write into the system temporary directory.
 */
using System;
using System.IO;
using Quasavel.LannoDex.FieldVerification.Com;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// A field verification in simulation mode through the COM class, and the report of that run.
    /// </summary>
    public class SimulatedVerificationTests : IClassFixture<SimulatedVerificationTests.FinishedRun>
    {
        /// <summary>
        /// The {} part is replaced by the instrument serial number, which is why the checked file
        /// name starts with Verification_INST0001_. The part between # signs carries the date. The
        /// refusal test shows that a format lacking either part is rejected.
        /// </summary>
        private const string ReportNameFormat = "Verification_{}_#yyyyMMdd_HHmmss_fff#";
        private readonly FinishedRun _run;

        public SimulatedVerificationTests(FinishedRun run)
        {
            _run = run;
        }

        [Fact]
        public void SimulationRunIsDoneWithEveryStepPassed()
        {
            // Finished is 1 and Aborted is 0 only when the fixture's polling saw the run end
            // rather than running out its ten minutes, which would leave both at 0.
            Assert.Equal(1, _run.Finished);
            Assert.Equal(0, _run.Aborted);
            Assert.StartsWith("DONE", _run.StepStatus[0]);

            _run.Verification.GetVerificationResult(out int result, out int returnCode, out string description);
            _run.Verification.GetHhsVerificationResult(_run.DeviceNumber, out string[] stepNames, out int[] stepResults);

            // Result 1 with return code 0 is the success outcome, and the description is compared
            // word for word.
            Assert.Equal((1, 0, "The field verification finished successfully."), (result, returnCode, description));
            Assert.Equal(new[] { "Preparation", "ShakerOrbitTest", "ShakerSpeedTest", "HeatingCurveTest", "CoolDown", "ControlledHeating" }, stepNames);
            // Each of the six steps must report 1, the same value the overall result uses for
            // success.
            Assert.All(stepResults, stepResult => Assert.Equal(1, stepResult));
        }

        [Fact]
        public void ReportOfTheFinishedRunIsAPdfWithTheSimulationWatermark()
        {
            // The report is written into the system temporary directory and its full path comes
            // back. The test deletes the file only after all the content assertions have passed.
            _run.Verification.GenerateReportFile(Path.GetTempPath(), ReportNameFormat, 0, out string reportFilePath);

            Assert.StartsWith("Verification_INST0001_", Path.GetFileName(reportFilePath));
            string content = File.ReadAllText(reportFilePath);
            Assert.StartsWith("%PDF", content);
            // /ca is the PDF fill-opacity entry, so reading the file as plain text is enough to
            // find it.
            Assert.Contains("/ca 0.31", content); //// the half-transparent watermark brush
            File.Delete(reportFilePath);
        }

        [Fact]
        public void ReportRefusesAMissingDirectoryAndANameFormatWithoutDateOrSerialNumber()
        {
            string missingDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            // A directory that does not exist is refused with a bare ArgumentException. The two
            // bad name formats instead come wrapped in FieldVerificationException, with the
            // ArgumentException as the inner exception.
            Assert.Throws<ArgumentException>(() => _run.Verification.GenerateReportFile(missingDirectory, ReportNameFormat, 0, out _));
            var noDate = Assert.Throws<FieldVerificationException>(() => _run.Verification.GenerateReportFile(Path.GetTempPath(), "Verification_{}", 0, out _));
            var noSerialNumber = Assert.Throws<FieldVerificationException>(() => _run.Verification.GenerateReportFile(Path.GetTempPath(), "Verification_#yyyy#", 0, out _));
            Assert.IsType<ArgumentException>(noDate.InnerException);
            Assert.IsType<ArgumentException>(noSerialNumber.InnerException);
        }

        [Fact]
        public void LastVerificationAfterTheRunIsTheNewEntry()
        {
            _run.Verification.GetHhsVerificationResultFromDevice(_run.DeviceNumber, out string lastVerificationDate, out int verificationResult);
            _run.Verification.GetLastVerificationTemperature(_run.DeviceNumber, out double lastVerificationTemperature);

            // The run replaced the stored entry with today's date, result 1 and the 70 passed to
            // SetHhsVerificationTemperature in the fixture.
            Assert.Equal((DateTime.Now.ToString("yyyy-MM-dd"), 1, 70.0), (lastVerificationDate, verificationResult, lastVerificationTemperature));
        }

        /// <summary>
        /// One simulated run of one device, finished.
        /// </summary>
        public class FinishedRun : IDisposable
        {
            public FinishedRun()
            {
                // Simulate flag 1. The TableCommunication gets no answers, so any firmware command
                // that reached it would throw KeyNotFoundException from its dictionary.
                Verification = Venus.Initialize(1);
                Verification.AddHhsDevice("T1", "", new TableCommunication(), out int deviceNumber);
                DeviceNumber = deviceNumber;
                // The temperature is set before StartVerification, and it is the value the
                // last-verification query returns after the run.
                Verification.SetHhsVerificationTemperature(deviceNumber, 70);
                Verification.StartVerification(new[] { deviceNumber });
                // Blocks the fixture constructor, and with it every test of the class, until the
                // run ends or ten minutes pass.
                StepStatus = Venus.WaitUntilEnded(Verification, out int aborted, out int finished);
                Aborted = aborted;
                Finished = finished;
            }

            public HeaterShaker3GFieldVerificationCom Verification { get; }

            public int DeviceNumber { get; }

            public string[] StepStatus { get; }

            public int Aborted { get; }

            public int Finished { get; }

            public void Dispose()
            {
                // xUnit calls this once, after the last test of the class.
                Verification.Dispose();
            }
        }
    }

    /// <summary>
    /// Simulation mode before a run: what VENUS reads to decide whether, and at which temperature, to verify.
    /// </summary>
    public class SimulatedDeviceBeforeTheRunTests
    {
        [Fact]
        public void LastVerificationIsTheStoredSimulatedEntryBeforeTheTemperatureIsSet()
        {
            var verification = Venus.Initialize(1);
            verification.AddHhsDevice("T1", "", new TableCommunication(), out int deviceNumber);

            verification.GetLastVerificationTemperature(deviceNumber, out double lastVerificationTemperature);
            verification.GetHhsVerificationResultFromDevice(deviceNumber, out string lastVerificationDate, out int verificationResult);

            // Before any temperature is set, the simulated device reports its stored entry: 56.7,
            // a date 200 days back and result 1.
            Assert.Equal(56.7, lastVerificationTemperature);
            Assert.Equal((DateTime.Now.AddDays(-200).ToString("yyyy-MM-dd"), 1), (lastVerificationDate, verificationResult));
        }

        [Fact]
        public void ReportBeforeTheRunFinishedIsRefused()
        {
            var verification = Venus.Initialize(1);
            verification.AddHhsDevice("T1", "", new TableCommunication(), out int deviceNumber);
            verification.SetHhsVerificationTemperature(deviceNumber, 70);

            // The format has both the {} and the #...# part, so the refusal comes from there being
            // no finished run.
            Assert.Throws<FieldVerificationException>(() => verification.GenerateReportFile(Path.GetTempPath(), "Verification_{}_#yyyy#", 0, out _));
        }
    }
}
