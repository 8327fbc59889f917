using System;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.FieldVerification.Data.EventArgs;
using Quasavel.LannoDex.FieldVerification.Data.Verification;

namespace Quasavel.LannoDex.FieldVerification.Verification
{
    /// <summary>
    /// Describes the public interface of the HHS3G field verification.
    /// </summary>
    public interface IFieldVerification : IDisposable
    {
        /// <summary>
        /// Gets the status of the verification.
        /// </summary>
        FieldVerificationStatus Status { get; }

        void AbortVerification();

        int AddHhsDevice(ICommunication communication, int deviceNode, string forwardingAddress);

        string GenerateReportFile(string directoryPath, string reportNameFormat, bool isIvdReport);

        /// <summary>
        /// Device-scoped members take the same deviceNumber that StartVerification accepts in its
        /// array.
        /// </summary>
        string GetHhs3GSerialNumber(int deviceNumber);

        /// <summary>
        /// IFieldVerificationDevice keeps the dates, statuses and temperatures of the last 30
        /// verifications.
        /// </summary>
        DateTime GetHhsLastVerificationDate(int deviceNumber);

        double GetHhsLastVerificationTemperature(int deviceNumber);

        /// <summary>
        /// Gets a value indicating whether the device has a smart adapter
        /// </summary>
        bool GetHhsSmartAdapterPresence(int deviceNumber);

        /// <summary>
        /// Gets the result of the last verification stored in the firmware.
        /// </summary>
        int GetHhsLastVerificationResult(int deviceNumber);

        /// <summary>
        /// Initializes the verification to set metadata, etc..
        /// </summary>
        void Initialize(string instrumentName, string instrumentSerialNumber, string userSoftwareVersion, string location, double ambientTemperature, string operatorName, string reasonForVerification, bool simulate);

        /// <summary>
        /// Starts field verification for the passed device numbers.
        /// </summary>
        void StartVerification(int[] deviceNumbers);

        /// <summary>
        /// The temperature is in degrees Celsius, matching
        /// IFieldVerificationDevice.VerificationTemperature.
        /// </summary>
        void SetVerificationTemperatureForDevice(int deviceNumber, double verificationTemperature);

        /// <summary> Gets raised when the verification has been aborted. </summary>
        event EventHandler<VerificationAbortedEventArgs> VerificationAborted;

        /// <summary> Gets raised when the verification is finished. </summary>
        event EventHandler<VerificationFinishedEventArgs> VerificationFinished;

        /// <summary>
        /// Gets raised when the verification status has changed.
        /// </summary>
        event EventHandler<VerificationStatusChangedEventArgs> VerificationStatusChanged;
    }
}
