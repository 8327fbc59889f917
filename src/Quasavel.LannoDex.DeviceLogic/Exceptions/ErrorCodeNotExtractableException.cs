/*
 * Exception for a firmware reply from which no error code could be read; it can carry that reply
 * text.
 */
namespace Quasavel.LannoDex.DeviceLogic.Exceptions
{
    using System;

    internal class ErrorCodeNotExtractableException : Exception
    {
        public string ResponseString { get; private set; }

        public ErrorCodeNotExtractableException()
        {
        }

        public ErrorCodeNotExtractableException(string message)
            : base(message)
        {
        }

        public ErrorCodeNotExtractableException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Only this constructor sets ResponseString; the others leave it null.
        /// </summary>
        public ErrorCodeNotExtractableException(string message, string responseString)
            : base(message)
        {
            this.ResponseString = responseString;
        }
    }
}
