namespace MyLib.Logging
{
    public enum LogLevel
    {
        Critical,
        Error,
        Warning,
        Info
    }

    /// <summary>
    /// Receives log messages, each with its source and level.
    /// </summary>
    public interface IConcurrentLogListener
    {
        void Log(string source, LogLevel level, string message);
    }
}
