using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.PerformanceLogging
{
    /// <summary>
    /// START and END are the older names of StartOperation and EndOperation.
    /// </summary>
    public enum PerformanceEvent
    {
        StartOperation,
        EndOperation,
        START = StartOperation,
        END = EndOperation
    }

    /// <summary>
    /// Logs the start and end of timed operations of an order, with a timestamp, to the log.
    /// </summary>
    public class PerformanceLogger
    {
        private readonly string m_component;

        public PerformanceLogger(string component)
        {
            m_component = component;
        }

        public void LogEvent(PerformanceEvent evt, int orderId, string text)
        {
            LogWriter.Write(EventSeverity.Info, m_component, "PERF {0} order {1}: {2}", evt, orderId, text);
        }
    }
}
