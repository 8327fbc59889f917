/*
 * Tracks the progress and outcome of a field verification run over several devices, each made of
 * ordered verification steps. VerificationStepStatus moves one step from Pending to InProgress and
 * then to Done or Aborted, and records its start and finish times. Hhs3GVerificationStatus rolls
 * the step states of one device up into a device status and result, and FieldVerificationStatus
 * rolls the devices up the same way. Both roll-ups work on cloned steps, so a status object is
 * unaffected by later changes to the step objects it was built from. FieldVerificationData holds
 * the run's context, such as operator, location and ambient temperature.
 */
using System;
using System.Linq;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Quasavel.LannoDex.FieldVerification.Verification;

namespace Quasavel.LannoDex.FieldVerification.Data.Verification
{
    /// <summary>
    /// Immutable record of the run's context. Values are stored exactly as passed, with no check
    /// for null or range.
    /// </summary>
    internal class FieldVerificationData
    {
        public FieldVerificationData(double ambientTemperatureInCelsius, DateTime dateOfVerification, string instrumentName,
            string instrumentSerialNumber, string location, string operatorName, string userSoftwareVersion, string reasonOfVerification)
        {
            AmbientTemperatureInCelsius = ambientTemperatureInCelsius;
            DateOfVerification = dateOfVerification;
            InstrumentName = instrumentName;
            InstrumentSerialNumber = instrumentSerialNumber;
            Location = location;
            // The operatorName argument becomes the Operator property.
            Operator = operatorName;
            UserSoftwareVersion = userSoftwareVersion;
            ReasonOfVerification = reasonOfVerification;
        }

        public double AmbientTemperatureInCelsius { get; }
        public DateTime DateOfVerification { get; }
        public string InstrumentName { get; }
        public string InstrumentSerialNumber { get; }
        public string Location { get; }
        public string Operator { get; }
        public string ReasonOfVerification { get; }
        public string UserSoftwareVersion { get; }        
    }

    /// <summary>
    /// Run-level view over all devices. Status and Result are computed again on every read from the
    /// device array, never stored.
    /// </summary>
    public class FieldVerificationStatus  : IHasVerificationResult, ICloneable
    {
        /// <summary>
        /// Used only by Clone. It takes an array that is already a deep copy, so it stores it
        /// without copying again.
        /// </summary>
        private FieldVerificationStatus(Hhs3GVerificationStatus[] hhs3GVerificationStatus)
        {
            Hhs3GVerificationStatus = hhs3GVerificationStatus;
        }

        /// <summary>
        /// Built from the live devices. Each device's step statuses are cloned through
        /// Hhs3GVerificationStatus, so later step updates do not reach this object.
        /// </summary>
        internal FieldVerificationStatus(System.Collections.Generic.List<FieldVerificationDevice> devices)
        {
            Hhs3GVerificationStatus = GetStatusOfDevices(devices);
        }

        public Hhs3GVerificationStatus[] Hhs3GVerificationStatus { get; }

        public Status Status
        {
            get
            {
                // Precedence: any aborted device wins, then all Done, then all Pending. Any other
                // mix reports InProgress, e.g. one Done device and one Pending device. All is true
                // on an empty array, so a run with no devices reports Done.
                if (Hhs3GVerificationStatus.Any(hhs => hhs.Status == Status.Aborted))
                {
                    return Status.Aborted;
                }

                if (Hhs3GVerificationStatus.All(hhs => hhs.Status == Status.Done))
                {
                    return Status.Done;
                }

                if (Hhs3GVerificationStatus.All(hhs => hhs.Status == Status.Pending))
                {
                    return Status.Pending;
                }

                return Status.InProgress;
            }
        }
        public object Clone()
        {
            // Deep copy: each device status is cloned, which clones its steps again, so the copy
            // shares no mutable step objects with the original.
            var devices = new Hhs3GVerificationStatus[Hhs3GVerificationStatus.Length];

            for (int i = 0; i < Hhs3GVerificationStatus.Length; i++)
            {
                devices[i] = (Hhs3GVerificationStatus)Hhs3GVerificationStatus[i].Clone();
            }

            return new FieldVerificationStatus(devices);
        }
        public VerificationResult Result
        {
            get
            {
              
                // A single failed device fails the whole run; an empty array reports Passed. Steps
                // start with Result Failed, so the run reads Failed until every step's result has
                // been changed.
                if (Hhs3GVerificationStatus.Any(hhs => hhs.Result == VerificationResult.Failed))
                {
                    return VerificationResult.Failed;
                }

                return VerificationResult.Passed;
            }
        }

        private Hhs3GVerificationStatus[] GetStatusOfDevices(System.Collections.Generic.List<FieldVerificationDevice> devices)
        {
            var statusOfDevices = new System.Collections.Generic.List<Hhs3GVerificationStatus>();

            // Keeps device order. Each entry carries the device number, the serial number and the
            // statuses of that device's steps in step order.
            foreach (var device in devices)
            {
                   statusOfDevices.Add(new Hhs3GVerificationStatus(device.DeviceNumber, device.SerialNumber,
                    device.FieldVerificationSteps.Select(step => step.VerificationStepStatus).ToArray()));
            }

            return statusOfDevices.ToArray();
        }
    }

    public class Hhs3GVerificationStatus : ICloneable, IHasVerificationResult
    {        
        public Hhs3GVerificationStatus(int deviceNumber, string serialNumberHhs, VerificationStepStatus[] steps)
        {
            DeviceNumber = deviceNumber;
            SerialNumberHhs = serialNumberHhs;
            // Each step is cloned, so changes the caller makes to its step objects after
            // construction are not seen here. A null steps array throws when Length is read.
            var setpsDeepCopy = new VerificationStepStatus[steps.Length];

            for (int i = 0; i < steps.Length; i++)
            {
                setpsDeepCopy[i] = (VerificationStepStatus)steps[i].Clone();
            }

            Steps = setpsDeepCopy;
        }

