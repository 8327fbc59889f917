/*
 * Common base for verification steps. It holds the step's status, an optional measured-data object
 * and the status-changed callback. It wraps each subclass's ExecuteStepInternal in start, abort
 * and done bookkeeping. Subclasses fail a step by throwing, often through CheckDeviceErrorCode,
 * and pass it by setting Result to Passed themselves.
 */
using System;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Data.Measurement;
using Quasavel.LannoDex.FieldVerification.Data.Verification;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    internal abstract class FieldVerificationStepBase : IFieldVerificationStep
    {
        private readonly Action _onStatusChangedAction;
        private readonly ILogger _logger;

        internal FieldVerificationStepBase(ILogger logger, MeasuredDataBase measuredData, VerificationStep step,
                                           Action onStatusChangedAction)
        {
            _onStatusChangedAction = onStatusChangedAction;
            _logger = logger;
            MeasuredData = measuredData;
            VerificationStepStatus = new VerificationStepStatus(step);
        }

        /// <summary>
        /// Used by the subclasses' clone constructors. It leaves the logger, the callback and
        /// MeasuredData unset.
        /// </summary>
        internal FieldVerificationStepBase()
        {

        }

        internal MeasuredDataBase MeasuredData { get; }

        public object Clone()
        {
            return CloneStep();
        }

        public VerificationStepStatus VerificationStepStatus { get; internal set; }


        /// <summary>
        /// The callback fires twice per run: once after StepStarted and once in finally, whether
        /// the step succeeded or threw. On an exception the step is marked aborted, the exception
        /// is stored on the status and then rethrown to the caller.
        /// </summary>
        internal void ExecuteStep(IFieldVerificationDevice device, bool isSimulated)
        {
            VerificationStepStatus.StepStarted();
            _onStatusChangedAction?.Invoke();
            _logger.Log(LogLevel.Information, $"Start execution of verification step '{VerificationStepStatus.Step.GetDescription()}'");
            try
            {
                ExecuteStepInternal(device, isSimulated);
            }
            catch(Exception e)
            {
                VerificationStepStatus.StepAborted();
                VerificationStepStatus.Exception = e;
                _logger.Log(LogLevel.Error,
                            $"Verification step '{VerificationStepStatus.Step.GetDescription()}' aborted");
                _logger.Log(LogLevel.Error, $"Exception: {e.Message}");
                throw;
            }
            finally
            {
                // On failure the catch block has already called StepAborted before this runs.
                // StepDone and the result log are meant only for a step that finished without
                // throwing.
                if(VerificationStepStatus.Status != Status.Aborted)
                {
                    VerificationStepStatus.StepDone();
                    _logger.Log(LogLevel.Information, $"Complete execution of verification step '{VerificationStepStatus.Step.GetDescription()}'");
                    _logger.Log(LogLevel.Information, $"Verification result: {VerificationStepStatus.Result}");
                }

                _onStatusChangedAction?.Invoke();
            }
        }

        /// <summary>
        /// Turns any code other than NoError into a logged
        /// DeviceFunctionCallNotSuccessfulException. Callers can therefore chain device calls and
        /// stop at the first failure. Enum.GetName returns null for an undefined value, which shows
        /// as empty quotes in the log.
        /// </summary>
        internal void CheckDeviceErrorCode(string functionName, ErrorCode errorCode)
        {
            if(errorCode == ErrorCode.NoError)
                return;

            _logger.Log(LogLevel.Error,
                        $"Device function call '{functionName}' not successful; returns with error code '{Enum.GetName(typeof(ErrorCode), errorCode)}'");
            throw new DeviceFunctionCallNotSuccessfulException(functionName, errorCode);
        }

        protected abstract void ExecuteStepInternal(IFieldVerificationDevice device, bool isSimulated);
        protected abstract object CloneStep();
    }
}
