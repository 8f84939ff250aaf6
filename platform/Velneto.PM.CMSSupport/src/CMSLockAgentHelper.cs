using Velneto.RetailPlatform.Config;

namespace Velneto.PM.CMSSupport
{
    /// <summary>
    /// The lock that the content management system (CMS) agent sets while it owns the kiosk's
    /// setup: CMSSupport\LockAgent/Locked (default false).
    /// </summary>
    public static class CMSLockAgentHelper
    {
        public static bool IsLocked
        {
            get { return Cfg.GetBool(@"CMSSupport\LockAgent", "Locked", false); }
        }
    }
}