        public int DeviceNumber { get; }        
        public string SerialNumberHhs { get; }
        public VerificationStepStatus[] Steps
        {
            get; protected set;
        }
        public Status Status
        {
            get
            {
                // Same precedence as the run-level status: Aborted first, then all Done, then all
                // Pending, otherwise InProgress. A device with no steps reads as Done.
                if (Steps.Any(hhs => hhs.Status == Status.Aborted))
                {
                    return Status.Aborted;
                }

                if (Steps.All(hhs => hhs.Status == Status.Done))
                {
                    return Status.Done;
                }

                if (Steps.All(hhs => hhs.Status == Status.Pending))
                {
                    return Status.Pending;
                }

                return Status.InProgress;
            }
        }
        public object Clone()
        {                   
            // Passing the current Steps to the public constructor makes it clone every step again,
            // which gives an independent deep copy.
            return new Hhs3GVerificationStatus(DeviceNumber, SerialNumberHhs, Steps);
        }
        public VerificationResult Result
        {
            get
            {
                // One failed step fails the device; no steps means Passed.
                if (Steps.Any(hhs => hhs.Result == VerificationResult.Failed))
                {
                    return VerificationResult.Failed;
                }

                return VerificationResult.Passed;
            }
        }
    }

    /// <summary>
    /// Mutable state of one step. StepStarted and StepDone move it from Pending to InProgress to
    /// Done, each checking the current state, while StepAborted may be called from any state.
    /// </summary>
    public class VerificationStepStatus : IHasVerificationResult, ICloneable
    {
        public VerificationStepStatus(VerificationStep verificationStep)
        {
            Step = verificationStep;
            // A new step is Pending with Result Failed, and the result stays Failed until code
            // inside the assembly sets it.
            Status = Status.Pending;
            Result = VerificationResult.Failed;
        }

        /// <summary>
        /// Copy constructor for Clone; it takes every field as it is, including times that are
        /// still null.
        /// </summary>
        private VerificationStepStatus(Status status, VerificationStep step, DateTime? timeStarted, DateTime? timeFinished, bool stepFinished, VerificationResult result)
        {
            Status = status;
            Step = step;
            TimeStarted = timeStarted;
            TimeFinished = timeFinished;
            StepFinished = stepFinished;
            Result = result;
        }

        public Status Status { get;private set; }
        public VerificationStep Step { get; }
        public DateTime? TimeStarted { get; private set; }
        public DateTime? TimeFinished { get; private set; }
        public bool StepFinished { get; private set; }
        public TimeSpan Duration
        {
            get
            {                
                // Pending gives zero. InProgress measures from TimeStarted to now, so it grows on
                // every read. Done and Aborted use the recorded times, e.g. started at 10:00:00
                // and finished at 10:02:30 gives 2 min 30 s.
                switch (Status)
                {
                    case Status.Pending:                      
                        return new TimeSpan(0, 0, 0);                        

                    case Status.InProgress:
                        var dateTimeNow = System.DateTime.Now;
                        var durationInProgress = dateTimeNow - TimeStarted;
                        // Value relies on TimeStarted, which StepStarted sets before it switches
                        // the status to InProgress.
                        return durationInProgress.Value;

                    case Status.Done:
                        var durationDone = TimeFinished - TimeStarted;
                        return durationDone.Value;

                    case Status.Aborted:
                        var durationAborted = TimeFinished - TimeStarted;
                        // StepAborted fills in any missing time, so a step aborted before it
                        // started has a duration of zero.
                        return durationAborted.Value;

                    default:
                        throw new NotImplementedException($"Status {Status} is not handled.");

                }
            }
        }
        public System.Exception Exception { get; internal set; }
        public object Clone()
        {
            // The exception is carried over by reference, not copied.
            return new VerificationStepStatus(Status, Step, TimeStarted, TimeFinished, StepFinished, Result) { Exception = Exception };
        }
        public VerificationResult Result
        {
            get; internal set;
        }
        internal void StepStarted()
        {
            // Only a Pending step can start. A second call, or a call after an abort, throws
            // InvalidOperationException naming the current state.
            if (Status != Status.Pending)
            {
                throw new InvalidOperationException($"{nameof(VerificationStepStatus)}.{nameof(Status)} can not be set from {Status} to {Status.InProgress}.");
            }

            TimeStarted = DateTime.Now;
            Status = Status.InProgress;
        }
        internal void StepDone()
        {
            // Only a running step can finish. StepFinished is set only here, so it stays false for
            // a step that was aborted.
            if (Status != Status.InProgress)
            {
                throw new InvalidOperationException($"{nameof(VerificationStepStatus)}.{nameof(Status)} can not be set from {Status} to {Status.Done}.");
            }
            
            TimeFinished = DateTime.Now;
            Status = Status.Done;
            StepFinished = true;
        }
        internal void StepAborted()
        {
            // One timestamp fills both missing times, so a step that never started gets equal
            // start and finish times. Times already recorded are kept. There is no state check, so
            // even a Done step becomes Aborted with Result Failed.
            var now = System.DateTime.Now;
            if (TimeStarted == null)
            {
                TimeStarted = now;
            }
            if (TimeFinished == null)
            {
                TimeFinished = now;
            }
            Result = VerificationResult.Failed;            
            Status = Status.Aborted;
        }  
    }
}
