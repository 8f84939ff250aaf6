using System;

namespace Velneto.RetailPlatform.Logging
{
    public interface ILoggingHelper
    {
        void LogErr(string fmt, params object[] args);
        void LogWarn(string fmt, params object[] args);
        void LogInfo(string fmt, params object[] args);
        void LogDebug(string fmt, params object[] args);
        void LogConcern(string fmt, params object[] args);
        void LogException(Exception ex);
        void LogException(Exception ex, string fmt, params object[] args);
        int LogLevel { get; }
    }

    /// <summary>
    /// A component's logger: each line carries the component name given at construction.
    /// </summary>
    public class LoggingHelper : ILoggingHelper
    {
        protected readonly string m_component;

        public LoggingHelper(string component)
        {
            m_component = component;
        }

        public void LogErr(string fmt, params object[] args) { LogWriter.Write(EventSeverity.Error, m_component, fmt, args); }
        public void LogWarn(string fmt, params object[] args) { LogWriter.Write(EventSeverity.Warning, m_component, fmt, args); }
        public void LogInfo(string fmt, params object[] args) { LogWriter.Write(EventSeverity.Info, m_component, fmt, args); }
        public void LogDebug(string fmt, params object[] args) { LogWriter.Write(EventSeverity.Debug, m_component, fmt, args); }
        /// <summary>
        /// A concern is written as a warning with a "CONCERN: " prefix.
        /// </summary>
        public void LogConcern(string fmt, params object[] args) { LogWriter.Write(EventSeverity.Warning, m_component, "CONCERN: " + fmt, args); }

        /// <summary>Every level is written, so the level is Debug.</summary>
        public int LogLevel { get { return (int)LoggingLevel.Debug; } }

        public void LogEvent(EventSeverity severity, EventCategory category, string fmt, params object[] args)
        {
            // The category is added to the component name, for example "MediaSupport(Undefined)".
            LogWriter.Write(severity, m_component + "(" + category + ")", fmt, args);
        }

        public void LogException(Exception ex)
        {
            // The exception is passed as an argument, so braces in its text are never read as
            // format items.
            LogWriter.Write(EventSeverity.Error, m_component, "{0}", ex);
        }

        public void LogException(Exception ex, string fmt, params object[] args)
        {
            // With no arguments fmt is used as it is, so braces in it are not parsed. With
            // arguments, a malformed fmt makes string.Format throw FormatException.
            string message = (args == null || args.Length == 0) ? fmt : string.Format(fmt, args);
            // The message comes first, then the exception on its own line.
            LogWriter.Write(EventSeverity.Error, m_component, "{0}{1}{2}", message, Environment.NewLine, ex);
        }
    }

    /// <summary>
    /// Logger of an event source (the Windows event log's role); its lines go to the same log.
    /// </summary>
    public class EventLoggingHelper : LoggingHelper
    {
        public EventLoggingHelper(string source) : base(source)
        {
        }
    }

    public interface ILogEvent
    {
        void LogEvent(EventSeverity severity, EventCategory category, string fmt, params object[] args);
        void LogEvent(EventSeverity severity, string fmt, params object[] args);
    }

    public interface IGlobalLogEvent
    {
        ILogEvent GetEventLogger(string source, EventSeverity minSeverity);

        void LogEvent(string source, EventSeverity severity, int id, string message);
    }

    /// <summary>
    /// The process-wide event logger; GetEventLogger gives a source's logger that drops events
    /// below its minimum severity.
    /// </summary>
    public class GlobalEventLogger : IGlobalLogEvent
    {
        /// <summary>
        /// A single instance for the process, returned by GlobalLogger.
        /// </summary>
        private static readonly GlobalEventLogger s_logger = new GlobalEventLogger();

        public static IGlobalLogEvent GlobalLogger
        {
            get { return s_logger; }
        }

        public ILogEvent GetEventLogger(string source, EventSeverity minSeverity)
        {
            // Each call gives a new logger; loggers are not shared by source.
            return new SourceLogger(source, minSeverity);
        }

        public void LogEvent(string source, EventSeverity severity, int id, string message)
        {
            // The id is written in parentheses before the message, for example "(42) Disk full".
            LogWriter.Write(severity, source, "({0}) {1}", id, message);
        }

        private class SourceLogger : ILogEvent
        {
            private readonly string m_source;
            private readonly EventSeverity m_min;

            public SourceLogger(string source, EventSeverity min)
            {
                m_source = source;
                m_min = min;
            }

            public void LogEvent(EventSeverity severity, EventCategory category, string fmt, params object[] args)
            {
                // Events at exactly the minimum severity are written. The comparison uses the
                // enum's numeric order.
                if (severity >= m_min)
                    LogWriter.Write(severity, m_source + "(" + category + ")", fmt, args);
            }

            public void LogEvent(EventSeverity severity, string fmt, params object[] args)
            {
                LogEvent(severity, EventCategory.Undefined, fmt, args);
            }
        }
    }
}
