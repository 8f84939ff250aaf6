/*
 * Subclass of MultiplexedXmlConfigSet whose only change is that SyncMultiProcess always returns
 * true.
 */
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    class SyncedMultiplexedXmlConfigSet : MultiplexedXmlConfigSet
    {
        protected override bool SyncMultiProcess
        {
            get { return true; }
        }
    }
}
