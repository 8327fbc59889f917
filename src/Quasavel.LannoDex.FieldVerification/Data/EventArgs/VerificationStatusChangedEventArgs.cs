using Quasavel.LannoDex.FieldVerification.Data.Verification;

namespace Quasavel.LannoDex.FieldVerification.Data.EventArgs
{
    /// <summary> An event, which is raised when the verification status has changed. </summary>
    public class VerificationStatusChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Wraps the current status object, so subscribers see the instance supplied at raise time.
        /// </summary>
        public VerificationStatusChangedEventArgs(FieldVerificationStatus fieldVerificationStatus)
        {
            FieldVerificationStatus = fieldVerificationStatus;
        }

        /// <summary> Gets the status of the verification. </summary>
        public FieldVerificationStatus FieldVerificationStatus { get; }
    }
}
