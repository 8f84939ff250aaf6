using System;

namespace Velneto.DPS.ManageOrders
{
    /// <summary>The task-session object ("startup-info") that records when the application started.</summary>
    public class DPSStartupInfo
    {
        public DPSStartupInfo()
        {
            StartupTime = DateTime.Now;
        }

        public DateTime StartupTime { get; set; }
    }
}
