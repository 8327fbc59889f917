/*
 * Plain internal exception type with only the three standard constructors and no extra fields, so
 * it carries just a message and an inner exception.
 */
namespace Quasavel.LannoDex.DeviceLogic.Exceptions
{
    using System;

    internal class ParameterNotAddableException : Exception
    {
        public ParameterNotAddableException()
        {
        }

        public ParameterNotAddableException(string message)
            : base(message)
        {
        }

        public ParameterNotAddableException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
