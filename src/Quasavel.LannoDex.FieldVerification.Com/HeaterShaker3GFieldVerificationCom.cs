/*
 * Exposes a heater-shaker field verification run to COM clients by wrapping one FieldVerification
 * instance. Initialize must come first: it builds that instance with a logger whose output is
 * raised through the OnTraceMessage event, along with the Start/Complete markers most public
 * methods emit, and it subscribes to the instance's aborted and finished events. Clients then add
 * devices, start a run, and poll GetVerificationStatus, which reads flags that the event handlers
 * set and StartVerification clears. Results and reports are read back afterwards, with values
 * returned through out parameters and bools turned into 1/0 ints.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Data.EventArgs;
using Quasavel.LannoDex.FieldVerification.Data.Verification;
using Quasavel.LannoDex.FieldVerification.Verification;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Quasavel.LannoDex.UsbCommunication;

namespace Quasavel.LannoDex.FieldVerification.Com
{
    /// <summary>
    /// The class interface is dual and the default interface is the verification contract. The
    /// events interface makes OnTraceMessage a COM connection point, matched by name to the source
    /// interface method.
    /// </summary>
    [Guid("102EB1C5-F484-40A1-98E0-7CC4804526FB")]
    [ProgId("Quasavel.LannoDex.FieldVerification")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComDefaultInterface(typeof(IQuasavelHeaterShakerFieldVerificationCom))]
    [ComSourceInterfaces(typeof(IQuasavelHeaterShakerFieldVerificationComEvents))]
    [ComVisible(true)]
    public class HeaterShaker3GFieldVerificationCom : IQuasavelHeaterShakerFieldVerificationCom
    {
        /// <summary>
        /// Set by Dispose(bool) so that repeated disposal does nothing more.
        /// </summary>
        private bool _disposed = false;

        public event OnTraceMessageDelegate OnTraceMessage;

        /// <summary>
        /// Serializes status reads against StartVerification and AbortVerification.
        /// </summary>
        private readonly object _statusLock = new object();

        private FieldVerification.Verification.FieldVerification _fieldVerification;
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// These hold 0 or 1 and are copied unchanged into GetVerificationStatus's out values. The
        /// event handlers set them to 1 and StartVerification resets them to 0.
        /// </summary>
        private int _fieldVerificationAborted;
        private int _fieldVerificationFinished;
        /// <summary>
        /// Holds Success after a finish, the event's code after an abort, or AbortedByUser set
        /// directly by AbortVerification; before any of these it holds the enum's default value.
        /// </summary>
        private VerificationReturnCode _verificationReturnCode;

        /// <summary>
        /// The finalizer passes false, so the wrapped verification object is not disposed from
        /// here.
        /// </summary>
        ~HeaterShaker3GFieldVerificationCom()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Initialize(string instrumentName, string instrumentSerialNumber, string userSoftwareVersion, string location, string operatorName,
            string reasonOfVerification, double ambientTemperatureDegreeCelsius, int simulate)
        {
            _LogStart();
            // The logger feeds the wrapped object's log entries into TraceMessage, so they reach
            // COM clients through OnTraceMessage.
            ComClassLogger logger = new ComClassLogger(this.TraceMessage);
            _fieldVerification = new FieldVerification.Verification.FieldVerification(logger);
            // Argument order differs from this method's own: ambient temperature goes before
            // operator name. Only a simulate value of 1 enables simulation; 0, 2 or any other
            // value disables it.
            _fieldVerification.Initialize(instrumentName, instrumentSerialNumber, userSoftwareVersion, location, ambientTemperatureDegreeCelsius, operatorName,
                reasonOfVerification, simulate == 1);
            _fieldVerification.VerificationAborted += VerificationAborted;
            _fieldVerification.VerificationFinished += VerificationFinished;
            // Set last, so if construction, initialization or event wiring throws,
            // _CheckInitialization keeps rejecting the other calls.
            IsInitialized = true;
            _LogEnd();
        }

        public void GetVerificationStatus(out string[] hhsSerialNumbers, out string[] hhsCurrentSteps, out string[] hhsCurrentStepsStatus, out int verificationAborted, out int verificationFinished)
        {
            _LogStart();
            _CheckInitialization();
            // Status is fetched once and then walked under the lock; devices are reported in the
            // order of its array, not looked up by device number.
            var currentStatus = _fieldVerification.Status;
            lock(_statusLock)
            {
                var hhsCount = currentStatus.Hhs3GVerificationStatus.Length;
                hhsSerialNumbers = new string[hhsCount];
                hhsCurrentSteps = new string[hhsCount];
                hhsCurrentStepsStatus = new string[hhsCount];
                for(int devNum = 0; devNum < hhsCount; devNum++)
                {
                    var hhs = currentStatus.Hhs3GVerificationStatus[devNum];
                    hhsSerialNumbers[devNum] = hhs.SerialNumberHhs;

                    // None entries are dropped, so the counts and positions cover real steps only.
                    var steps = hhs.Steps.Where(step => step.Step != VerificationStep.None)
                        .ToArray();
                    // The current step is the first unfinished one, or the last if all are
                    // finished. For example, with four steps and the first two finished, the third
                    // is current and the text reads "<name> (3/4)"; with all four finished it
                    // reads "<name> (4/4)".
                    var currentStep = steps.FirstOrDefault(step => step.StepFinished == false) ?? steps[steps.Length - 1];
                    // The position is one-based and found by step kind, so the first step of that
                    // kind is the one counted.
                    var stepIndex = Array.FindIndex(steps, step => step.Step == currentStep.Step) + 1;
                    var verificationStepNumber = steps.Length;
                    var verificationStepName = currentStep.Step.GetDescription();
                    hhsCurrentSteps[devNum] = $"{verificationStepName} ({stepIndex}/{verificationStepNumber})";
                    // Only a Done step that Passed reports "DONE SUCCESSFULLY"; a Done step with
                    // another result, or any other status, shows the status description.
                    hhsCurrentStepsStatus[devNum] = currentStep.Status == Status.Done && currentStep.Result == VerificationResult.Passed
                        ? "DONE SUCCESSFULLY"
                        : currentStep.Status.GetDescription();
                }
            }

            verificationAborted = _fieldVerificationAborted;
            verificationFinished = _fieldVerificationFinished;

            _LogEnd();
        }

        public void StartVerification(int[] deviceNumbers)
        {
            _LogStart();
            _CheckInitialization();
            lock(_statusLock)
            {
                // Flags from a previous run are cleared before the new run is started.
                _fieldVerificationAborted = 0;
                _fieldVerificationFinished = 0;
                _fieldVerification.StartVerification(deviceNumbers);
            }
            _LogEnd();
        }

        public void AbortVerification()
        {
            _LogStart();
            lock(_statusLock)
            {
                // Set before the abort request; if the aborted event then fires, its handler
                // replaces this with the code carried in the event args.
                _verificationReturnCode = VerificationReturnCode.AbortedByUser;
                _fieldVerification.AbortVerification();
            }
            _LogEnd();
        }

        public void GenerateReportFile(string reportOutputDirectory, string reportNameFormat, int isIvdReport, out string reportFilePath)
        {
            _LogStart();
            _CheckInitialization();
            // Only an isIvdReport value of 1 passes true.
            reportFilePath = _fieldVerification.GenerateReportFile(reportOutputDirectory, reportNameFormat, isIvdReport == 1);
            _LogEnd();
        }

        public void AddHhsDevice(string nodeName, string communicationAddress, ICommunication communication, out int deviceNumber)
        {
            _LogStart();
            _CheckInitialization();

            deviceNumber = 0;

            // GetCanNodeFromDeviceNode repeats this check and also parses the node digit.
            if(!nodeName.StartsWith("T"))
            {
                throw new ArgumentException("nodeName value must start with 'T' e.g. T1");
            }

            // An empty or null address, or one starting with "B", uses the caller's communication
            // object. An address of exactly two digits, such as "00", opens a USB connection by
            // serial number. Anything else throws, such as "1A" or "001".
            if(string.IsNullOrEmpty(communicationAddress) || communicationAddress.StartsWith("B"))
            {
                deviceNumber = _fieldVerification.AddHhsDevice(
                    communication,
                    GetCanNodeFromDeviceNode(nodeName),
                    communicationAddress);
            }
            else if(Regex.IsMatch(communicationAddress, @"^[0-9][0-9]") && communicationAddress.Length == 2)
            {
                // The product id is parsed from hexadecimal text and passed with the two-digit
                // serial to a new USB connection.
                var productId = Convert.ToInt32("8002", 16);
                deviceNumber = _fieldVerification.AddHhsDevice(
                    new UsbCommunication.UsbCommunication(productId, communicationAddress),
                    GetCanNodeFromDeviceNode(nodeName),
                    communicationAddress);
            }
            else
            {
                throw new ArgumentException("communicationAddress value must be an empty string, valid periphery box node name e.g. B1, " +
                                            "or USB serial number e.g. 00.");
            }
            
            _LogEnd();
        }

        public void GetHhsSerialNumber(int deviceNumber, out string serialNumber)
        {
            _LogStart();
            _CheckInitialization();
            serialNumber = _fieldVerification.GetHhs3GSerialNumber(deviceNumber);
            _LogEnd();
        }

        public void GetLastVerificationTemperature(int deviceNumber, out double lastVerificationTemperature)
        {
            _LogStart();
            _CheckInitialization();
            lastVerificationTemperature =  _fieldVerification.GetHhsLastVerificationTemperature(deviceNumber);
            _LogEnd();
        }
        
        public void GetHhsSmartAdapterPresence(int deviceNumber, out int smartAdapterIsPresent)
        {
            _LogStart();
            _CheckInitialization();
            // Presence is returned as 1 or 0.
            smartAdapterIsPresent = _fieldVerification.GetHhsSmartAdapterPresence(deviceNumber) ? 1 : 0;
            _LogEnd();
        }

        public void SetHhsVerificationTemperature(int deviceNumber, double verificationTemperature)
        {
            _LogStart();
            _CheckInitialization();

            _fieldVerification.SetVerificationTemperatureForDevice(deviceNumber, verificationTemperature);

            _LogEnd();
        }

        public void GetVerificationResult(out int verificationResult, out int verificationReturnCode, out string description)
        {
            _LogStart();
            // The return code and its description come from the field last set by a finish, an
            // abort event or AbortVerification.
            verificationResult = (int)_fieldVerification.Status.Result;
            verificationReturnCode = (int)_verificationReturnCode;
            description = _verificationReturnCode.GetDescription();
            _LogEnd();
        }

        public void GetHhsVerificationResult(int deviceNumber, out string[] verificationStepNames, out int[] verificationStepResults)
        {
            // Unlike GetVerificationStatus, the device is found by its DeviceNumber, all steps
            // including None are returned, and names are enum names rather than descriptions.
            var hhs3GVerificationStatus = _fieldVerification.Status.Hhs3GVerificationStatus
                .FirstOrDefault(x => x.DeviceNumber == deviceNumber);

            // An unknown device number throws instead of returning empty arrays.
            if (hhs3GVerificationStatus == null)
            {
                throw new ArgumentException($"Device '{deviceNumber}' not found.", nameof(deviceNumber));
            }

            verificationStepNames = new string[hhs3GVerificationStatus.Steps.Count()];
            verificationStepResults = new int[hhs3GVerificationStatus.Steps.Count()];
            for (int i = 0; i < hhs3GVerificationStatus.Steps.Count(); i++)
            {
                verificationStepNames[i] = hhs3GVerificationStatus.Steps[i].Step.ToString();
                verificationStepResults[i] = (int)hhs3GVerificationStatus.Steps[i].Result;
            }
        }

        public void GetHhsVerificationResultFromDevice(int deviceNumber, out string lastVerificationDate, out int verificationResult)
        {
            _LogStart();
            _CheckInitialization();

            // The date is returned as text in yyyy-MM-dd form.
            lastVerificationDate = _fieldVerification.GetHhsLastVerificationDate(deviceNumber).ToString("yyyy-MM-dd");
            verificationResult = _fieldVerification.GetHhsLastVerificationResult(deviceNumber);

            _LogEnd();
        }

        private void VerificationFinished(object sender, VerificationFinishedEventArgs e)
        {
            // Runs when the wrapped object raises its finished event; the flag is picked up by the
            // next GetVerificationStatus poll.
            _fieldVerificationFinished = 1;
            _verificationReturnCode = VerificationReturnCode.Success;
        }

        private void VerificationAborted(object sender, VerificationAbortedEventArgs e)
        {
            _fieldVerificationAborted = 1;
            _verificationReturnCode = e.VerificationReturnCode;
        }

        private void _CheckInitialization()
        {
            if(IsInitialized == false)
                throw new InvalidOperationException("Initialize function must be called first.");
        }

        #region private function

        /// <summary>
        /// Returns the digit after the first "T" that is followed by one, so "T1" gives 1. Null or
        /// empty input throws ArgumentNullException. "Tx" has no match, so it yields an empty group
        /// value, fails to parse and throws ArgumentException.
        /// </summary>
        private int GetCanNodeFromDeviceNode(string deviceNode)
        {
            if(String.IsNullOrEmpty(deviceNode))
                throw new ArgumentNullException(nameof(deviceNode));

            if(!deviceNode.StartsWith("T"))
            {
                throw new ArgumentException("deviceNode value must start with 'T' e.g. T1");
            }

            var deviceNodeValue = Regex.Match(deviceNode, "T(\\d)").Groups[1]?.Value;

            if(int.TryParse(deviceNodeValue, out int ret))
                return ret;
            
            throw new ArgumentException("deviceNode not valid");
        }

        /// <summary>
        /// Raises OnTraceMessage only when a handler, such as a COM sink, is attached.
        /// </summary>
        private void TraceMessage(string message)
        {
            OnTraceMessage?.Invoke(message);
        }

        private void _LogStart()
        {
            // Frame 1 is the calling method, so Initialize logs "Start - Initialize".
            string funcName = new StackTrace().GetFrame(1).GetMethod().Name;
            TraceMessage("Start - " + funcName);
        }

        private void _LogEnd()
        {
            // Gives the matching end marker, such as "Complete - Initialize". It is not emitted
            // when the method throws before reaching it, for example from _CheckInitialization.
            string funcName = new StackTrace().GetFrame(1).GetMethod().Name;
            TraceMessage("Complete - " + funcName);
        }

        #endregion

        /// <summary>
        /// The wrapped object is released only on the explicit Dispose path; the flag turns later
        /// calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _fieldVerification?.Dispose();
            }

            _disposed = true;
        }
    }
}
