/*
 * Wraps one device for field verification. Construction asks the device to validate its generation
 * and reads its serial number. After that, SetFieldVerificationSteps builds the ordered step list,
 * ExecuteVerification runs it, and ExecuteAbort or ExecutePostProcessing finishes with a clean-up
 * step. Every real device call goes through CheckDeviceErrorCode, which turns any code other than
 * NoError into a logged DeviceFunctionCallNotSuccessfulException. When the simulation flag is set,
 * device calls are skipped and values come from SimulationConstants instead. Steps receive this
 * instance itself, and the clean-up step reads its properties such as VerificationTemperature,
 * TargetOrbitInMm and InitialHardwareSecurityTemperature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.EventArgs;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Verification.Workflow;
using Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification
{
    /// <summary>
    /// Cloneable so that a copy can carry the serial number and step states without the
    /// communication link.
    /// </summary>
    internal class FieldVerificationDevice : Device, IFieldVerificationDevice, ICloneable
    {
        /// <summary>
        /// Set once per instance; ExecuteVerification passes it on to each step it runs, so
        /// simulation applies to the whole run.
        /// </summary>
        private readonly bool _isSimulated;
        private readonly ILogger _logger;
        /// <summary>
        /// Handed to every step except the preparation step, which gets null, and to both kinds of
        /// clean-up step.
        /// </summary>
        private readonly Action _onStatusChangedAction;

        /// <summary>
        /// These get-only properties have initializers, so the values are fixed for every instance.
        /// </summary>
        public int TimeAtVerificationTemperature { get; } = 30;
        public int HeatingTimeForHeatingCurve { get; } = 121;
        public int PowerInWattForHeatingCurve { get; } = 80;

        /// <summary>
        /// All three constructors run the same sequence: store the logger, communication, callback
        /// and flag, subscribe to trace messages, validate the device, then read the serial number.
        /// Either device call can throw DeviceFunctionCallNotSuccessfulException out of the
        /// constructor.
        /// </summary>
        internal FieldVerificationDevice(ILogger logger, int canNode, int deviceNumber, ICommunication communication,
            Action onStatusChangedAction, bool isSimulated) : base(canNode, deviceNumber)
        {
            _logger = logger;
            // This assignment, like _isSimulated, has to come before ValidateDevice and
            // GetSerialNumberOfDevice, because both read them. A null communication is rejected at
            // once.
            Communication = communication ?? throw new ArgumentNullException(nameof(communication));
            _onStatusChangedAction = onStatusChangedAction;
            _isSimulated = isSimulated;

            // Subscribed before the device calls below, so that trace messages raised during them
            // reach the logger.
            TraceMessage += LogDeviceTraceMessage;

            // validate the device
            ValidateDevice();

            // update the serial number
            SerialNumber = GetSerialNumberOfDevice();
        }
        
        /// <summary>
        /// Same sequence as the first constructor, with the USB serial and product numbers passed
        /// on to the base.
        /// </summary>
        internal FieldVerificationDevice(ILogger logger, int canNode, int deviceNumber, string usbSerialNumber, int usbProductNumber,
            ICommunication communication, Action onStatusChangedAction, bool isSimulated) : base(canNode, deviceNumber, usbSerialNumber, usbProductNumber)
        {
            _logger = logger;
            Communication = communication ?? throw new ArgumentNullException(nameof(communication));
            _onStatusChangedAction = onStatusChangedAction;
            _isSimulated = isSimulated;

            TraceMessage += LogDeviceTraceMessage;

            // validate the device
            ValidateDevice();

            // update the serial number
            SerialNumber = GetSerialNumberOfDevice();
        }

        /// <summary>
        /// Same sequence, for a device addressed through a periphery box node with a given protocol
        /// type.
        /// </summary>
        internal FieldVerificationDevice(ILogger logger, int peripheryBoxNode, int canNode, int deviceNumber, ProtocolType protocolType,
            ICommunication communication, Action onStatusChangedAction, bool isSimulated)
            : base(peripheryBoxNode, canNode, deviceNumber, protocolType)
        {
            _logger = logger;
            Communication = communication ?? throw new ArgumentNullException(nameof(communication));
            _onStatusChangedAction = onStatusChangedAction;
            _isSimulated = isSimulated;

            TraceMessage += LogDeviceTraceMessage;

            // validate the device
            ValidateDevice();

            // update the serial number
            SerialNumber = GetSerialNumberOfDevice();
        }

        // we need a special constructor for cloning a FieldVerificationDevice since the Communication interface used
        // can depend on the local virtual COM port
        private FieldVerificationDevice(int canNode, int deviceNumber, string serialNumber, 
            List<FieldVerificationStepBase> fieldVerificationSteps, bool isSimulated) : base(canNode, deviceNumber)
        {
            // Each step is copied through its own Clone method into a new list, so the copy does
            // not share the original list.
            var fieldVerificationStepsClone = new List<IFieldVerificationStep>();
            foreach (var step in fieldVerificationSteps)
            {
                fieldVerificationStepsClone.Add((IFieldVerificationStep)step.Clone());
            }
            // The copy receives only the device identity, serial number, step states and
            // simulation flag. It gets no logger, no communication and no status callback.
            FieldVerificationSteps = fieldVerificationStepsClone.Cast<FieldVerificationStepBase>().ToList();

            SerialNumber = serialNumber;
            _isSimulated = isSimulated;
        }

        /// <summary>
        /// Read only in SetFieldVerificationSteps. At 70 or below a cool-down step is included, and
        /// at 71 it is not, so VerificationTemperature must be set before that call.
        /// </summary>
        private bool CoolDownRequired => VerificationTemperature <= 70;

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns>Returns a copy of the class</returns>
        public object Clone()
        {
            // communication is the same for all devices of one type and does not need to be cloned
            return new FieldVerificationDevice(CanNode, DeviceNumber, SerialNumber, FieldVerificationSteps, _isSimulated);
        }

        public string SerialNumber { get; set; }

        public ICommunication Communication { get; }

        public string TemperatureSensor1SerialNumber { get; set; }

        public string TemperatureSensor2SerialNumber { get; set; }

        public double TargetOrbitInMm { get; set; }

        public int TargetFrequencyInRpm => 1000;

        public string PartNumber { get; set; }

        public string SmartAdapterPartNumber { get; set; }

        public string SmartAdapterSerialNumber { get; set; }

        public double StartTemperatureForHeatingCurve =>
            35; // does not need to be exact; if it is too high then it will be handled by the verification software

        /// <summary>
        /// CleanUpStep restores this limit. A value of zero or below makes it use its own default
        /// instead.
        /// </summary>
        public double InitialHardwareSecurityTemperature { get; set; }
        
        public double MaximalTemperatureBeforeStartOfVerification => 35; // if temperature is too high, the verification of this device is skipped

        /// <summary>
        /// Stays null until SetFieldVerificationSteps or the clone constructor fills it.
        /// ExecuteVerification and ExecuteAbort iterate it directly.
        /// </summary>
        public List<FieldVerificationStepBase> FieldVerificationSteps { get; internal set; }

        public double VerificationTemperature { get; internal set; }

        /// <summary>
        /// Any error code other than NoError throws in CheckDeviceErrorCode rather than being
        /// returned, so a caller only ever receives NoError.
        /// </summary>
        public ErrorCode GetSmartAdapterData(out int partNumber, out int serialNumber, out int weight)
        {
            if (_isSimulated)
            {
                // The constant is a string and is parsed here, so it must remain a valid integer.
                partNumber = int.Parse(SimulationConstants.SmartAdapterPartNumber);
                weight = SimulationConstants.SmartAdapterWeight;
                serialNumber = SimulationConstants.SmartAdapterSerialNumber;

                return ErrorCode.NoError;
            }
            var result = GetSmartAdapterData(Communication, out partNumber, out serialNumber, out weight);

            CheckDeviceErrorCode(nameof(GetSmartAdapterData), result);

            return result;
        }

        /// <summary>
        /// Fills four parallel arrays of verification records. On the device path, an error throws
        /// through CheckDeviceErrorCode.
        /// </summary>
        public void GetVerificationData(out DateTime[] verificationDates, out int[] verificationStatus, out double[] verificationTemperatures, out double[] verificationOrbits)
        {
            if (_isSimulated)
            {
                var verificationDatesList = new List<DateTime> { SimulationConstants.LastVerificationDate };
                var verificationStatusList = new List<int> { 1 };
                var verificationTemperaturesList = new List<double> { SimulationConstants.LastVerificationTemperature };
                var verificationOrbitList = new List<double> { SimulationConstants.TargetOrbitInMm };

                // In simulation, the run just completed is inserted at index 0 only once every
                // step reports finished. After a full run, each array holds the current record
                // first and the simulated earlier record second.
                if (FieldVerificationSteps != null && FieldVerificationSteps.All(s => s.VerificationStepStatus.StepFinished))
                {
                    // copy the last verification data to the new values
                    var lastVerificationTime = FieldVerificationSteps.Last().VerificationStepStatus.TimeFinished;
                    if (lastVerificationTime != null)
                        verificationDatesList.Insert(0, (DateTime)lastVerificationTime);
                    // Status is 1 only when every step passed, otherwise 0.
                    verificationStatusList.Insert(0, FieldVerificationSteps.All(s => s.VerificationStepStatus.Result == Enumerations.VerificationResult.Passed) ? 1 : 0);
                    verificationTemperaturesList.Insert(0, VerificationTemperature);
                    verificationOrbitList.Insert(0, TargetOrbitInMm);
                }

                verificationStatus = verificationStatusList.ToArray();
                verificationTemperatures = verificationTemperaturesList.ToArray();
                verificationDates = verificationDatesList.ToArray();
                verificationOrbits = verificationOrbitList.ToArray();
            }
            else
            {
                var result = GetVerificationData(Communication, out verificationDates,
                    out verificationStatus, out verificationTemperatures, out verificationOrbits);

                CheckDeviceErrorCode(nameof(GetVerificationData), result);
            }
        }

        /// <summary>
        /// Skipped in simulation. Otherwise, a failed generation check throws, which ends
        /// construction.
        /// </summary>
        private void ValidateDevice()
        {
            if (_isSimulated)
                return;

            var result = ValidateDeviceGeneration(Communication);

            CheckDeviceErrorCode(nameof(ValidateDeviceGeneration), result);
        }

        /// <summary>
        /// The null-conditional call covers clones, which carry no logger.
        /// </summary>
        private void LogDeviceTraceMessage(object sender, TraceMessageEventArgs e)
        {
            _logger?.LogInformation(e.Message);
        }

        /// <summary>
        /// Runs the steps in list order on the calling thread. Cancellation is checked only between
        /// steps, so a step that is already running completes before the loop stops.
        /// </summary>
        internal void ExecuteVerification(System.Threading.CancellationTokenSource tokenSource, ILogger logger)
        {
            logger?.LogInformation(string.Format("The verification of {0} started", DeviceNumber));
            try
            {
                foreach (var step in FieldVerificationSteps)
                {
                    if (tokenSource.Token.IsCancellationRequested)
                        break;
                    step.ExecuteStep(this, _isSimulated);
                }
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, string.Format("The verification of device '{0}' aborted.", DeviceNumber));
                // Cancelling the passed source also signals anything else watching the same token.
                // The failure is then rethrown as OperationCanceledException, with the original
                // exception kept as the inner one.
                tokenSource.Cancel();

                // we throw the exception again to be able to report the error
                throw new OperationCanceledException(ex.Message, ex);
            }
            logger?.LogInformation(string.Format("The verification of device '{0}' finished", DeviceNumber));
        }

        /// <summary>
        /// Marks every step aborted, including one interrupted mid-run, then runs clean-up in
        /// aborted mode. Exceptions from clean-up are logged here and do not reach the caller.
        /// </summary>
        internal void ExecuteAbort(bool isSimulated)
        {
            try
            {
                // if an error has occurred, the current step was not completed and needs to be finished as aborted as well
                FieldVerificationSteps.ForEach(step => step.VerificationStepStatus.StepAborted());

                var cleanUpStep = new CleanUpStep(_logger, _onStatusChangedAction, true);
                cleanUpStep.ExecuteStep(this, isSimulated);
            }
            catch (Exception)
            {
                _logger.LogError(string.Format("Clean up for device no {0} with serial no {1} can not be executed successfully.", DeviceNumber, SerialNumber));
            }
        }
        
        /// <summary>
        /// Runs clean-up in normal mode, which writes the overall result to the device. Failures
        /// are logged, not thrown.
        /// </summary>
        internal void ExecutePostProcessing(bool isSimulated)
        {
            try
            {
                var cleanUpStep = new CleanUpStep(_logger, _onStatusChangedAction, false);
                cleanUpStep.ExecuteStep(this, isSimulated);
            }
            catch (Exception)
            {
                _logger.LogError(string.Format("Clean up for device no {0} with serial no {1} can not be executed successfully.", DeviceNumber, SerialNumber));
            }
        }

        /// <summary>
        /// A simulated device gets a prefix plus its number, for example device 3 becomes sim_3.
        /// </summary>
        private string GetSerialNumberOfDevice()
        {
            if (_isSimulated)
                return "sim_" + DeviceNumber;

            var result = GetSerialNumber(Communication, out string serialNumber);
            CheckDeviceErrorCode(nameof(GetSerialNumber), result);
            return serialNumber;
        }

        /// <summary>
        /// NoError returns silently. Any other code is logged by its enum name and thrown, so code
        /// after a call to this method can assume success.
        /// </summary>
        private void CheckDeviceErrorCode(string functionName, ErrorCode errorCode)
        {
            if (errorCode == ErrorCode.NoError) return;

            _logger.LogError($"Device function call '{functionName}' not successful; returns with error code '{Enum.GetName(typeof(ErrorCode), errorCode)}'");
            throw new DeviceFunctionCallNotSuccessfulException(functionName, errorCode);
        }

        /// <summary>
        /// Builds this sequence: preparation, orbit, speed, heating curve, an optional cool-down,
        /// then controlled heating. It replaces any existing list, together with that list's step
        /// states.
        /// </summary>
        internal void SetFieldVerificationSteps()
        {
            // NOTE: changing the order of the steps is not recommended but should be possible since no connection should exist between the different steps

            var fieldVerificationSteps = new List<FieldVerificationStepBase>
            {
                new PreparationStep(_logger, null),
                new ShakerOrbitStep(_logger, _onStatusChangedAction),
                new ShakerSpeedStep(_logger, _onStatusChangedAction),
                new HeatingCurveStep(_logger, _onStatusChangedAction)
            };

            // Cool-down is inserted between the heating curve and controlled heating only when
            // CoolDownRequired holds at the time of this call.
            if (CoolDownRequired)
                fieldVerificationSteps.Add(new CoolDownStep(_logger, _onStatusChangedAction));

            fieldVerificationSteps.Add(new ControlledHeatingStep(_logger, _onStatusChangedAction));

            FieldVerificationSteps = fieldVerificationSteps;
        }
    }
}
