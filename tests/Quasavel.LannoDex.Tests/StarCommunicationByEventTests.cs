using System.Diagnostics;
using Quasavel.LannoDex.VenusCommunication;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Job 6: the VENUS bridge.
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

            Assert.Equal("TAer21", communication.SendFirmwareCommand("T1TA", "ta0700"));
            Assert.Equal("T1TA|ta0700", sent);
        }

        [Fact]
        public void WithoutAnAnswerTheCommandReturnsAfterTheTimeout()
        {
            var communication = new StarCommunicationByEvent { CommandTimeoutInSeconds = 1 };
            var stopwatch = Stopwatch.StartNew();

            Assert.Equal("VT", communication.SendFirmwareCommand("T1VT", ""));
            Assert.InRange(stopwatch.ElapsedMilliseconds, 900, 5000);
        }
    }
}
