using System.Collections.Generic;
using Quasavel.LannoDex.DeviceLogic;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// An ICommunication that records what it is sent and answers from a table filled per test;
    /// a command with several answers gives them in turn, the last one repeated.
    /// </summary>
    internal class TableCommunication : ICommunication
    {
        private readonly Dictionary<string, Queue<string>> _answers = new Dictionary<string, Queue<string>>();

        public List<string> Sent { get; } = new List<string>();

        public TableCommunication Answer(string command, params string[] responses)
        {
            // Calling Answer again for a command replaces its queue.
            _answers[command] = new Queue<string>(responses);
            return this;
        }

        public string SendFirmwareCommand(string command, string parameterString)
        {
            Sent.Add(command + parameterString);
            // An unanswered command throws KeyNotFoundException; a command given no responses
            // throws on Peek.
            Queue<string> responses = _answers[command];
            // Answer("VT", "a", "b") gives a, b, b, b, and so on.
            return responses.Count > 1 ? responses.Dequeue() : responses.Peek();
        }

        public void Dispose()
        {
        }
    }
}
