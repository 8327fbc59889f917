/*
 * Turns finished verification data into report data. ConvertVerificationDataForReport copies the
 * instrument metadata and hands the device list to ConvertVerificationResultsForReport. That
 * method builds one device entry per device from the first speed, orbit, controlled heating and
 * heating curve step it finds. Each per-step helper pairs the step's measured values and result
 * with the limits and targets held by the step or the device, and ConvertVerificationResultToBool
 * maps the step result to a pass flag. The class keeps no state, so its methods can be called in
 * any order.
 */
using System.Collections.Generic;
using System.Linq;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Data.Report;
using Quasavel.LannoDex.FieldVerification.Data.Verification;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Quasavel.LannoDex.FieldVerification.Verification;
using Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps;

namespace Quasavel.LannoDex.FieldVerification.Converter
{
    internal class VerificationDataConverter
    {
        /// <summary>
        /// Passes raw values on; the date, the ambient temperature and the reason text are
        /// formatted and shortened by the FieldVerificationReportData constructor, not here.
        /// </summary>
        public FieldVerificationReportData ConvertVerificationDataForReport(FieldVerificationData fieldVerificationData, List<FieldVerificationDevice> fieldVerificationDevices, string reportFileName,
                                                                             bool isIvdSystem, bool isSimulated)
        {
            return new FieldVerificationReportData(
                fieldVerificationData.InstrumentName,
                fieldVerificationData.InstrumentSerialNumber,
                fieldVerificationData.UserSoftwareVersion,
                fieldVerificationData.DateOfVerification,
                fieldVerificationData.Location,
                fieldVerificationData.ReasonOfVerification,
                fieldVerificationData.AmbientTemperatureInCelsius,
                fieldVerificationData.Operator,
                reportFileName,
                isIvdSystem,
                ConvertVerificationResultsForReport(fieldVerificationDevices), isSimulated);
        }

        /// <summary>
        /// Keeps the input order and yields one entry per device, so an empty device list gives an
        /// empty result list.
        /// </summary>
        private List<DeviceVerificationReportData> ConvertVerificationResultsForReport(List<FieldVerificationDevice> fieldVerificationDevices)
        {
            List<DeviceVerificationReportData> verificationReportData = new List<DeviceVerificationReportData>();
            foreach (FieldVerificationDevice device in fieldVerificationDevices)
            {
                // These stay null when a device has no step of that kind, and the null goes into
                // the device entry as is.
                SpeedTestReportData speedTestReportData = null;
                OrbitTestReportData orbitTestReportData = null;
                ControlledHeatingReportData controlledHeatingReportData = null;
                HeatingCurveReportData heatingCurveReportData = null;

                // Only the first step whose status names this step kind is used; if none exists,
                // or that step is not a ShakerSpeedStep, the pattern fails and the speed data
                // stays null.
                if (device.FieldVerificationSteps.FirstOrDefault(s => s.VerificationStepStatus.Step == VerificationStep.ShakerSpeedTest) is ShakerSpeedStep speedStep)
                {
                    // The admissible deviation comes from the step, while the target is the
                    // device's integer rpm value widened to double.
                    speedTestReportData = ConvertSpeedTestResultForReport(speedStep.MeasuredData as ShakerSpeedData, speedStep.VerificationStepStatus, speedStep.AdmissibleDeviationFrequency,
                                                                          device.TargetFrequencyInRpm);
                }

                if (device.FieldVerificationSteps.FirstOrDefault(s => s.VerificationStepStatus.Step == VerificationStep.ShakerOrbitTest) is ShakerOrbitStep orbitStep)
                {
                    orbitTestReportData = ConvertOrbitTestResultForReport(orbitStep.MeasuredData as ShakerOrbitData, orbitStep.VerificationStepStatus, orbitStep.AdmissibleDeviationOrbit,
                                                                          device.TargetOrbitInMm);
                }

                // Unlike the shaker tests, this step pulls several values from the device: the
                // verification temperature, the hold time and both sensor serial numbers. The
                // deviation limit comes from the step.
                if (device.FieldVerificationSteps.FirstOrDefault(s => s.VerificationStepStatus.Step == VerificationStep.ControlledHeating) is ControlledHeatingStep controlledHeatingStep)
                {
                    controlledHeatingReportData = ConvertControlledHeatingForReport(controlledHeatingStep.MeasuredData as ControlledHeatingData, controlledHeatingStep.VerificationStepStatus,
                                                                                    device.VerificationTemperature,
                                                                                    device.TimeAtVerificationTemperature, device.TemperatureSensor1SerialNumber, device.TemperatureSensor2SerialNumber,
                                                                                    controlledHeatingStep.MaximumAllowedTemperatureDeviation);
                }

                // The heating time comes from the device, and the limit on the average deviation
                // comes from the step.
                if (device.FieldVerificationSteps.FirstOrDefault(s => s.VerificationStepStatus.Step == VerificationStep.HeatingCurveTest) is HeatingCurveStep heatingCurveStep)
                {
                    heatingCurveReportData = ConvertHeatingCurveTestResultsForReport(heatingCurveStep.MeasuredData as HeatingCurveData, heatingCurveStep.VerificationStepStatus,
                                                                                     device.HeatingTimeForHeatingCurve, heatingCurveStep.AdmissibleAverageTemperatureDeviation);
                }

                // The overall flag checks every step of the device, including steps with no report
                // section such as preparation or cool down, and needs each one to be Passed. A
                // device with no steps counts as passed, because All returns true on an empty
                // list.
                verificationReportData.Add(new DeviceVerificationReportData(
                                               device.SerialNumber,
                                               device.PartNumber,
                                               speedTestReportData,
                                               orbitTestReportData,
                                               controlledHeatingReportData,
                                               heatingCurveReportData,
                                               device.FieldVerificationSteps.All(s => s.VerificationStepStatus.Result == VerificationResult.Passed),
                                               device.SmartAdapterPartNumber,
                                               device.SmartAdapterSerialNumber));
            }

            return verificationReportData;
        }

