/*
 * Coordinates field verification of one or more HHS devices and raises events as it progresses.
 * Initialize stores the session data and a fresh cancellation source, and every other public call
 * except AbortVerification and Dispose throws until it has run. Devices are then registered with
 * AddHhsDevice, which hands out sequential device numbers. StartVerification keeps only the
 * requested devices and runs each one's verification on the thread pool. A continuation then
 * either cleans up after an abort or runs post-processing, and raises the matching event. Status
 * hands out cloned snapshots of the shared device list, and the report can be written only once
 * that status is Done.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Converter;
using Quasavel.LannoDex.FieldVerification.Data;
using Quasavel.LannoDex.FieldVerification.Data.EventArgs;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Data.Report;
using Quasavel.LannoDex.FieldVerification.Data.Verification;
using Quasavel.LannoDex.FieldVerification.Enumerations;
using Quasavel.LannoDex.FieldVerification.Reporting;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Verification
{
    public class FieldVerification : IFieldVerification, IDisposable
    {
        /// <summary>
        /// May be null; every log call uses the null-conditional operator.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Cancelled by AbortVerification and passed to each device's ExecuteVerification;
        /// Initialize replaces it so a new session starts uncancelled.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Parsed from a hex string and passed only to devices added with a two-digit forwarding
        /// address.
        /// </summary>
        private readonly int _usbProductNumber = Convert.ToInt32("8002", 16);

        /// <summary>
        /// Set only by AbortVerification and cleared by Initialize; the completion continuation
        /// reads it to pick the abort message and return code.
        /// </summary>
        private bool _abortByUser;

        private FieldVerificationData _fieldVerificationData;
        private List<FieldVerificationDevice> _fieldVerificationDevices;

        /// <summary>
        /// _isInitialized becomes true in Initialize and is never reset, so Initialize may be
        /// called again to start a new session with the same device list.
        /// </summary>
        private bool _isInitialized, _isSimulated;

        public FieldVerification(ILogger logger)
        {
            _logger = logger;
            _tokenSource = new CancellationTokenSource();

            _fieldVerificationDevices = new List<FieldVerificationDevice>();
        }

        /// <summary>
        /// Builds the status from a clone of every device currently in the list, so callers and
        /// event handlers get a snapshot and never hold the live device objects.
        /// </summary>
        public FieldVerificationStatus Status
        {
            get
            {
                var copiedDevices = new List<FieldVerificationDevice>();

                foreach (FieldVerificationDevice fieldVerificationDevice in _fieldVerificationDevices)
                {
                    copiedDevices.Add((FieldVerificationDevice) fieldVerificationDevice.Clone());
                }

                return new FieldVerificationStatus(copiedDevices);
            }
        }

        public void AbortVerification()
        {
            LogStart();

            // Aborting before Initialize is a silent no-op rather than an exception.
            if (!_isInitialized)
            {
                return;
            }

            _abortByUser = true;
            // Tasks already running see cancellation through the token passed to
            // ExecuteVerification; tasks not yet started end as Canceled without running.
            _tokenSource.Cancel();

            LogEnd();
        }

        public int AddHhsDevice(ICommunication communication, int deviceNode, string forwardingAddress)
        {
            LogStart();
            CheckInitialization();

            // Next number is the current maximum plus one: an empty list gives DefaultIfEmpty's 0,
            // so the first device is 1; with devices 1, 2 and 5 the next is 6.
            int deviceNumber = _fieldVerificationDevices.Select(device => device.DeviceNumber).DefaultIfEmpty().Max() + 1;

            FieldVerificationDevice fieldVerificationDevice;

            // An empty or null address means the HHS sits on the TCC port and is reached directly
            // at deviceNode.
            if (string.IsNullOrEmpty(forwardingAddress))
            {
                _logger?.LogInformation("Adding HHS connected to TCC port.");
                fieldVerificationDevice = new FieldVerificationDevice(_logger, deviceNode, deviceNumber,
                    communication, OnVerificationStatusChanged, _isSimulated);
            }
            else if (Regex.IsMatch(forwardingAddress, "[0-9][0-9]") && forwardingAddress.Length == 2)
            {
                // Both checks together require exactly two digits, e.g. "07"; "7" and "007" both
                // fail here, because the regex alone would also match digits inside a longer
                // string.
                _logger?.LogInformation("Adding HHS connected to heater shaker box.");
                fieldVerificationDevice = new FieldVerificationDevice(_logger, deviceNode, deviceNumber,
                    forwardingAddress, _usbProductNumber, communication, OnVerificationStatusChanged, _isSimulated);
            }
            else if (forwardingAddress.StartsWith("B"))
            {
                _logger?.LogInformation("Adding HHS to periphery box.");

                // For a periphery box the box node is passed first and the HHS node second, with
                // the Xrp protocol.
                int peripheryBoxNode = GetPeripheryBoxNode(forwardingAddress);

                fieldVerificationDevice = new FieldVerificationDevice(_logger, peripheryBoxNode, deviceNode,
                    deviceNumber, ProtocolType.Xrp, communication, OnVerificationStatusChanged,
                    _isSimulated);
            }
            else
            {
                // Any other address, such as "C1", is rejected before anything is added to the
                // list.
                throw new ArgumentException(
                    "forwardingAddress value must be an empty string, valid periphery box node name e.g. B1, or USB serial number e.g. 00.");
            }

            // Added only after construction succeeds, so a throwing constructor leaves the list
            // and numbering unchanged.
            _fieldVerificationDevices.Add(fieldVerificationDevice);

            LogEnd();

            return deviceNumber;
        }

        public string GenerateReportFile(string directoryPath, string reportNameFormat, bool isIvdReport)
        {
            LogStart();
            CheckInitialization();

            // Reads the cloned status, so the report is refused while any verification is still in
            // progress.
            if (Status.Status != Enumerations.Status.Done)
            {
                throw new FieldVerificationException("The field verification is not yet finished and the report can not be created.");
            }

            if (!Directory.Exists(directoryPath))
            {
                throw new ArgumentException("Directory " + directoryPath + " does not exist.", nameof(directoryPath));
            }

            var verificationDataConverter = new VerificationDataConverter();
            var reportGenerator = new FieldVerificationReportGenerator();

            string fullReportPath;

            // Any failure in naming, conversion or writing is logged and rewrapped; the argument
            // and status checks above are outside the try and propagate unchanged.
            try
            {
                // The file name comes from the caller's format and the instrument serial number,
                // then is joined onto the checked directory.
                string reportName = reportGenerator.GetReportFileName(reportNameFormat, _fieldVerificationData.InstrumentSerialNumber);

                FieldVerificationReportData data = verificationDataConverter.ConvertVerificationDataForReport(_fieldVerificationData,
                    _fieldVerificationDevices, reportName, isIvdReport, _isSimulated);

                fullReportPath = Path.Combine(directoryPath, reportName);
                reportGenerator.GenerateHhsFieldVerificationReport(data, fullReportPath);
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error during generation of report");
                throw new FieldVerificationException("Error during generation of report", e);
            }

            LogEnd();

            return fullReportPath;
        }

        public string GetHhs3GSerialNumber(int deviceNumber)
        {
            LogStart();
            CheckInitialization();

            FieldVerificationDevice fieldVerificationDevice = GetDevice(deviceNumber);

            _logger?.LogInformation($"Serial number of device no '{deviceNumber}': {fieldVerificationDevice.SerialNumber}");

            LogEnd();

            return fieldVerificationDevice.SerialNumber;
        }

        public DateTime GetHhsLastVerificationDate(int deviceNumber)
        {
            LogStart();
            CheckInitialization();

            FieldVerificationDevice fieldVerificationDevice = GetDevice(deviceNumber);

            // All four stored arrays are fetched; this method uses only the dates.
            fieldVerificationDevice.GetVerificationData(out DateTime[] verificationDates, out int[] verificationStatus,
                out double[] verificationTemperature, out double[] verificationOrbits);

            if (verificationDates.Length == 0)
            {
                throw new FieldVerificationException(
                    string.Format(
                        "No verification dates stored on device '{0}' with serial number '{1}'", deviceNumber,
                        fieldVerificationDevice.SerialNumber));
            }

            // Element 0 is taken as the latest entry; the length check above means FirstOrDefault
            // never falls back to a default date here.
            DateTime lastVerificationDate = verificationDates.FirstOrDefault();

            _logger?.LogInformation(
                $"Last verification temperature for device no '{deviceNumber}': {lastVerificationDate.ToString(CultureInfo.InvariantCulture)}");

            LogEnd();

            return lastVerificationDate;
        }

        public double GetHhsLastVerificationTemperature(int deviceNumber)
        {
            LogStart();
            CheckInitialization();

            FieldVerificationDevice fieldVerificationDevice = GetDevice(deviceNumber);

            fieldVerificationDevice.GetVerificationData(out DateTime[] verificationDates, out int[] verificationStatus,
                out double[] verificationTemperature, out double[] verificationOrbits);

            if (verificationTemperature.Length == 0)
            {
                throw new FieldVerificationException(
                    string.Format(
                        "No verification temperatures stored on device '{0}' with serial number '{1}'", deviceNumber,
                        fieldVerificationDevice.SerialNumber));
            }

            // Element 0 is taken as the latest temperature; an empty array has already thrown.
            double lastVerificationTemperature = verificationTemperature.FirstOrDefault();

            _logger?.LogInformation(
                $"Last verification temperature for device no '{deviceNumber}': {lastVerificationTemperature.ToString(CultureInfo.InvariantCulture)}");

            LogEnd();

            return lastVerificationTemperature;
        }

        public int GetHhsLastVerificationResult(int deviceNumber)
        {
            LogStart();
            CheckInitialization();

            FieldVerificationDevice fieldVerificationDevice = GetDevice(deviceNumber);

            fieldVerificationDevice.GetVerificationData(out DateTime[] verificationDates, out int[] verificationStatus,
                out double[] verificationTemperature, out double[] verificationOrbits);

            if (verificationStatus.Length == 0)
            {
                throw new FieldVerificationException(
                    string.Format(
                        "No verification status stored on device '{0}' with serial number '{1}'", deviceNumber,
                        fieldVerificationDevice.SerialNumber));
            }

            // Element 0 is taken as the latest result, returned as the raw stored integer.
            int lastVerificationResult = verificationStatus.FirstOrDefault();

            _logger?.LogInformation(
                $"Last verification result for device no '{deviceNumber}': {lastVerificationResult}");

            LogEnd();

            return lastVerificationResult;
        }

        public void Initialize(string instrumentName, string instrumentSerialNumber, string userSoftwareVersion, string location,
            double ambientTemperature, string operatorName, string reasonForVerification, bool simulate)
        {
            LogStart();

            // The session timestamp is the local time at which Initialize runs.
            _fieldVerificationData = new FieldVerificationData(ambientTemperature, DateTime.Now, instrumentName, instrumentSerialNumber,
                location, operatorName, userSoftwareVersion, reasonForVerification);

            _isSimulated = simulate;
            _isInitialized = true;
            _abortByUser = false;
            // Fresh source so a cancellation from a previous session does not immediately cancel
            // the next one.
            _tokenSource = new CancellationTokenSource();

            LogEnd();
        }

        public bool GetHhsSmartAdapterPresence(int deviceNumber)
        {
            LogStart();
            CheckInitialization();

            // Presence means the adapter read returned NoError; any other error code is reported
            // as no adapter, and the read values are discarded.
            bool smartAdapterExists = GetDevice(deviceNumber).GetSmartAdapterData(out _, out _, out _) == ErrorCode.NoError;

            _logger?.LogInformation(smartAdapterExists
                ? $"Smart adapter  present for device no '{deviceNumber}'"
                : $"Smart adapter not present for device no '{deviceNumber}'");

            LogEnd();

            return smartAdapterExists;
        }

        public void StartVerification(int[] deviceNumbers)
        {
            LogStart();
            CheckInitialization();

            if (deviceNumbers.Length < 1)
            {
                throw new ArgumentException("The number of HHS3G devices must be at least 1.",
                    nameof(deviceNumbers));
            }

            _logger?.LogInformation(
                $"Starting field verification for {deviceNumbers.Length} devices. The devices with the following serial numbers are verified:");
            // Unknown numbers are logged with an empty serial via the null-conditional; they are
            // silently dropped by the filter below.
            foreach (int number in deviceNumbers)
            {
                _logger?.LogInformation("HHS serial number: " +
                                           _fieldVerificationDevices.Find(device => device.DeviceNumber == number)
                                               ?.SerialNumber);
            }

            // The list is replaced by only the requested devices, so the others disappear from
            // Status, GetDevice and later reports for the rest of this instance.
            _fieldVerificationDevices =
                _fieldVerificationDevices.Where(device => deviceNumbers.Contains(device.DeviceNumber)).ToList();

            // ToList forces the tasks to be created right away on the caller's thread with a 500
            // ms pause after each, so starting three devices blocks for about 1.5 s.
            List<Task> processedTasks = _fieldVerificationDevices.Select(fieldVerificationDevice =>
            {
                // Passing the token to Task.Run means a task cancelled before it starts ends as
                // Canceled without calling ExecuteVerification.
                Task task = Task.Run(() => { fieldVerificationDevice.ExecuteVerification(_tokenSource, _logger); },
                    _tokenSource.Token);
                Thread.Sleep(500);
                return task;
            }).ToList();

            // The continuation runs once every task has ended in any state; StartVerification
            // itself returns without waiting for the outcome.
            Task.WhenAll(processedTasks).ContinueWith(t =>
            {
                // Any cancelled or faulted task, or a user abort even when every task completed,
                // sends all requested devices down the abort path.
                if (processedTasks.Any(task => task.IsCanceled) ||
                    processedTasks.Any(task => task.IsFaulted) || _abortByUser)
                {
                    string message = string.Empty;
                    // The message comes from the first faulted task's innermost exception; pure
                    // cancellation has no exception, so the user-abort text is used instead.
                    AggregateException taskException = processedTasks.FirstOrDefault(x => x.Exception != null)?.Exception;
                    if (taskException != null)
                    {
                        message = taskException.GetBaseException().Message;
                    }

                    if (string.IsNullOrEmpty(message))
                    {
                        message = "Aborted by the user";
                    }

                    // Devices are cleaned up before the event is raised, so handlers see them
                    // after ExecuteAbort has finished.
                    BeginAndWaitForCleanUpAfterAbort(deviceNumbers);
                    // AbortedByUser only when AbortVerification set the flag; a device fault
                    // without it is reported as UnexpectedError.
                    OnVerificationAborted(message,
                        _abortByUser ? VerificationReturnCode.AbortedByUser : VerificationReturnCode.UnexpectedError);
                    return;
                }

                // If post-processing or an event handler throws here, the second continuation
                // (OnlyOnFaulted) reports that exception through VerificationAborted instead.
                BeginAndWaitForPostProcessing(deviceNumbers);
                OnVerificationFinished();
            }).ContinueWith(t => OnVerificationAborted(t.Exception.GetBaseException().Message,
                    _abortByUser ? VerificationReturnCode.AbortedByUser : VerificationReturnCode.UnexpectedError),
                TaskContinuationOptions.OnlyOnFaulted);

            LogEnd();
        }

        public void SetVerificationTemperatureForDevice(int deviceNumber, double verificationTemperature)
        {
            LogStart();
            CheckInitialization();

            FieldVerificationDevice fieldVerificationDevice = GetDevice(deviceNumber);
            // The step list is rebuilt right after the new temperature is stored on the device.
            fieldVerificationDevice.VerificationTemperature = verificationTemperature;
            fieldVerificationDevice.SetFieldVerificationSteps();

            _logger?.LogInformation(
                $"Set verification temperature for device no '{deviceNumber}' to {verificationTemperature.ToString(CultureInfo.InvariantCulture)}");
            LogEnd();
        }

        /// <summary>
        /// Disposes each device's communication and empties the list, so a later Status is empty
        /// and GetDevice throws for any number.
        /// </summary>
        public void Dispose()
        {
            foreach (FieldVerificationDevice fieldVerificationDevice in _fieldVerificationDevices)
            {
                fieldVerificationDevice.Communication?.Dispose();
            }

            _fieldVerificationDevices.Clear();
        }

        /// <summary>
        /// Raised from a thread-pool continuation, not the thread that called StartVerification.
        /// </summary>
        public event EventHandler<VerificationAbortedEventArgs> VerificationAborted;

        public event EventHandler<VerificationFinishedEventArgs> VerificationFinished;

        /// <summary>
        /// Raised through the callback each device receives at construction, on whatever thread the
        /// device reports from.
        /// </summary>
        public event EventHandler<VerificationStatusChangedEventArgs> VerificationStatusChanged;

        /// <summary>
        /// Runs post-processing for the requested devices concurrently, staggered by 500 ms, and
        /// blocks the continuation until all finish; a failure surfaces from WaitAll and faults the
        /// continuation.
        /// </summary>
        private void BeginAndWaitForPostProcessing(int[] deviceNumbers)
        {
            Task.WaitAll(_fieldVerificationDevices.Where(d => deviceNumbers.Contains(d.DeviceNumber)).Select(
                fieldVerificationDevice =>
                {
                    Task task = Task.Run(() => { fieldVerificationDevice.ExecutePostProcessing(_isSimulated); });
                    Thread.Sleep(500);
                    return task;
                }).ToArray());
        }

        /// <summary>
        /// Same staggered, blocking pattern as post-processing, but runs each device's abort
        /// cleanup.
        /// </summary>
        private void BeginAndWaitForCleanUpAfterAbort(int[] deviceNumbers)
        {
            Task.WaitAll(_fieldVerificationDevices.Where(d => deviceNumbers.Contains(d.DeviceNumber)).Select(
                fieldVerificationDevice =>
                {
                    Task task = Task.Run(() => { fieldVerificationDevice.ExecuteAbort(_isSimulated); });
                    Thread.Sleep(500);
                    return task;
                }).ToArray());
        }

        /// <summary>
        /// Shared lookup for the per-device getters and setters; an unknown number becomes an
        /// ArgumentException rather than a null.
        /// </summary>
        private FieldVerificationDevice GetDevice(int deviceNumber)
        {
            FieldVerificationDevice fieldVerificationDevice =
                _fieldVerificationDevices.FirstOrDefault(d => d.DeviceNumber == deviceNumber);

            if (fieldVerificationDevice == null)
            {
                throw new ArgumentException(string.Format("Device with device number '{0}' unknown.", deviceNumber),
                    nameof(deviceNumber));
            }

            return fieldVerificationDevice;
        }

        /// <summary>
        /// Guard at the top of every public operation except AbortVerification and Dispose.
        /// </summary>
        private void CheckInitialization()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException("Initialize function must be called first.");
            }
        }

        private void LogStart()
        {
            // Frame 1 is the caller, so a call from AddHhsDevice logs "Start - AddHhsDevice".
            string methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            _logger?.LogInformation("Start - " + methodName);
        }

        private void LogEnd()
        {
            string methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            _logger?.LogInformation("Complete - " + methodName);
        }

        private int GetPeripheryBoxNode(string forwardingAddress)
        {
            // The match is unanchored: the first "B" followed by 1 to 4 anywhere counts, so "B3"
            // gives 3 while "B5" or "B" throws below.
            Match match = Regex.Match(forwardingAddress, "B([1-4])");

            if (match.Success && int.TryParse(match.Groups[1].Value, out int peripheryBoxNode))
            {
                return peripheryBoxNode;
            }

            throw new ArgumentException("'" + forwardingAddress + "' does not contain valid periphery box node.");
        }

        /// <summary>
        /// Internal because it is handed to each device as a status callback; every call builds a
        /// new cloned snapshot.
        /// </summary>
        internal void OnVerificationStatusChanged()
        {
            VerificationStatusChanged?.Invoke(this, new VerificationStatusChangedEventArgs(Status));
        }

        private void OnVerificationFinished()
        {
            VerificationFinished?.Invoke(this, new VerificationFinishedEventArgs(Status));
        }

        /// <summary>
        /// Every abort, user-initiated or not, is logged at error level before the event is raised.
        /// </summary>
        private void OnVerificationAborted(string message, VerificationReturnCode returnCode)
        {
            _logger?.LogError(message);
            VerificationAborted?.Invoke(this, new VerificationAbortedEventArgs(message, returnCode));
        }

    }
}
