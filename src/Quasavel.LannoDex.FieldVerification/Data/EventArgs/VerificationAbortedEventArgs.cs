using Quasavel.LannoDex.FieldVerification.Enumerations;

namespace Quasavel.LannoDex.FieldVerification.Data.EventArgs
{
    /// <summary> An event, which is raised when the verification is aborted. </summary>
    public class VerificationAbortedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries both a readable message and a return code, so handlers can branch on the code
        /// without parsing text.
        /// </summary>
        public VerificationAbortedEventArgs(string message, VerificationReturnCode verificationReturnCode)
        {
            Message = message;
            VerificationReturnCode = verificationReturnCode;
        }

        /// <summary> Gets the message describing the reason why the verification was aborted. </summary>
        public string Message { get; }

        /// <summary> Verification return code describing the reason why the verification was aborted. </summary>
        public VerificationReturnCode VerificationReturnCode { get; }
    }
}
