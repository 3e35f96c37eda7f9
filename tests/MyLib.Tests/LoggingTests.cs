/*
 * Tests TraceLogListener by attaching a collector to the global Trace listeners and logging once
 * at each level. The collector is removed in a finally block so that later tests do not receive
 * its output. The lines it gathers are then compared with the expected source, level and message
 * text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using MyLib.Logging;
using Xunit;

namespace MyLib.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Only whole lines are recorded; Write is ignored, so each message becomes one entry.
        /// </summary>
        class LineCollector : TraceListener
        {
            public readonly List<string> Lines = new List<string>();

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                Lines.Add(message);
            }
        }

        [Fact]
        public void TraceLogListenerWritesEachLevelToTrace()
        {
            var collector = new LineCollector();
            Trace.Listeners.Add(collector);
            try
            {
                IConcurrentLogListener listener = new TraceLogListener();
                listener.Log("app", LogLevel.Critical, "a");
                listener.Log("app", LogLevel.Error, "b");
                listener.Log("app", LogLevel.Warning, "c");
                listener.Log("app", LogLevel.Info, "d");
            }
            finally
            {
                Trace.Listeners.Remove(collector);
            }
            // Each line is "source:\tLevel:\tmessage", and Critical appears as "Fail".
            Assert.Equal(new[] { "app:\tFail:\ta", "app:\tError:\tb", "app:\tWarning:\tc", "app:\tInfo:\td" }, collector.Lines);
        }
    }
}
