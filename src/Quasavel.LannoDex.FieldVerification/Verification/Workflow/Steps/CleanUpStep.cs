/*
 * Finishes a device's verification run. It restores the hardware temperature limit and opens the
 * plate lock, then either stops shaking and temperature control when aborted, or writes the
 * overall result, time, temperature and orbit to the device. Device errors are logged rather than
 * thrown, so each action is still attempted after an earlier one fails. In simulation it only
 * sleeps for StepTime and reports Passed.
 */
using System;
using System.Globalization;
using System.Linq;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal class CleanUpStep : FieldVerificationStepBase
    {
        /// <summary>
        /// True when created by ExecuteAbort, false when created by ExecutePostProcessing.
        /// </summary>
        private readonly bool _isAborted;
        private readonly ILogger _logger;
        /// <summary>
        /// Replaces a stored initial limit of 0 or below, so an unset double of 0 becomes 100.
        /// </summary>
        private const double DefaultHardwareSecurityTemperature = 100; // if InitialHardwareSecurityTemperature is not set

        internal CleanUpStep(ILogger logger, Action onStatusChangedAction, bool isAborted) : base(logger, null, VerificationStep.CleanUp, onStatusChangedAction)
        {
            _logger = logger;
            _isAborted = isAborted;
        }

        /// <summary>
        /// The clone path copies only the step status; the logger and the abort flag keep their
        /// default values.
        /// </summary>
        private CleanUpStep(IFieldVerificationStep instance)
        {
            VerificationStepStatus = (Data.Verification.VerificationStepStatus) instance.VerificationStepStatus.Clone();
        }

        protected override void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated)
        {
            if (isSimulated)
            {
                // Simulation makes no device call and always passes after the pause.
                System.Threading.Thread.Sleep(SimulationConstants.StepTime);
                VerificationStepStatus.Result = VerificationResult.Passed;
                return;
            }

            // reset HW temperature limit
            var hardwareSecurityTemperature = device.InitialHardwareSecurityTemperature;
            if (hardwareSecurityTemperature <= 0) // if ISTL was not read successfully because STCP was too high
                hardwareSecurityTemperature = DefaultHardwareSecurityTemperature;

            // Each device result here is compared with NoError only to choose the log message.
            if (device.SetHardwareTemperatureLimit(device.Communication, hardwareSecurityTemperature) == ErrorCode.NoError)
            {
                _logger.LogInformation(string.Format("Reset hardware temperature limit to {0}°C of device '{1}' with serial number '{2}'.",
                    $"{Convert.ToString(hardwareSecurityTemperature, CultureInfo.InvariantCulture)}", device.DeviceNumber, device.SerialNumber));
            }
            else
            {
                _logger.LogError(string.Format("Could not reset the hardware temperature limit of device '{0}' with serial number '{1}'.", device.DeviceNumber, device.SerialNumber));
            }

            // open plate lock
            if (device.SetPlateLock(device.Communication, PlateLock.Open) != ErrorCode.NoError)
            {
                _logger.LogError(string.Format("Could not open plate lock of '{0}' with serial number '{1}'.", device.DeviceNumber, device.SerialNumber));
            }

            // Aborted runs stop the shaker and temperature control and write no verification data.
            if (_isAborted)
            {
                // turn off shaking
                var errorCode = device.StopShaker(device.Communication);
                if (errorCode != ErrorCode.NoError)
                    _logger.LogError(string.Format("Could not stop shaking of '{0}' with serial number '{1}'.", device.DeviceNumber, device.SerialNumber));
                errorCode = device.StopTemperatureControl(device.Communication);
                if (errorCode != ErrorCode.NoError)
                    _logger.LogError(string.Format("Could not stop temperature control of '{0}' with serial number '{1}'.", device.DeviceNumber, device.SerialNumber));
            }

            // update the verification data
            else
            {
                // step results OK, if no failed state detected
                var verificationResult = device.FieldVerificationSteps.Any(s => s.VerificationStepStatus.Result==VerificationResult.Failed) ? 0 : 1;
                // the data was recorded at the end of controlled heating step
                var time = device.FieldVerificationSteps.Last().VerificationStepStatus.TimeFinished;
                // The result is 0 when any step is marked Failed, otherwise 1, and the time comes
                // from the last step in the list. A null time skips the write without error, and
                // the success log below still runs.
                if (time != null && device.SetVerificationData(device.Communication, (DateTime)time, verificationResult,
                        device.VerificationTemperature, device.TargetOrbitInMm) != ErrorCode.NoError)
                {
                    _logger.LogError(string.Format("Could not set verification data on '{0}' with serial number '{1}'.", device.DeviceNumber, device.SerialNumber));
                    // A failed write returns before Result is set to Passed. Failures in the
                    // earlier calls were only logged and do not prevent Passed.
                    return;
                }

                _logger.LogInformation(string.Format("The following verification settings are stored on device '{0}' with serial number '{1}': final status: {2}, time: {3}, temperature: {4}, orbit: {5} ", device.DeviceNumber, 
                    device.SerialNumber, verificationResult, time, device.VerificationTemperature, device.TargetOrbitInMm));
            }
            // everything seems to be successful
            VerificationStepStatus.Result = VerificationResult.Passed;
        }

        protected override object CloneStep()
        {
            return new CleanUpStep(this);
        }
    }
}
