using Quasavel.LannoDex.FieldVerification.Data.Verification;

namespace Quasavel.LannoDex.FieldVerification.Data.EventArgs
{
    /// <summary> An event, which is raised when the verification is finished. </summary>
    public class VerificationFinishedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The status object is kept as given, so the event exposes the caller's instance.
        /// </summary>
        public VerificationFinishedEventArgs(FieldVerificationStatus fieldVerificationStatus)
        {
            Result = fieldVerificationStatus;
        }

        /// <summary> Gets the result of the verification. </summary>
        public FieldVerificationStatus Result { get; }
    }
}
