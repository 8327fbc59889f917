/*
 * Exception that can carry the parsed firmware reply whose error caused it.
 */
namespace Quasavel.LannoDex.DeviceLogic.Exceptions
{
    using System;

    internal class FirmwareErrorReceivedException : Exception
    {
        public IFwResponse FwResponse { get; set; }

        public FirmwareErrorReceivedException()
        {
        }

        public FirmwareErrorReceivedException(string message)
            : base(message)
        {
        }

        public FirmwareErrorReceivedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// This constructor sets no message, so Message is the base default text; read FwResponse
        /// for the details.
        /// </summary>
        public FirmwareErrorReceivedException(IFwResponse fwResponse)
        {
            this.FwResponse = fwResponse;
        }
    }
}
