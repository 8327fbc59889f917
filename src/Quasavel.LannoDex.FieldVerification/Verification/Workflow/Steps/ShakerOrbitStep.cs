/*
 * Runs the shaker orbit check of a field verification. It picks an allowed deviation from the
 * device's target orbit, then reads four orbit values (two sensors, x and y axis each) or
 * simulated ones. It averages them and marks the step Passed when the average lies within that
 * deviation of the target. ExecuteStepInternal fixes the order, since Validate reads both the
 * tolerance set first and the average computed just before it, and all results live in the
 * ShakerOrbitData instance handed to the base class.
 */
using System;
using System.Globalization;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class ShakerOrbitStep : FieldVerificationStepBase
    {
        private readonly ILogger _logger;

        public ShakerOrbitStep(ILogger logger, Action onStatusChangedAction) 
            : base(logger, new ShakerOrbitData(), VerificationStep.ShakerOrbitTest, onStatusChangedAction)
        {
            _logger = logger;
        }

        /// <summary>
        /// Copy constructor used by CloneStep; its body sets only a cloned copy of the step status.
        /// </summary>
        private ShakerOrbitStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        public double AdmissibleDeviationOrbit { get; internal set; }
        /// <summary>
        /// Typed view of the base class's MeasuredData; the public constructor passes a
        /// ShakerOrbitData, so the cast matches there.
        /// </summary>
        private ShakerOrbitData ShakerOrbitData => MeasuredData as ShakerOrbitData;

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            SetAdmissibleDeviationOrbit(device.TargetOrbitInMm);
            Measure(device, isSimulated);
            Calculate();
            Validate(device.TargetOrbitInMm);
        }

        /// <summary>
        /// Tiers the tolerance by target orbit: up to 2 mm gives 0.2, above 2 up to 3 gives 0.3,
        /// and above 3 gives 0.4, so a 2.5 mm target allows 0.3 mm.
        /// </summary>
        private void SetAdmissibleDeviationOrbit(double deviceTargetOrbitInMm)
        {
            if (deviceTargetOrbitInMm <= 2)
            {
                AdmissibleDeviationOrbit = 0.2;
            }

            if (deviceTargetOrbitInMm <= 3 && deviceTargetOrbitInMm > 2)
            {
                AdmissibleDeviationOrbit = 0.3;
            }

            if (deviceTargetOrbitInMm > 3)
            {
                AdmissibleDeviationOrbit = 0.4;
            }
        }

        private void Measure(IFieldVerificationDevice device, bool isSimulated)
        {
            if (isSimulated)
            {
                // Simulation writes the same constant to all four axes and sleeps to mimic the
                // step's duration.
                ShakerOrbitData.MeasuredOrbitInMmSensor1Xaxis = SimulationConstants.MeasuredOrbitInMm;
                ShakerOrbitData.MeasuredOrbitInMmSensor1Yaxis = SimulationConstants.MeasuredOrbitInMm;
                ShakerOrbitData.MeasuredOrbitInMmSensor2Xaxis = SimulationConstants.MeasuredOrbitInMm;
                ShakerOrbitData.MeasuredOrbitInMmSensor2Yaxis = SimulationConstants.MeasuredOrbitInMm;
                System.Threading.Thread.Sleep(SimulationConstants.StepTime);
            }
            else
            {
                // Reads the orbit values the device recorded during shaker initialization; the
                // returned error code goes through CheckDeviceErrorCode before any value is
                // stored.
                var errorCode = device.RequestOrbitValuesFromShakerInitialization(device.Communication,
                    out var shakerInitSensor1XAxis, out var shakerInitSensor1YAxis, out var shakerInitSensor2XAxis,
                    out var shakerInitSensor2YAxis);
                CheckDeviceErrorCode($"RequestOrbitValuesFromShakerInitialization", errorCode);
                
                ShakerOrbitData.MeasuredOrbitInMmSensor1Xaxis = shakerInitSensor1XAxis;
                // Invariant culture keeps a decimal point in the log whatever the machine's
                // locale.
                _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - orbit G1 x axis: {shakerInitSensor1XAxis.ToString(CultureInfo.InvariantCulture)} mm");
                ShakerOrbitData.MeasuredOrbitInMmSensor1Yaxis = shakerInitSensor1YAxis;
                _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - orbit G1 y axis: {shakerInitSensor1YAxis.ToString(CultureInfo.InvariantCulture)} mm");
                ShakerOrbitData.MeasuredOrbitInMmSensor2Xaxis = shakerInitSensor2XAxis;
                _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - orbit G2 x axis: {shakerInitSensor2XAxis.ToString(CultureInfo.InvariantCulture)} mm");
                ShakerOrbitData.MeasuredOrbitInMmSensor2Yaxis = shakerInitSensor2YAxis;
                _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - orbit G2 y axis: {shakerInitSensor2YAxis.ToString(CultureInfo.InvariantCulture)} mm");
            }
        }

        private void Calculate()
        {
            // Plain mean of the four readings, rounded to one decimal with Math.Round's default
            // to-even midpoint rule; 2.94, 3.00, 3.02 and 3.08 sum to 12.04, giving 3.01 and then
            // 3.0.
            ShakerOrbitData.AverageOrbitInMm =
                Math.Round((ShakerOrbitData.MeasuredOrbitInMmSensor1Xaxis +
                            ShakerOrbitData.MeasuredOrbitInMmSensor1Yaxis +
                            ShakerOrbitData.MeasuredOrbitInMmSensor2Xaxis +
                            ShakerOrbitData.MeasuredOrbitInMmSensor2Yaxis) / 4, 1);
            _logger.LogInformation($"{VerificationStepStatus.Step.GetDescription()} - Average orbit [mm]: {ShakerOrbitData.AverageOrbitInMm.ToString(CultureInfo.InvariantCulture)}");
        }

        private void Validate(double deviceTargetOrbitInMm)
        {
            // The target is also rounded to one decimal, and the 0.000001 margin lets a difference
            // equal to the tolerance pass despite floating-point error; with target 3 (tolerance
            // 0.3), an average of 3.3 passes while 3.4 leaves a 0.1 excess and does not. Only
            // Passed is ever set here.
            if (Math.Abs(ShakerOrbitData.AverageOrbitInMm - Math.Round(deviceTargetOrbitInMm, 1)) - AdmissibleDeviationOrbit < 0.000001)
            {
                VerificationStepStatus.Result = VerificationResult.Passed;
            }
        }

        protected override object CloneStep()
        {
            return new ShakerOrbitStep(this);
        }
    }
}
