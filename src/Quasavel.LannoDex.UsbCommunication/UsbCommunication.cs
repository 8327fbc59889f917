/*
 * Gives callers a handle to a device chosen by serial number, while all handles for one serial
 * share a single COM connection held in a static dictionary. Construction and disposal run under
 * one static mutex. The first handle for a serial creates and initializes the COM object, later
 * handles only raise its user count, and disposal lowers the count and removes the entry once the
 * connection is released. Each firmware command gets a short or long timeout from its text and is
 * retried once with the long timeout on certain error codes.
 */
namespace Quasavel.LannoDex.UsbCommunication
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;

    using Quasavel.LannoDex.DeviceLogic;

    /// <summary>
    ///     Provides synchronized USB communication with the device.
    /// </summary>
    public class UsbCommunication : ICommunication, IDisposable
    {
        #region Fields
        /// <summary>
        /// Static, so it serializes construction and disposal across all instances and guards the
        /// check-then-add and count-then-remove steps on the shared dictionary.
        /// </summary>
        private static readonly Mutex CommunicationLock = new Mutex();

        /// <summary>
        /// Keyed by serial number, with one entry per device that still has live handles, shared by
        /// every instance for that serial.
        /// </summary>
        private static ConcurrentDictionary<string, UsbConnection> _usbConnections = new ConcurrentDictionary<string, UsbConnection>();

        private readonly string _serialNumber;

        /// <summary>
        /// The default timeout.
        /// </summary>
        private readonly TimeSpan _defaultTimeout = TimeSpan.FromSeconds(180);

        /// <summary>
        /// The request command timeout. This timeout is used for the actual temperature and speed and velocity commands.
        /// These should return almost immediately. If the response reports an error the command is repeated
        /// with the default timeout.
        /// </summary>
        private readonly TimeSpan _requestCommandTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// The request feedback commands. The regex describes all commands that queries
        /// actual values (i.e. speed or temperature). These are the requests
        /// sent with the short timeout.
        /// </summary>
        private readonly ConcurrentBag<Regex> _requestFwCommands = new ConcurrentBag<Regex>()
                {
                    new Regex("T[0-7]RF"),
                    new Regex("T[0-7]AMRF"),
                    new Regex("T[0-7]VL"), 
                    new Regex("T[0-7]DMVL"), 
                    new Regex("T[0-7]VA"), 
                    new Regex("T[0-7]DMVA"), 
                    new Regex("T[0-7]VS"), 
                    new Regex("T[0-7]DMVS"), 
                    new Regex("T[0-7]VR"),
                    new Regex("T[0-7]DMVR"),
                    new Regex("T[0-7]VD"), 
                    new Regex("T[0-7]DMVD"), 
                    new Regex("T[0-7]VG"), 
                    new Regex("T[0-7]DMVG"), 
                    new Regex("T[0-7]VC"), 
                    new Regex("T[0-7]HMVC"),
                    new Regex("T[0-7]VT"),
                    new Regex("T[0-7]HMVT"),
                    new Regex("T[0-7]VP"),
                    new Regex("T[0-7]HMVP"),
                    new Regex("T[0-7]VN"), 
                    new Regex("T[0-7]HMVN"),
                    new Regex("T[0-7]QS"),
                    new Regex("T[0-7]AMQS"),
                    new Regex("T[0-7]QA"),
                    new Regex("T[0-7]AMQA"),
                    new Regex("T[0-7]QB"),
                    new Regex("T[0-7]AMQB"),
                    new Regex("T[0-7]QU"),
                    new Regex("T[0-7]AMQU"),
                    new Regex("T[0-7]QV"),
                    new Regex("T[0-7]AMQV"),
                    new Regex("T[0-7]VI"), 
                    new Regex("T[0-7]AMVI"),
                    new Regex("T[0-7]VW"),
                    new Regex("T[0-7]AMVW"),
                };
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="UsbCommunication"/> class. 
        /// </summary>
        public UsbCommunication(int prodId, string serialNumber)
        {
            // Held across the ContainsKey check and the insert, so two constructors for the same
            // serial cannot both create a COM object.
            CommunicationLock.WaitOne();
            try
            {
                if(!_usbConnections.ContainsKey(serialNumber))
                {
                    // Creates the COM object from its class id and uses it through the IUSB
                    // interface.
                    var connection = (CallaDex.IUSB)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("CBC84177-F68B-4957-A560-DF25992FCEEB")));
                    try
                    {
                        connection.InitObject(prodId, serialNumber);
                    }
                    catch
                    {
                        // If InitObject fails, the object is released and no entry is added, so a
                        // later constructor starts fresh; the exception propagates.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(connection);
                        throw;
                    }

                    _usbConnections[serialNumber] = new UsbConnection(connection);
                }
                else
                {
                    // An existing connection is reused and prodId is not used; only the user count
                    // rises, so every instance needs its own Dispose.
                    _usbConnections[serialNumber].AddDevice();
                }
                
                this._serialNumber = serialNumber;

            }
            finally
            {
                // Released in finally so a failing InitObject or cast does not leave the mutex
                // owned by this thread and block later callers.
                CommunicationLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Registers like the public constructor but stores the given connection instead of
        /// creating one; if the serial is already registered, that connection is not stored.
        /// </summary>
        internal UsbCommunication(int prodId, string serialNumber, CallaDex.IUSB connection)
        {
            CommunicationLock.WaitOne();
            try
            {
                if (!_usbConnections.ContainsKey(serialNumber))
                {
                    _usbConnections[serialNumber] = new UsbConnection(connection);
                }
                else
                {
                    _usbConnections[serialNumber].AddDevice();
                }

                this._serialNumber = serialNumber;

            }
            finally
            {
                CommunicationLock.ReleaseMutex();
            }
        }
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            CommunicationLock.WaitOne();
            try
            {
                // Lowers the shared user count; the connection is only ended and released when
                // this was the last handle.
                _usbConnections[_serialNumber].Dispose();
                // A null Connection means the count reached zero, so the entry is removed.
                // Example: with two handles for one serial, the first Dispose leaves count 1 and
                // keeps the entry, and the second removes it.
                if (_usbConnections[_serialNumber].Connection == null && !_usbConnections.TryRemove(_serialNumber, out _))
                {
                    throw new InvalidOperationException("Failed to remove connection with usb id " + _serialNumber + ".");
                }
            }
            finally
            {
                CommunicationLock.ReleaseMutex();
            }
        }
        #endregion


        #region Implementation of ICommunication
        /// <summary>
        /// Sends a command to the firmware of the device
        /// </summary>
        /// <param name="command"> A command string </param>
        /// <param name="parameterString"> A parameter string </param>
        /// <returns>The return value</returns>
        public virtual string SendFirmwareCommand(string command, string parameterString)
        {
            var usbCommand = command + parameterString;

            // Only the command is tested, not the parameters, and the patterns are unanchored, so
            // a match anywhere counts. Example: "T2VL" gets 1 second, while "T8VL" matches nothing
            // because the digit must be 0-7, so it gets 180 seconds.
            var timeout = this._requestFwCommands.Any(commandPattern => commandPattern.IsMatch(command))
                              ? this._requestCommandTimeout
                              : this._defaultTimeout;

            // The entry is missing once the last handle for this serial has been disposed.
            if (!_usbConnections.TryGetValue(_serialNumber, out var connection))
            {
                throw new InvalidOperationException("No USB connection opened for serial number " + this._serialNumber + ".");
            }

            // CommunicationLock is not taken here; requests on one connection are serialized by
            // that connection's own semaphore.
            var response = connection.SendCommand(usbCommand, timeout);

            if (response != null)
            {
                // A response containing er32 or er98 is sent once more with the 180-second
                // timeout, and the second response is returned whatever it holds. A null response
                // is returned without a retry.
                if (response.Contains("er32") || response.Contains("er98"))
                {
                    response = connection.SendCommand(usbCommand, _defaultTimeout);
                }
            }

            return response;
        }
        #endregion
    }
}
