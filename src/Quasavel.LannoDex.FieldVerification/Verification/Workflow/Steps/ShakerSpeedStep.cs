/*
 * Runs the shaker speed check: it drives the shaker at the device's target rpm and samples its
 * speed once a second thirty times, or uses simulated values. It averages the samples to whole rpm
 * and marks the step Passed when the average is within 100 rpm of the target. Measure, Calculate
 * and Validate share the ShakerSpeedData instance given to the base class and must run in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class ShakerSpeedStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;

        public ShakerSpeedStep(ILogger logger, Action onStatusChangedAction) 
            : base(logger, new ShakerSpeedData(), VerificationStep.ShakerSpeedTest, onStatusChangedAction)
        {
            _logger = logger;
        }

        private ShakerSpeedStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        private ShakerSpeedData ShakerSpeedData => MeasuredData as ShakerSpeedData;
        public double AdmissibleDeviationFrequency => 100;

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            Measure(device, isSimulated);
            Calculate();
            Validate(device.TargetFrequencyInRpm);
        }

        private void Measure(IFieldVerificationDevice device, bool isSimulated)
        {
            if (isSimulated)
            {
                ShakerSpeedData.MeasuredFrequenciesInRpm = SimulationConstants.MeasuredFrequenciesInRpm;
                System.Threading.Thread.Sleep(SimulationConstants.StepTime);
            }
            else
            {
                var measuredFrequenciesInRpm = new List<int>();
                try
                {
                    // Starts the shaker and waits a second before the first sample; the loop then
                    // takes one sample per second, so a full measurement lasts about 31 seconds.
                    CheckDeviceErrorCode("StartShaker", device.StartShaker(device.Communication, device.TargetFrequencyInRpm));
                    System.Threading.Thread.Sleep(1000);

                    while (measuredFrequenciesInRpm.Count < 30)
                    {
                        int shakerSpeed;
                        CheckDeviceErrorCode("GetShakerSpeed",
                            device.GetShakerSpeed(device.Communication, out shakerSpeed));

                        measuredFrequenciesInRpm.Add(shakerSpeed);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                catch
                {
                    // On any exception from starting or sampling, the shaker is stopped before
                    // rethrowing; the stop's own error code is not checked, so the original
                    // exception propagates.
                    device.StopShaker(device.Communication);
                    throw;
                }

                // On the normal path the stop result is checked, and only then are the samples
                // stored.
                CheckDeviceErrorCode("StopShaker", device.StopShaker(device.Communication));

                ShakerSpeedData.MeasuredFrequenciesInRpm = measuredFrequenciesInRpm;
            }
        }

        private void Calculate()
        {
            // With no samples the average keeps its previous value instead of dividing by zero;
            // otherwise the int sum is cast to double before dividing, then rounded to whole rpm.
            if (ShakerSpeedData.MeasuredFrequenciesInRpm.Count > 0)
            {
                ShakerSpeedData.AverageFrequencyInRpm =
                    Math.Round((double) ShakerSpeedData.MeasuredFrequenciesInRpm.Sum() /
                               ShakerSpeedData.MeasuredFrequenciesInRpm.Count, 0);
            }

            _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - Average frequency [rpm]: {ShakerSpeedData.AverageFrequencyInRpm.ToString(CultureInfo.InvariantCulture)}");
        }

        private void Validate(double targetFrequencyInRpm)
        {
            // Inclusive tolerance: with a 1000 rpm target, an average of 1100 passes while 1101
            // does not; otherwise Result is left unchanged.
            if (Math.Abs(ShakerSpeedData.AverageFrequencyInRpm - targetFrequencyInRpm) <= AdmissibleDeviationFrequency)
            {
                VerificationStepStatus.Result = VerificationResult.Passed;
            }
        }

        protected override object CloneStep()
        {
            return new ShakerSpeedStep(this);
        }
    }
}
