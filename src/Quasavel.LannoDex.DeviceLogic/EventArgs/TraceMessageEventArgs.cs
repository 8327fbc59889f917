namespace Quasavel.LannoDex.DeviceLogic.EventArgs
{
    /// <summary>
    /// The TraceMessageEventArsg class is used to forward the string of a firmware command or response to MAyA.
    /// </summary>
    public class TraceMessageEventArgs : System.EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceMessageEventArgs" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TraceMessageEventArgs(string message)
        {
            // The message is stored exactly as given, with no null or empty check, and it cannot
            // change afterwards because Message has no setter.
            this.Message = message;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; }

        #endregion Properties
    }
}
