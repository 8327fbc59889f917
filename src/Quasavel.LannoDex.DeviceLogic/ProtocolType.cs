/*
 * Firmware protocol variants, matching the Star and Xrp pattern namespaces.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum ProtocolType
    {
        Star,
        Xrp
    }
}
