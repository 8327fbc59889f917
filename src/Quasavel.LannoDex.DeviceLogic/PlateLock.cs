/*
 * Plate lock position; Open is zero and thus the default.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum PlateLock
    {
        Open,
        Close
    }
}
