using System;
using Quasavel.LannoDex.DeviceLogic;

namespace Quasavel.LannoDex.FieldVerification.Data.Exception
{
    /// <summary>
    /// The exception which is thrown when a HHS3G response is not success/not valid.
    /// </summary>
    public class DeviceFunctionCallNotSuccessfulException : System.Exception
    {
        /// <summary>
        /// The base message stays the default text. The function name and error code are available
        /// only through the properties below.
        /// </summary>
        public DeviceFunctionCallNotSuccessfulException(string functionName, ErrorCode errorCode)
            : base()
        {
            ErrorCode = errorCode;
            FunctionName = functionName;
        }

        /// <summary> Initializes the exception. </summary>
        public DeviceFunctionCallNotSuccessfulException()
            : base()
        {
        }

        /// <summary> Initializes the exception. </summary>
        /// <param name="message">  Description of the exception. </param>
        public DeviceFunctionCallNotSuccessfulException(
            string message)
            : base(message)
        {
        }

        /// <summary>
        /// The parameterless and message-only constructors leave this at its default value.
        /// </summary>
        public ErrorCode ErrorCode { get; }

        /// <summary>
        /// Null unless the (functionName, errorCode) constructor was used.
        /// </summary>
        public string FunctionName { get; }
    }
}
