/*
 * Runs the heating curve test. MeasureHeatingCurve is called with the device's start temperature,
 * heating time and power, and returns samples from two sensors and a reference. The step passes
 * when the averaged sensor curve stays, on average, within 4 °C of the reference.
 * ExecuteStepInternal calls Measure, Calculate and Validate, which share state only through the
 * HeatingCurveData held as MeasuredData. A failed measurement or mismatched list lengths throw,
 * and the base class turns that into an aborted step. A deviation over the limit only leaves
 * Result unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class HeatingCurveStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;

        public HeatingCurveStep(ILogger logger,
                                Action onStatusChangedAction) : base(logger,
                                                                     new HeatingCurveData(),
                                                                     VerificationStep.HeatingCurveTest,
                                                                     onStatusChangedAction)
        {
            _logger = logger;
        }

        /// <summary>
        /// Used only by CloneStep. The base's parameterless constructor gives the copy a cloned
        /// status but no logger or measured data.
        /// </summary>
        private HeatingCurveStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        /// <summary>
        /// Limit in °C on the mean absolute deviation. A value of exactly 4.0 passes because
        /// Validate uses &lt;=.
        /// </summary>
        public double AdmissibleAverageTemperatureDeviation => 4;

        private HeatingCurveData HeatingCurveData => MeasuredData as HeatingCurveData;

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            Measure(device, isSimulated);
            Calculate();
            Validate();
        }

        private void Measure(IFieldVerificationDevice device, bool isSimulated)
        {
            // Simulation skips the device. It loads fixed sample lists for both sensors and the
            // reference, then sleeps for the step time.
            if(isSimulated)
            {
                HeatingCurveData.TemperatureValuesSensor1 = SimulationConstants.HeatingCurveTemperatureValuesSensor1;
                HeatingCurveData.TemperatureValuesSensor2 = SimulationConstants.HeatingCurveTemperatureValuesSensor2;
                HeatingCurveData.ReferenceTemperatureValues = SimulationConstants.HeatingCurveTemperatureValuesReference;

                Thread.Sleep(SimulationConstants.StepTime);
                return;
            }

            double[] temperatureValuesSensor1, temperatureValuesSensor2, referenceTemperatureValues;
            try
            {
                CheckDeviceErrorCode("MeasureHeatingCurve",
                                     device.MeasureHeatingCurve(device.Communication,
                                                                device.StartTemperatureForHeatingCurve,
                                                                device.HeatingTimeForHeatingCurve,
                                                                device.PowerInWattForHeatingCurve,
                                                                out temperatureValuesSensor1,
                                                                out temperatureValuesSensor2,
                                                                out referenceTemperatureValues));
            }
            catch(Exception e)
            {
                _logger?.Log(LogLevel.Error,
                             e,
                             $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - An error occurred while measuring the heating curve. Trying to stop temperature control.");
                // Temperature control is stopped so that heating does not go on after a failed
                // measurement. A failure to stop is only logged, and throw; rethrows the original
                // exception.
                var result = device.StopTemperatureControl(device.Communication);
                if(result != ErrorCode.NoError)
                    _logger?.Log(LogLevel.Error,
                                 $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - An error occurred while trying to stop the temperature control. ErrorCode = {result}");
                throw;
            }

            HeatingCurveData.TemperatureValuesSensor1 = temperatureValuesSensor1.ToList();
            HeatingCurveData.TemperatureValuesSensor2 = temperatureValuesSensor2.ToList();
            HeatingCurveData.ReferenceTemperatureValues = referenceTemperatureValues.ToList();
        }

        private void Calculate()
        {
            // Both sensor lists must exist and have equal length because they are averaged point
            // by point. Two empty lists pass this check, but Average below then throws
            // InvalidOperationException on the empty sequence.
            if(HeatingCurveData?.TemperatureValuesSensor1 == null ||
               HeatingCurveData.TemperatureValuesSensor2 == null ||
               HeatingCurveData.TemperatureValuesSensor1.Count != HeatingCurveData.TemperatureValuesSensor2.Count)
                throw new ArgumentException($"{VerificationStepStatus.Step.GetDescription()} - Temperature sensor values missing or not correct");

            // Point-by-point mean of the two sensors. For example, sensor 1 at 50 and 60 and
            // sensor 2 at 52 and 62 give 51 and 61. The averages are stored before the reference
            // check, so they stay set even if that check throws.
            var averageTemperatureValues = HeatingCurveData.TemperatureValuesSensor1.Zip(HeatingCurveData.TemperatureValuesSensor2,
                                                                                         (d, d1) => (d + d1) / 2.0).ToList();
            HeatingCurveData.AverageTemperatureValues = averageTemperatureValues;
            if(averageTemperatureValues.Count != HeatingCurveData.ReferenceTemperatureValues.Count)
                throw new ArgumentException($"{VerificationStepStatus.Step.GetDescription()} - Reference values missing or not correct");

            // Mean of the absolute differences to the reference, rounded to one decimal, so
            // deviations above and below do not cancel out. Continuing the example with reference
            // values 50 and 64: the differences are 1 and 3, the mean is 2.0, and Validate accepts
            // it against the limit of 4.
            HeatingCurveData.AverageTemperatureDeviation = Math.Round(averageTemperatureValues.Zip(HeatingCurveData.ReferenceTemperatureValues,
                                                                                                  (d, d1) => Math.Abs(d - d1)).Average(), 1);
            _logger.Log(LogLevel.Information,
                        $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Average temperature deviation: {HeatingCurveData.AverageTemperatureDeviation.ToString(CultureInfo.InvariantCulture)}°C");
        }

        private void Validate()
        {
            if(HeatingCurveData == null)
                return;
            // Without HeatingCurveData the method returns above. Otherwise only a passing
            // deviation sets Result, and any other value leaves it as it was.
            if(HeatingCurveData.AverageTemperatureDeviation <= AdmissibleAverageTemperatureDeviation)
                VerificationStepStatus.Result = VerificationResult.Passed;
        }

        protected override object CloneStep()
        {
            return new HeatingCurveStep(this);
        }
    }
}
