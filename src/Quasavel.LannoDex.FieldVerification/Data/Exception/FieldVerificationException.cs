using System;

namespace Quasavel.LannoDex.FieldVerification.Data.Exception
{
    /// <summary>
    /// Exception which will be thrown if an exception gets catched which can occur due to an FieldVerification programming error.
    /// </summary>
    public class FieldVerificationException : System.Exception
    {
        /// <summary> Initializes the exception. </summary>
        public FieldVerificationException()
            : base()
        {
        }

        /// <summary> Initializes the exception. </summary>
        /// <param name="message">  Description of the exception. </param>
        public FieldVerificationException(
            string message)
            : base(message)
        {
        }

        /// <summary> Initializes the exception. </summary>
        /// <param name="message">  Description of the exception. </param>
        /// <param name="innerException">   The inner exception. </param>
        public FieldVerificationException(
            string message,
            System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
