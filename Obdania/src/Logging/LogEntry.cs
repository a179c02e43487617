/*
 * Carries one log record from a logger to the log writers.
 */
using System;

namespace Obdania.Logging
{
    public struct LogEntry
    {
        /// <summary>
        /// The chained this() initializes every auto-property first, which a struct constructor
        /// needs before assigning them.
        /// </summary>
        public LogEntry( DateTime timestamp, LogLevel logLevel, string loggerName, string message, Exception exception ) : this()
        {
            Timestamp = timestamp;
            LogLevel = logLevel;
            LoggerName = loggerName;
            Message = message;
            Exception = exception;
        }

        public DateTime Timestamp { get; set; }

        public LogLevel LogLevel { get; set; }

        public string LoggerName { get; set; }

        public string Message { get; set; }

        public Exception Exception { get; set; }
    }
}
