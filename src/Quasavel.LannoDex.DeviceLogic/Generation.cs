/*
 * Device hardware generations, with Unknown as the default zero value.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum Generation
    {
        Unknown,
        Hhs2G,
        Hhs3G
    }
}
