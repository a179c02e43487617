/*
 * Output target that receives log entries and buffers them until flushed.
 */
namespace Obdania.Logging
{
    public abstract class LogWriter
    {
        public abstract void Write( LogEntry entry );

        public abstract void Flush();
    }
}
