using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Printing
{
    /// <summary>
    /// The poster logical printers, one key each under the PosterLPValues config set; the
    /// Releasing value tells whether the printer is releasing queued poster jobs.
    /// </summary>
    public static class PosterLPHelper
    {
        private static readonly LoggingHelper s_log = new LoggingHelper("PosterLPHelper");

        /// <summary>Marks every poster logical printer as not releasing.</summary>
        public static void SetAllPosterLPsNotReleasing()
        {
            foreach (string lp in Cfg.GetSubKeyNames("PosterLPValues"))
            {
                if (!Cfg.SetString(@"PosterLPValues\" + lp, "Releasing", "false"))
                    s_log.LogWarn("Could not clear Releasing of poster printer {0}", lp);
            }
        }
    }
}
