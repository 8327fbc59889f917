/*
 * Error codes reported by the third-generation firmware. The names overlap with the Hhs2G codes
 * but the numbers do not: UndefinedParameter is 20 here and 31 there, so compare by member rather
 * than by number. Codes from 80 cover slave messaging, followed by groups of ten per subsystem:
 * plate lock from 100, shaker from 110 and heater from 120. Values from 100 upward need three
 * digits.
 */
namespace Quasavel.LannoDex.DeviceLogic.Hhs3G
{
    public enum FwErrorCode
    {
        NoError = 0,
        VoltagesOutsidePermittedRange = 5,
        UnexpectedPointerViolation = 7,
        UnknownNodeId = 13,
        UndefinedParameter = 20,
        ParameterOutOfRange = 21,
        UndefinedCommand = 30,
        StopDuringExecutionOfACommand = 32,
        ProcessBusy = 40,
        SendingMessageToSlaveWentWrong = 80,
        ReceivingMessageFromSlaveWentWrong = 81,
        SlaveDeviceAnsweredWithErrorCode = 82,
        SlaveCommunicationTimeout = 83,

        TimeoutError = 98, 
        ErrorCodeNotManageableWithStarProtocol = 99,

        PlateLockDriveIsNotInitialized = 100, 
        PlateLockInitializationFailed = 101, 
        PlateLockDriveMovementFailed = 102, 
        PlateLockDriveInstallationFailed = 103,

        ShakerDriveIsNotInitialized = 110, 
        ShakerDriveInitializationFailed = 111, 
        ShakerDriveMovementFailed = 112, 
        ShakerInstallationFailed = 113, 
        ShakerCommunicationTimeout = 114, 
        ShakerWaitCommandSwNotAllowed = 115, 
        ShakerGSensorAreNotAvailable = 116, 
        ShakerSpeedIsTooHigh = 117,

        HeaterControlIsNotStarted = 120, 
        HeaterControlSupervisionTimeout = 121, 
        HeaterTemperatureOutOfSupervisionRange = 122, 
        HeaterTemperatureOutOfSecurityRange = 123, 
        HeaterTemperatureSensorError = 124,
        HeaterInstallationFailed = 125, 
        HeaterCommunicationTimeoutError = 126,

        UnknownFirmwareError = 130
    }
}
