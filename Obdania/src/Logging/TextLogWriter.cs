/*
 * Writes log entries as plain text lines to any TextWriter, such as the console, a newly created
 * file or a stream.
 */
using System;
using System.IO;

namespace Obdania.Logging
{
    public class TextLogWriter : LogWriter
    {
        /// <summary>
        /// Shared writer for standard output.
        /// </summary>
        public static readonly TextLogWriter ConsoleLogWriter = new TextLogWriter( Console.Out );

        private readonly TextWriter writer;

        public TextLogWriter( TextWriter writer )
        {
            this.writer = writer;
        }

        public static TextLogWriter FromFile( string path )
        {
            // File.CreateText overwrites an existing file at the path.
            return new TextLogWriter( File.CreateText( path ) );
        }

        public static TextLogWriter FromStream( Stream stream )
        {
            return new TextLogWriter( new StreamWriter( stream ) );
        }

        public override void Write(LogEntry entry)
        {
            // Produces one line of a year-month-day 24-hour timestamp, the level in upper case,
            // the logger name and the message. Write does not flush, so output can stay buffered
            // until Flush is called.
            writer.WriteLine( "{0:yyyy-MM-dd HH:mm:ss} {1} {2}: {3}", entry.Timestamp, entry.LogLevel.ToString().ToUpper(), entry.LoggerName, entry.Message );
            if ( entry.Exception != null )
            {
                // The exception's full text, including its stack trace, follows on separate lines.
                writer.WriteLine( entry.Exception );
            }
        }

        public override void Flush()
        {
            writer.Flush();
        }
    }
}
