/*
 * Numeric error codes reported by the second-generation firmware, all at most two digits, so they
 * fit the two-digit er pattern. The numbers cluster by decade: the 10s for CAN, 20 for EEPROM, the
 * 30s for command and parameter, the 40s for parallel processing, the 50s for shaker and plate
 * lock, the 60s for temperature, and 98 for timeout.
 */
namespace Quasavel.LannoDex.DeviceLogic.Hhs2G
{
    internal enum FwErrorCode
    {
        NoError = 0,
        FatalError = 1,
        NotInitError = 2,
        NotConnectedError = 3,
        CanError = 10,
        UnknownNodeId = 13,
        NoCommunicationToEeeprom = 20,
        UndefinedCommand = 30,
        UndefinedParameter = 31,
        ParameterOutOfRange = 32,
        VoltagesOutsidePermittedRange = 35,
        StopDuringExecutionOfACommand = 36,
        WrongSystemAddress = 37,
        ParallelProcessPermitted0 = 40,
        ParallelProcessPermitted1 = 41,
        ParallelProcessPermitted2 = 42,
        ShakerInitializationFailed = 50,
        ShakerDriveNotInitialized = 51,
        ShakerMovementError = 52,
        ShakerWaitNotAllowed = 53,
        PlateLockInitializationFailed = 55,
        PlateLockDriveNotInitialized = 56,
        PlateLockDriveMovementError = 57,
        TemperatureControlNotActive = 60,
        TemperatureSetSupervisionTimeout = 61,
        TemperatureOutOfSupervisionRange = 62,
        TemperatureOutOfSecurityRange = 63,
        TemperatureSensorError = 64,

        TimeoutError = 98
    }
}
