using System;
using System.Diagnostics;
using System.Threading;
using Quasavel.LannoDex.FieldVerification.Com;
using Quasavel.LannoDex.Stubs;
using Quasavel.LannoDex.VenusCommunication;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Does VENUS's part for the tests: creates the COM class, answers the firmware commands, polls the status.
    /// </summary>
    internal static class Venus
    {
        public static HeaterShaker3GFieldVerificationCom Initialize(int simulate)
        {
            var verification = new HeaterShaker3GFieldVerificationCom();
            // The serial number INST0001 set here is the one the report file name carries.
            verification.Initialize("Test instrument", "INST0001", "VENUS 6.2", "Lab 1", "Operator", "Test", 22.5, simulate);
            return verification;
        }

        public static StarCommunicationByEvent Communication(Hhs3GDeviceStandIn device)
        {
            var communication = new StarCommunicationByEvent();
            communication.OnFirmwareCommandSend += (command, parameterString) => communication.SetResponse(device.Answer(command, parameterString));
            return communication;
        }

        public static string[] WaitUntilEnded(HeaterShaker3GFieldVerificationCom verification, out int aborted, out int finished)
        {
            var stopwatch = Stopwatch.StartNew();
            string[] stepStatus;
            do
            {
                Thread.Sleep(1000);
                // The loop sleeps before each poll, so at least one poll always happens. After ten
                // minutes the last status is returned with aborted and finished both at 0.
                verification.GetVerificationStatus(out _, out _, out stepStatus, out aborted, out finished);
            }
            while (aborted == 0 && finished == 0 && stopwatch.Elapsed < TimeSpan.FromMinutes(10));

            return stepStatus;
        }
    }
}
