/*
 * Defines the COM contract for heater-shaker field verification: a string callback type for trace
 * messages, a dual interface for setup, device registration, run control, status and result
 * queries, and an IDispatch-only events interface. Results come back through out parameters, and
 * flags travel as ints where 1 means true.
 */
using System.Runtime.InteropServices;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Data.Verification;

namespace Quasavel.LannoDex.FieldVerification.Com
{
    /// <summary>
    /// Signature shared by the logger callback and the OnTraceMessage event.
    /// </summary>
    public delegate void OnTraceMessageDelegate(string message);

    [Guid("3BA2A8B3-991A-4B80-B2D1-81F1DA01D8A0")]
    [ComVisible(true)]
    public interface IQuasavelHeaterShakerFieldVerificationCom
    {
        bool IsInitialized { get; }
        void Initialize(string instrumentName, string instrumentSerialNumber, string userSoftwareVersion, string location,
            string operatorName, string reasonOfVerification, double ambientTemperatureDegreeCelsius, int simulate);
        void GetVerificationStatus(out string[] hhsSerialNumbers, out string[] hhsCurrentSteps, out string[] hhsCurrentStepsStatus,
            out int verificationAborted, out int verificationFinished);
        void StartVerification(int[] deviceNumbers);
        void AbortVerification();
        void GenerateReportFile(string reportOutputDirectory, string reportNameFormat, int isIvdReport, out string reportFilePath);
        /// <summary>
        /// communication is used only when communicationAddress is empty or starts with "B". A
        /// two-digit address makes the implementation open its own USB connection instead.
        /// </summary>
        void AddHhsDevice(string nodeName, string communicationAddress, ICommunication communication, out int deviceNumber);

        void GetHhsSerialNumber(int deviceNumber, out string serialNumber);

        void GetLastVerificationTemperature(int deviceNumber, out double lastVerificationTemperature);
        void GetHhsVerificationResult(int deviceNumber, out string[] verificationStepNames, out int[] verificationStepResults);
        void GetHhsVerificationResultFromDevice(int deviceNumber, out string lastVerificationDate, out int verificationResult);
        void GetHhsSmartAdapterPresence(int deviceNumber, out int smartAdapterIsPresent);
        void SetHhsVerificationTemperature(int deviceNumber, double verificationTemperature);
        void GetVerificationResult(out int verificationResult, out int verificationReturnCode, out string description);
        /// <summary>
        /// Listed here so COM callers can reach the implementation's Dispose, which releases the
        /// wrapped verification object.
        /// </summary>
        void Dispose();
    }

    [Guid("C92AC4E6-CC4C-47C7-B8B9-5F43BD3F5541")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IQuasavelHeaterShakerFieldVerificationComEvents
    {
        /// <summary>
        /// Dispatch id 1 is how late-bound COM clients receive each trace message string.
        /// </summary>
        [DispId(1)]
        void OnTraceMessage(string message);
    }
}
