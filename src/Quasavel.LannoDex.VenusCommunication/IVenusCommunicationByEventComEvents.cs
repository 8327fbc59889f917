/*
 * Declares the IDispatch event interface through which COM clients receive OnFirmwareCommandSend,
 * with dispatch id 1, carrying a command and a parameter string.
 */
using System;
using System.Runtime.InteropServices;
using Quasavel.LannoDex.DeviceLogic;

namespace Quasavel.LannoDex.VenusCommunication
{
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("9077E576-9FB5-4936-83E4-44D91D963DE9")]
	public interface IVenusCommunicationByEventComEvents
	{
		[DispId(1)]
		void OnFirmwareCommandSend(string command, string parameterString);
	}
}
