using System;
using System.Collections.Generic;
using CallaDex;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// USB communication through the internal constructor that takes the CallaDex connection.
    /// </summary>
    public class UsbCommunicationTests
    {
        [Fact]
        public void ValueRequestsUseTheShortTimeoutAndOtherCommandsTheDefault()
        {
            var usb = new RecordingUsb("VTvt0370 0372");
            var communication = new UsbCommunication.UsbCommunication(0x8002, "U1", usb);

            Assert.Equal("VTvt0370 0372", communication.SendFirmwareCommand("T0VT", ""));
            communication.SendFirmwareCommand("T0SB", "st0sv0800");

            // VT goes out with timeout 1 and SB with 180, and the parameter string is appended
            // directly to the command.
            Assert.Equal(new[] { ("T0VT", 1), ("T0SBst0sv0800", 180) }, usb.Requests);
        }

        [Theory]
        [InlineData("VTer32")]
        [InlineData("VTer98")]
        public void AnswerEr32OrEr98IsSentAgainWithTheDefaultTimeout(string firstAnswer)
        {
            var usb = new RecordingUsb(firstAnswer, "VTvt0370 0372");
            // Appending the first answer makes each theory case's serial number distinct, so
            // neither case is served by the other's RecordingUsb.
            var communication = new UsbCommunication.UsbCommunication(0x8002, "U2" + firstAnswer, usb);

            Assert.Equal("VTvt0370 0372", communication.SendFirmwareCommand("T0VT", ""));
            // The error answer is not returned. The same command is sent again with timeout 180,
            // and that second answer is what comes back.
            Assert.Equal(new[] { ("T0VT", 1), ("T0VT", 180) }, usb.Requests);
        }

        [Fact]
        public void InstancesOnOneSerialNumberShareTheConnectionUntilTheLastDispose()
        {
            var usb = new RecordingUsb("RFrf1.0.0 (HHS 3G)");
            var first = new UsbCommunication.UsbCommunication(0x8002, "U3", usb);
            var second = new UsbCommunication.UsbCommunication(0x8002, "U3", new RecordingUsb());

            second.SendFirmwareCommand("T1RF", "");
            first.Dispose();
            // The second instance still holds the connection, so disposing the first must not end
            // it.
            Assert.Equal(0, usb.KillCommCalls);

            //// Marshal.ReleaseComObject, which follows KillComm, is Windows-only
            Assert.Throws<PlatformNotSupportedException>(() => second.Dispose());
            Assert.Equal(1, usb.KillCommCalls);
            // The second instance's request went to the first one's RecordingUsb. Its own
            // RecordingUsb, which has no answers, was never asked.
            Assert.Equal(new[] { ("T1RF", 1) }, usb.Requests);
        }

        /// <summary>
        /// A CallaDex USB connection that records its requests and gives its answers in turn.
        /// </summary>
        private class RecordingUsb : IUSB
        {
            private readonly Queue<string> _answers;

            public RecordingUsb(params string[] answers)
            {
                _answers = new Queue<string>(answers);
            }

            public List<(string, int)> Requests { get; } = new List<(string, int)>();

            public int KillCommCalls { get; private set; }

            public void InitObject(int prodId, string serialNr)
            {
            }

            public string Request(string sendMsg, int msgTimeout)
            {
                Requests.Add((sendMsg, msgTimeout));
                // Answers are given in turn, with the last one repeated. An empty queue throws
                // InvalidOperationException on Peek.
                return _answers.Count > 1 ? _answers.Dequeue() : _answers.Peek();
            }

            public void KillComm()
            {
                KillCommCalls++;
            }
        }
    }
}
