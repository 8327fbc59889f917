/*
 * Gives the handler signature of the OnFirmwareCommandSend event.
 */
namespace Quasavel.LannoDex.VenusCommunication
{
	public delegate void OnFirmwareCommandSendDelegate(string command, string parameterString);
}
