/*
 * Wraps one COM connection with a count of the handles using it and a one-slot semaphore. Requests
 * from different threads go through one at a time, and the connection is ended only when the last
 * handle is disposed.
 */
using System;
using System.Threading;
using CallaDex;

namespace Quasavel.LannoDex.UsbCommunication
{
    /// <summary>
    /// USB connection to one device, shared by all users of that device.
    /// </summary>
    internal class UsbConnection : IDisposable
    {
        private readonly SemaphoreSlim _usbConnectionLock;
        /// <summary>
        /// Starts at 1 for the creating handle and is changed without locking; the shown callers
        /// hold UsbCommunication's mutex.
        /// </summary>
        private int _deviceCounter;

        public UsbConnection(IUSB usbConnection)
        {
            Connection = usbConnection;
            this._deviceCounter = 1;
            this._usbConnectionLock = new SemaphoreSlim(1);
        }

        /// <summary>
        /// Gets or sets the USB connection.
        /// </summary>
        public IUSB Connection { get; set; }

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this._deviceCounter -= 1;
            if (this._deviceCounter == 0)
            {
                Connection.KillComm();
                try
                {
                    // ReleaseComObject throws ArgumentException when the object is not a COM
                    // object; that case is ignored and Connection is still cleared.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Connection);
                }
                catch (ArgumentException)
                {
                }
                Connection = null;
                
            }

        }
        #endregion


        public string SendCommand(string message, TimeSpan timeout)
        {
            this._usbConnectionLock.Wait();
            var returnValue = string.Empty;
            try
            {
                // The timeout is passed as whole seconds rounded by Convert.ToInt32, so 1 s
                // becomes 1 and 180 s becomes 180.
                returnValue = Connection.Request(message, Convert.ToInt32(timeout.TotalSeconds));
            }
            finally
            {
                this._usbConnectionLock.Release();
            }

            return returnValue;
        }

        public void AddDevice()
        {
            this._deviceCounter += 1;
        }
    }
}