        /// <summary>
        /// Rounding to whole rpm happens in SpeedTestReportData; only the average frequency from
        /// the measured data is used, not the single readings.
        /// </summary>
        private SpeedTestReportData ConvertSpeedTestResultForReport(ShakerSpeedData speedData, VerificationStepStatus verificationStepStatus, double admissibleDeviationFrequency, double targetFrequencyInRpm)
        {
            return new SpeedTestReportData(
                ConvertVerificationResultToBool(verificationStepStatus.Result),
                targetFrequencyInRpm,
                speedData.AverageFrequencyInRpm,
                admissibleDeviationFrequency);
        }

        /// <summary>
        /// Only the average orbit reaches the report; the per-sensor axis values stay in the
        /// measured data.
        /// </summary>
        private OrbitTestReportData ConvertOrbitTestResultForReport(ShakerOrbitData orbitData, VerificationStepStatus verificationStepStatus, double admissibleDeviationOrbit, double targetOrbitInMm)
        {
            return new OrbitTestReportData(
                ConvertVerificationResultToBool(verificationStepStatus.Result),
                targetOrbitInMm,
                orbitData.AverageOrbitInMm,
                admissibleDeviationOrbit);
        }

        /// <summary>
        /// The report constructor takes the temperature, the hold time and the limit before the two
        /// sensor deviations, and the serial numbers last, so its argument order differs from this
        /// method's parameter order.
        /// </summary>
        private ControlledHeatingReportData ConvertControlledHeatingForReport(ControlledHeatingData heatingData, VerificationStepStatus verificationStepStatus, double verificationTemperature,
                                                                               double timeAtVerificationTemperature, string serialNumberTempSensor1, string serialNumberTempSensor2,
                                                                               double temperatureDeviationSpecification)
        {
            return new ControlledHeatingReportData(
                ConvertVerificationResultToBool(verificationStepStatus.Result),
                verificationTemperature,
                timeAtVerificationTemperature,
                temperatureDeviationSpecification,
                heatingData.MaximumTemperatureDeviationSensor1,
                heatingData.MaximumTemperatureDeviationSensor2,
                serialNumberTempSensor1,
                serialNumberTempSensor2);
        }

        /// <summary>
        /// The reference and average temperature lists are handed on as they are, while the
        /// per-sensor series are left out of the report.
        /// </summary>
        private HeatingCurveReportData ConvertHeatingCurveTestResultsForReport(HeatingCurveData heatingCurveData, VerificationStepStatus verificationStepStatus, int heatingTimeForHeatingCurve,
                                                                               double admissibleAverageTemperatureDeviation)
        {
            return new HeatingCurveReportData(
                ConvertVerificationResultToBool(verificationStepStatus.Result),
                heatingCurveData.ReferenceTemperatureValues,
                heatingCurveData.AverageTemperatureValues,
                heatingCurveData.AverageTemperatureDeviation,
                heatingTimeForHeatingCurve,
                admissibleAverageTemperatureDeviation);
        }

        /// <summary>
        /// Anything other than Failed counts as passed; with the two enum members this means Passed
        /// maps to true and Failed to false.
        /// </summary>
        private bool ConvertVerificationResultToBool(VerificationResult result)
        {
            return result != VerificationResult.Failed;
        }
    }
}
