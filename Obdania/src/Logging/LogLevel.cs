namespace Obdania.Logging
{
    /// <summary>
    /// An enumeration defining the severity of a log message.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Members are listed in order of increasing severity.
        /// </summary>
        Info,
        Warn,
        Error
    }
}
