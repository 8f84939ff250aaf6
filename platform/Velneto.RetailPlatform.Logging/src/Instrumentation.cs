using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Instrumentation
{
    /// <summary>
    /// The trace logger of the web services; the same members as ILoggingHelper.
    /// </summary>
    public interface ITraceLoggingHelper : ILoggingHelper
    {
    }

    public class SimpleTraceLoggingHelper : LoggingHelper, ITraceLoggingHelper
    {
        public SimpleTraceLoggingHelper(string prefix) : base(prefix)
        {
        }
    }
}
