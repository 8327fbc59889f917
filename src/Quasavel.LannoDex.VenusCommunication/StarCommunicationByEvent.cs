/*
 * Turns SendFirmwareCommand into an event round trip: it raises OnFirmwareCommandSend, then blocks
 * until SetResponse signals a reply or the timeout passes. A static mutex lets one command run at
 * a time across all instances.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Quasavel.LannoDex.DeviceLogic;

namespace Quasavel.LannoDex.VenusCommunication
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("C3240AA0-BC5D-4CFA-AA68-016C9E5F8773")]
	[ProgId("Quasavel.LannoDex.VenusCommunication.StarCommunicationByEvent")]
	[ComDefaultInterface(typeof(IVenusCommunicationByEvent))]
	[ComSourceInterfaces(typeof(IVenusCommunicationByEventComEvents))]
	public class StarCommunicationByEvent : IVenusCommunicationByEvent, ICommunication, IDisposable
	{
		private string _currentResponse;

		public event OnFirmwareCommandSendDelegate OnFirmwareCommandSend;

		public int CommandTimeoutInSeconds { get; set; } = 180;


		private static readonly Mutex CommunicationLock = new Mutex();

		private readonly ManualResetEvent _setResponse = new ManualResetEvent(false);

		public void Dispose()
		{
			_setResponse.Dispose();
		}

		public string SendFirmwareCommand(string command, string parameterString)
		{
			CommunicationLock.WaitOne();
			string result = string.Empty;
			try
			{
				// Clears any leftover signal before raising the event, so an earlier reply cannot
				// end this wait.
				_setResponse.Reset();
				OnFirmwareCommandSend?.Invoke(command, parameterString);
				// The default of 180 s becomes a wait of 180000 ms. With no subscriber, nothing
				// calls SetResponse, so this throws after the full timeout.
				if (!_setResponse.WaitOne(CommandTimeoutInSeconds * 1000))
				{
					throw new TimeoutException("No response to firmware command " + command + " within " + CommandTimeoutInSeconds + " s.");
				}
				_setResponse.Reset();
				// Prefixes the reply with characters 2 and 3 of the command: "C0RF" with reply
				// "ok" gives "RFok". A command shorter than four characters throws.
				result = command.Substring(2, 2) + _currentResponse;
			}
			finally
			{
				CommunicationLock.ReleaseMutex();
			}
			return result;
		}

		public void SetResponse(string response)
		{
			_currentResponse = response;
			_setResponse.Set();
		}
	}
}
