/*
 * Declares the COM-visible default interface of a communication object, adding a command timeout
 * in seconds and SetResponse for delivering a reply.
 */
using System;
using System.Runtime.InteropServices;
using Quasavel.LannoDex.DeviceLogic;

namespace Quasavel.LannoDex.VenusCommunication
{
	[ComVisible(true)]
	[Guid("CBFBB147-9563-4E16-B6B5-EFC5EFEE8739")]
	public interface IVenusCommunicationByEvent : ICommunication, IDisposable
	{
		int CommandTimeoutInSeconds { get; set; }

		void SetResponse(string response);
	}
}
