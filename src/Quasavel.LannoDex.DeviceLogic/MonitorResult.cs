/*
 * Monitor outcome; the last member covers heating and shaking together.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum MonitorResult
    {
        Ok,
        HeatingError,
        ShakingError,
        HeatingAndShakingError
    }
}
