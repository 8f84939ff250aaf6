using System;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>The settings groups that a BRALAREN settings disc may load: the comma list SaveLoadSettingsPrivate\Groups/AllowedBralarenSettings.</summary>
    public static class SaveLoadSettingsHelper
    {
        public static string[] AllowedBralarenSettings
        {
            get
            {
                string list = Cfg.GetString(@"SaveLoadSettingsPrivate\Groups", "AllowedBralarenSettings", "");
                return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
