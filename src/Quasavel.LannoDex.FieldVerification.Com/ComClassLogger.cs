/*
 * Adapts Microsoft.Extensions.Logging output to a single string callback. Every log call, at any
 * level, is formatted and handed to the delegate given at construction, and nothing is sent if
 * that delegate is null.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Quasavel.LannoDex.FieldVerification.Com
{
    public class ComClassLogger : ILogger
    {
        #region Private Fields
        private readonly OnTraceMessageDelegate _traceMessageDelegate;
        #endregion

        #region Constructor and Destructor
        public ComClassLogger(OnTraceMessageDelegate traceMessageDelegate)
        {
            this._traceMessageDelegate = traceMessageDelegate;
        }
        #endregion

        #region Public Methods
        public void Log<TState>(LogLevel logLevel,
            EventId eventId,
            TState state,
            Exception exception,
            Func<TState, Exception, string> formatter)
        {
            // The level name goes in front of the formatter's text, so a Warning with message "x"
            // becomes "Warning: x".
            string entry = $"{logLevel}: {formatter(state, exception)}";

            this._traceMessageDelegate?.Invoke(entry);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }
        #endregion
    }
}
