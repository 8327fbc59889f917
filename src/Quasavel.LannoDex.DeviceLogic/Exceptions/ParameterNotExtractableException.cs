/*
 * Exception for a firmware reply from which a parameter value could not be read; it can carry that
 * reply text.
 */
namespace Quasavel.LannoDex.DeviceLogic.Exceptions
{
    using System;

    internal class ParameterNotExtractableException : Exception
    {
        public string ResponseString { get; private set; }

        public ParameterNotExtractableException()
        {
        }

        public ParameterNotExtractableException(string message)
            : base(message)
        {
        }

        public ParameterNotExtractableException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Only this constructor sets ResponseString; the other three leave it null.
        /// </summary>
        public ParameterNotExtractableException(string message, string responseString)
            : base(message)
        {
            this.ResponseString = responseString;
        }
    }
}
