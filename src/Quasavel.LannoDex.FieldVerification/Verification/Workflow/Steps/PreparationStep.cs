/*
 * Readies the device for verification and records its identity data on the device object. Outside
 * simulation, it first waits until the device is below
 * MaximalTemperatureBeforeStartOfVerification. It then initializes the device, closes the plate
 * lock, and reads the smart adapter part and serial numbers, both temperature sensor serial
 * numbers, the part number and the shaker orbit. Finally it reads the hardware temperature limit,
 * stores that value, sets the limit to 100 °C and reads it back for the log. Each call goes
 * through CheckDeviceErrorCode, so the first failing call throws and the later calls never run.
 */
using System;
using System.Globalization;
using System.Threading;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class PreparationStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Delay between temperature reads while waiting for the device to cool; it is twice the
        /// five seconds used by CoolDownStep.
        /// </summary>
        private readonly TimeSpan _pollingTimeForTemperature = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Value written as the hardware temperature limit, after the original limit has been read
        /// and stored.
        /// </summary>
        private const double HardwareTemperatureLimitForTesting = 100; // *C

        public PreparationStep(ILogger logger,
                               Action onStatusChangedAction) : base(logger, null, Enumerations.VerificationStep.Preparation,
                                                                    onStatusChangedAction)
        {
            _logger = logger;
        }

        private PreparationStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            void LogInfoTemperature(double temperature)
            {
                _logger.Log(LogLevel.Information,
                            $"Target max. temperature before start of verification: {device.MaximalTemperatureBeforeStartOfVerification}°C, current temperature: {temperature} °C");
            }

            // Simulation fills the same device properties from fixed values and skips the
            // cool-down wait and every device call. It passes after sleeping for the step time.
            if(isSimulated)
            {
                device.TemperatureSensor1SerialNumber = SimulationConstants.TemperatureSensor1SerialNumber;
                device.TemperatureSensor2SerialNumber = SimulationConstants.TemperatureSensor2SerialNumber;
                device.TargetOrbitInMm = SimulationConstants.TargetOrbitInMm;
                device.PartNumber = SimulationConstants.PartNumber;
                device.SmartAdapterPartNumber = SimulationConstants.SmartAdapterPartNumber;
                device.SmartAdapterSerialNumber = SimulationConstants.SmartAdapterSerialNumber.ToString(CultureInfo.InvariantCulture);

                Thread.Sleep(SimulationConstants.StepTime);
                VerificationStepStatus.Result = VerificationResult.Passed;
                return;
            }

            //1. Abkühlen
            var result = device.GetTemperature(device.Communication, out var temperature);
            CheckDeviceErrorCode("GetTemperature", result);
            LogInfoTemperature(temperature);
            // A reading equal to the maximum keeps the step waiting. The loop ends only when the
            // temperature is below the maximum, or when a read fails and CheckDeviceErrorCode
            // throws.
            while(temperature >= device.MaximalTemperatureBeforeStartOfVerification)
            {
                Thread.Sleep(_pollingTimeForTemperature);
                result = device.GetTemperature(device.Communication, out temperature);
                CheckDeviceErrorCode("GetTemperature", result);
                LogInfoTemperature(temperature);
            }

            _logger.Log(LogLevel.Information,
                        $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Current temperature [°C]: {temperature.ToString(CultureInfo.InvariantCulture)}");

            // 2. Initialisierung
            result = device.Initialize(device.Communication);
            CheckDeviceErrorCode("Initialize", result);

            // 3. Leselade- und Plattenklemmung schließen
            result = device.SetPlateLock(device.Communication, PlateLock.Close);
            CheckDeviceErrorCode("SetPlateLock", result);

            // 4. Smart Adapter Serial und Part No ausgeben und anzeigen
            result = device.GetSmartAdapterData(device.Communication,
                                                out var smartAdapterPartNumber,
                                                out var smartAdapterSerialNumber,
                                                out var smartAdapterWeight);
            CheckDeviceErrorCode("GetSmartAdapterData", result);
            // The adapter numbers are formatted with the invariant culture, so the stored text
            // does not depend on the machine's locale.
            device.SmartAdapterPartNumber = smartAdapterPartNumber.ToString(CultureInfo.InvariantCulture);
            _logger.Log(LogLevel.Information, "Smart Adapter Part No: " + device.SmartAdapterPartNumber);
            device.SmartAdapterSerialNumber = smartAdapterSerialNumber.ToString(CultureInfo.InvariantCulture);
            _logger.Log(LogLevel.Information, "Smart Adapter Serial No: " + device.SmartAdapterSerialNumber);


            // 6. Serialnummern der Temperatursensoren ausgeben
            var rc = device.GetSerialNumbersOfTemperatureSensors(device.Communication, out var ser1, out var ser2);
            CheckDeviceErrorCode("GetSerialNumbersOfTemperatureSensors", rc);
            // Device properties are set as each call succeeds. If a later call throws, the values
            // already written stay on the device object.
            device.TemperatureSensor1SerialNumber = ser1;
            _logger.Log(LogLevel.Information, "Temperature sensor 1 serial number: " + device.TemperatureSensor1SerialNumber);
            device.TemperatureSensor2SerialNumber = ser2;
            _logger.Log(LogLevel.Information, "Temperature sensor 2 serial number: " + device.TemperatureSensor2SerialNumber);

            // 7. Artikelnummer ausgeben
            rc = device.GetPartNumber(device.Communication, out var partNumber);
            CheckDeviceErrorCode("GetPartNumber", rc);
            device.PartNumber = partNumber;
            _logger.Log(LogLevel.Information, "Heater shaker part number: " + device.PartNumber);


            // 8. Orbit-Parameter einlesen und ausgeben
            rc = device.GetShakerOrbit(device.Communication, out var orbitInMm);
            CheckDeviceErrorCode("GetShakerOrbit", rc);
            device.TargetOrbitInMm = orbitInMm;
            _logger.Log(LogLevel.Information, "Heater shaker orbit: " + device.TargetOrbitInMm.ToString(CultureInfo.InvariantCulture));


            // 9. Hardwaretemperaturbegrenzung einlesen, setzen und erneut einlesen
            // a) einlesen
            rc = device.RequestHardwareTemperatureLimit(device.Communication, out var hTemp);
            CheckDeviceErrorCode("RequestHardwareTemperatureLimit", rc);
            // The limit read before any change is kept on the device as
            // InitialHardwareSecurityTemperature, so other code can read it.
            device.InitialHardwareSecurityTemperature = hTemp;
            _logger.Log(LogLevel.Information,
                        $"Initial hardware temperature limit [°C]: {device.InitialHardwareSecurityTemperature.ToString(CultureInfo.InvariantCulture)}");

            // b) setzen
            rc = device.SetHardwareTemperatureLimit(device.Communication, HardwareTemperatureLimitForTesting);
            CheckDeviceErrorCode("SetHardwareTemperatureLimit", rc);

            // c) einlesen
            rc = device.RequestHardwareTemperatureLimit(device.Communication, out var checkVal);
            CheckDeviceErrorCode("RequestHardwareTemperatureLimit", rc);
            // The read-back value is only written to the log; the step's result does not depend on
            // it.
            _logger.Log(LogLevel.Information,
                        $"Current hardware temperature limit [°C] (just for verification): {checkVal.ToString(CultureInfo.InvariantCulture)}");

            // Reached only when every device call above returned NoError.
            VerificationStepStatus.Result = VerificationResult.Passed;
        }

        protected override object CloneStep()
        {
            return new PreparationStep(this);
        }
    }
}
