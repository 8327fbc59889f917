/*
 * Checks the event bridge: SendFirmwareCommand raises OnFirmwareCommandSend and waits until
 * SetResponse supplies the answer or the timeout passes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Quasavel.LannoDex.VenusCommunication;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// The VENUS bridge.
    /// </summary>
    public class StarCommunicationByEventTests
    {
        [Fact]
        public void EventCarriesTheCommandAndTheAnswerComesBackBehindTheCommandCode()
        {
            var communication = new StarCommunicationByEvent();
            string sent = null;
            communication.OnFirmwareCommandSend += (command, parameterString) =>
            {
                sent = command + "|" + parameterString;
                communication.SetResponse("er21");
            };

            // The answer comes back behind the command's last two characters, TA from T1TA. Here
            // SetResponse is called inside the handler, before the send returns.
            Assert.Equal("TAer21", communication.SendFirmwareCommand("T1TA", "ta0700"));
            Assert.Equal("T1TA|ta0700", sent);
        }

        [Fact]
        public void WithoutAnAnswerTheCommandFailsAfterTheTimeoutAndALateAnswerIsNotTakenForTheNext()
        {
            var communication = new StarCommunicationByEvent { CommandTimeoutInSeconds = 1 };
            var stopwatch = Stopwatch.StartNew();

            Assert.Throws<TimeoutException>(() => communication.SendFirmwareCommand("T1VT", ""));
            Assert.InRange(stopwatch.ElapsedMilliseconds, 900, 5000);

            // This answer arrives after the timed-out command. The next send must ignore it and
            // return the one its own handler sets 200 ms later from another thread.
            communication.SetResponse("vt0370 0372");
            communication.OnFirmwareCommandSend += (command, parameterString) => Task.Run(() =>
            {
                Thread.Sleep(200);
                communication.SetResponse("rf1.2.3 (HHS 3G)");
            });
            Assert.Equal("RFrf1.2.3 (HHS 3G)", communication.SendFirmwareCommand("T1RF", ""));
        }
    }
}
