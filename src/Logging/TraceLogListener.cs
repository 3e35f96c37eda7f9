/*
 * Writes each log entry to System.Diagnostics.Trace as source, level label and message separated
 * by tabs. Critical maps to "Fail", and any level other than Critical, Error or Warning maps to
 * "Info".
 */
using System.Diagnostics;

namespace MyLib.Logging
{
    public class TraceLogListener : IConcurrentLogListener
    {
        public void Log(string source, LogLevel level, string message)
        {
            string s;
            switch (level)
            {
                case LogLevel.Critical:
                    s = "Fail";
                    break;
                case LogLevel.Error:
                    s = "Error";
                    break;
                case LogLevel.Warning:
                    s = "Warning";
                    break;
                default:
                    s = "Info";
                    break;
            }
            Trace.WriteLine($"{source}:\t{s}:\t{message}");
        }
    }
}
