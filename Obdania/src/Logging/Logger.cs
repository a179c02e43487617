using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Obdania.Logging
{
    /// <summary>
    /// A named logger; every entry goes to each of the shared writers, in the order they were added,
    /// and is flushed at once so the log file is current while the program runs.
    /// </summary>
    public sealed class Logger
    {
        public static readonly List<LogWriter> Writers = new List<LogWriter>();

        private readonly string name;

        private Logger(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Named after the class that calls it, normally from a static field initializer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            return new Logger(new StackFrame(1).GetMethod().DeclaringType.Name);
        }

        public static void FlushWriters()
        {
            foreach (LogWriter writer in Writers)
            {
                writer.Flush();
            }
        }

        public void Info(string message)
        {
            Write(LogLevel.Info, message, null);
        }

        public void Error(string message, Exception exception)
        {
            Write(LogLevel.Error, message, exception);
        }

        private void Write(LogLevel level, string message, Exception exception)
        {
            LogEntry entry = new LogEntry(DateTime.Now, level, name, message, exception);
            foreach (LogWriter writer in Writers)
            {
                writer.Write(entry);
                writer.Flush();
            }
        }
    }
}
