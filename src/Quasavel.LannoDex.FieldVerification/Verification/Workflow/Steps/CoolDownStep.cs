/*
 * Waits until the device has cooled below its verification temperature, then marks the step
 * passed; it records no measured data. The step reads the temperature once. While the reading is
 * at or above the target, it sleeps for the polling interval and reads again, logging every
 * reading.
 */
using System;
using System.Globalization;
using System.Threading;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class CoolDownStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;
        private readonly TimeSpan _pollingTimeForTemperature = TimeSpan.FromSeconds(5);

        public CoolDownStep(ILogger logger,
                            Action onStatusChangedAction) : base(logger,
                                                                 null,
                                                                 VerificationStep.CoolDown,
                                                                 onStatusChangedAction)
        {
            _logger = logger;
        }

        private CoolDownStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            void LogInfoTemperature(double temperature)
            {
                _logger.Log(LogLevel.Information,
                            $"Target max. temperature: {device.VerificationTemperature} °C, current temperature: {temperature} °C");
            }

            // In simulation no temperature is read. The step only sleeps for the step time and
            // passes.
            if(isSimulated)
            {
                Thread.Sleep(SimulationConstants.StepTime);
                VerificationStepStatus.Result = VerificationResult.Passed;
                return;
            }

            var result = device.GetTemperature(device.Communication, out var temperature);
            CheckDeviceErrorCode("GetTemperature", result);
            LogInfoTemperature(temperature);
            // The comparison is >=, so a reading equal to the target keeps the step waiting. The
            // loop ends only when a reading drops below the target, or when a GetTemperature call
            // returns an error and CheckDeviceErrorCode throws, which makes the base class abort
            // the step.
            while(temperature >= device.VerificationTemperature)
            {
                Thread.Sleep(_pollingTimeForTemperature);
                result = device.GetTemperature(device.Communication, out temperature);
                CheckDeviceErrorCode("GetTemperature", result);
                LogInfoTemperature(temperature);
            }

            _logger.Log(LogLevel.Information,
                        $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Current temperature [°C]: {temperature.ToString(CultureInfo.InvariantCulture)}");

            VerificationStepStatus.Result = VerificationResult.Passed;
        }

        protected override object CloneStep()
        {
            return new CoolDownStep(this);
        }
    }
}
