/*
 * Lists the transports through which a device can be reached.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum CommunicationType
    {
        Star,
        Usb,
        Vov,
        Vantage,
        MlPrep,
        CompactInstrument
    }
}
