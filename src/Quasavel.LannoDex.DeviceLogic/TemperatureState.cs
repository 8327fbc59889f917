/*
 * Temperature control condition; Ok is zero and thus the default.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum TemperatureState
    {
        Ok,
        OutOfRange,
        OutOfSecurity,
        TimeOut
    }
}
