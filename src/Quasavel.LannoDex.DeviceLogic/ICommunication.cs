/*
 * A transport that sends one firmware command with its parameter text and returns the raw reply.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    using System;

    public interface ICommunication : IDisposable
    {
        string SendFirmwareCommand(string command, string parameterString);
    }
}
