/*
 * Shaker rotation direction; Clockwise is zero and thus the default.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum ShakingDirection
    {
        Clockwise,
        CounterClockwise
    }
}
