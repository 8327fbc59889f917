/*
 * Library-level status codes returned by device operations, with NoError as zero. The numbers are
 * explicit and differ from the firmware enums: CanError is 4 here but 10 in the Hhs2G firmware
 * codes.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    public enum ErrorCode
    {
        /// <summary>
        /// Every member has an explicit number, so values stay stable when members are inserted; 37
        /// to 39 are not used.
        /// </summary>
        NoError = 0,
        FatalError = 1,
        NotInitializedError = 2,
        NoConnectionError = 3,
        CanError = 4,
        EepromError = 5,
        CommandError = 6,
        ParameterError = 7,
        RangeError = 8,
        VoltageError = 9,
        StopError = 10,
        SystemAddressError = 11,
        ParallelError = 12,
        ShakerInitError = 13,
        ShakerNotInitError = 14,
        ShakerStepLossError = 15,
        ShakerStartModeError = 16,
        PlateLockInitError = 17,
        PlateLockNotInitError = 18,
        PlateLockStepLossError = 19,
        TemperatureNotStartError = 20,
        TemperatureTimeoutError = 21,
        TemperatureSuperRangeError = 22,
        TemperatureSecurityError = 23,
        TemperatureSensorError = 24,
        CommandTimeoutError = 25,
        UnknownFirmwareError = 26,

        //// Value errors
        NoStringValue = 27,
        NoIntegerValue = 28,
        NoDoubleValue = 29,

        NeededNodeNotAvailable = 30,
        UnknownResultFormat = 31,
        WrongParameterLength = 32,
        UnknownDeviceGeneration = 33,
        ComObjectError = 34,
        NoBoolValue = 35,
        InvalidInput = 36,

        //// HHS3G Specific

        ShakerInstallationFailed = 40,
        ShakerGSensorAreNotAvailable = 41,
        ShakerSpeedIsTooHigh = 42,
        ShakerCommunicationTimeout = 43,

        /// <summary>
        /// Codes past 36 are grouped by tens per subsystem: shaker from 40, heater from 50, plate
        /// lock at 60.
        /// </summary>
        HeaterInstallationFailed = 50,
        HeaterCommunicationTimeout = 51,

        PlateLockDriveInstallationFailed = 60
    }
}
