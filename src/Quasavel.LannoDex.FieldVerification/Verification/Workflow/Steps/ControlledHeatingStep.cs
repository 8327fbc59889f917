/*
 * Runs the controlled heating test. The device is asked, through MeasureControlledHeating, to heat
 * to the verification temperature for the configured time while two sensors are sampled. The step
 * passes when neither sensor's largest deviation from that temperature exceeds 2 °C.
 * ExecuteStepInternal calls Measure, Calculate and Validate, which share state only through the
 * ControlledHeatingData held as the base class's MeasuredData. Any exception leaves the step and
 * reaches the base class's ExecuteStep, which marks the step aborted.
 */
using System;
using System.Collections.Generic;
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
    internal class ControlledHeatingStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;

        public ControlledHeatingStep(ILogger logger,
                                     Action onStatusChangedAction) : base(logger,
                                                                          new ControlledHeatingData(),
                                                                          VerificationStep.ControlledHeating,
                                                                          onStatusChangedAction)
        {
            _logger = logger;
        }

        /// <summary>
        /// Used only by CloneStep. It chains to the base class's parameterless constructor, so the
        /// copy gets a cloned VerificationStepStatus but no logger, callback or measured data.
        /// </summary>
        private ControlledHeatingStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        /// <summary>
        /// Limit in °C on the absolute value of each sensor's largest deviation. A deviation of
        /// exactly 2.0 still passes because Validate uses a strict greater-than.
        /// </summary>
        public double MaximumAllowedTemperatureDeviation => 2;

        /// <summary>
        /// Null when MeasuredData is not a ControlledHeatingData, as for instances made by the
        /// clone constructor.
        /// </summary>
        private ControlledHeatingData ControlledHeatingData => MeasuredData as ControlledHeatingData;

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            // The order is required: Calculate reads the lists that Measure writes, and Validate
            // reads the deviations that Calculate writes.
            Measure(device, isSimulated);
            Calculate(device.VerificationTemperature, device.DeviceNumber);
            Validate();
        }

        private void Measure(IFieldVerificationDevice device, bool isSimulated)
        {
            // Simulation never calls the device. It loads fixed sample lists and sleeps for the
            // step time.
            if(isSimulated)
            {
                ControlledHeatingData.TemperatureValuesSensor1 = SimulationConstants.ControlledHeatingTemperatureValuesSensor1;
                ControlledHeatingData.TemperatureValuesSensor2 = SimulationConstants.ControlledHeatingTemperatureValuesSensor2;

                Thread.Sleep(SimulationConstants.StepTime);
                return;
            }

            double[] temperatureValuesSensor1;
            double[] temperatureValuesSensor2;
            try
            {
                // CheckDeviceErrorCode turns a return other than NoError into an exception. Both
                // device errors and exceptions thrown by the call itself therefore end up in the
                // catch below.
                CheckDeviceErrorCode("MeasureControlledHeating",
                                     device.MeasureControlledHeating(device.Communication,
                                                                     device.VerificationTemperature,
                                                                     device.TimeAtVerificationTemperature,
                                                                     null,
                                                                     out temperatureValuesSensor1,
                                                                     out temperatureValuesSensor2));
            }
            catch(Exception e)
            {
                _logger?.Log(LogLevel.Error,
                             e,
                             $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - An error occurred while performing the controlled heating test. Trying to stop temperature control.");
                // Heating is stopped before the exception leaves the step. A failure to stop is
                // only logged, and throw; then rethrows the original exception with its stack
                // trace.
                var result = device.StopTemperatureControl(device.Communication);
                if(result != ErrorCode.NoError)
                    _logger?.Log(LogLevel.Error,
                                 $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - An error occurred while trying to stop the temperature control. ErrorCode = {result}");
                throw;
            }

            ControlledHeatingData.TemperatureValuesSensor1 = temperatureValuesSensor1.ToList();
            ControlledHeatingData.TemperatureValuesSensor2 = temperatureValuesSensor2.ToList();
        }

        private void Calculate(double verificationTemperature, int deviceNumber)
        {
            // If either list is empty there is nothing to compare, so the step fails with a
            // FieldVerificationException naming the device number.
            if(ControlledHeatingData.TemperatureValuesSensor1.Any() == false || ControlledHeatingData.TemperatureValuesSensor2.Any() == false)
                throw new FieldVerificationException(
                                                     $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Temperature values not set for device no '{deviceNumber}'.");

            // Calculate deviation sensor 1
            ControlledHeatingData.MaximumTemperatureDeviationSensor1 =
                CalculateMaximumDeviation(ControlledHeatingData.TemperatureValuesSensor1, verificationTemperature);
            _logger.Log(LogLevel.Information,
                        $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Maximum Temperature deviation sensor 1 [°C]: {ControlledHeatingData.MaximumTemperatureDeviationSensor1.ToString(CultureInfo.InvariantCulture)}");

            // Calculate deviation sensor 2
            ControlledHeatingData.MaximumTemperatureDeviationSensor2 =
                CalculateMaximumDeviation(ControlledHeatingData.TemperatureValuesSensor2, verificationTemperature);
            _logger.Log(LogLevel.Information,
                        $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Maximum Temperature deviation sensor 2 [°C]: {ControlledHeatingData.MaximumTemperatureDeviationSensor2.ToString(CultureInfo.InvariantCulture)}");
        }

        private void Validate()
        {
            if(ControlledHeatingData == null)
                return;

            // Deviations are signed, so Math.Abs is needed here. With a limit of 2, -2.3 fails and
            // -1.9 passes. On failure only a log entry is written and Result is left as it was.
            if(Math.Abs(ControlledHeatingData.MaximumTemperatureDeviationSensor1) > MaximumAllowedTemperatureDeviation ||
               Math.Abs(ControlledHeatingData.MaximumTemperatureDeviationSensor2) > MaximumAllowedTemperatureDeviation)
            {
                _logger.Log(LogLevel.Information,
                            $"{EnumExtensions.GetDescription(VerificationStepStatus.Step)} - Measurement outside maximum allowed temperature deviation (+/- {MaximumAllowedTemperatureDeviation})");
                return;
            }

            VerificationStepStatus.Result = VerificationResult.Passed;
        }

        /// <summary>
        /// Returns the deviation with the largest magnitude, keeping its sign, rounded to one
        /// decimal with Math.Round's default banker's rounding. Example: values 78.4, 81.3 and 79.9
        /// against 80 give deviations -1.6, 1.3 and -0.1. Their magnitudes are 1.6, 1.3 and 0.1, so
        /// index 0 wins and -1.6 is returned. On a tie, IndexOf picks the first occurrence.
        /// Calculate ensures the list is not empty, which Max requires.
        /// </summary>
        private double CalculateMaximumDeviation(List<double> measuredValues, double targetValue)
        {
            var deviations = measuredValues.Select(value => value - targetValue).ToList();
            var absValues = deviations.Select(Math.Abs).ToList();
            var indexOfLargestAbsoluteValue = absValues.IndexOf(absValues.Max());
            return Math.Round(deviations[indexOfLargestAbsoluteValue], 1);
        }

        protected override object CloneStep()
        {
            return new ControlledHeatingStep(this);
        }
    }
}
