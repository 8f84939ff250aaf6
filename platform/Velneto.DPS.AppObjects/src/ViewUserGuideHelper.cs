using System.Collections;
using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>A user guide on the guide disc: the program to run, relative to the disc's root.</summary>
    public class ViewUGInfo
    {
        public string CommandName { get; set; }
        public bool PleaseWaitEnabled { get; set; }
        /// <summary>Seconds the please-wait box stays up after the start.</summary>
        public int PleaseWaitDuration { get; set; }
        public bool WindowWaitForExit { get; set; }
    }

    /// <summary>The user guides to look for: one ViewUGInfo per sub-key of DPSAppObjectsSettings\UserGuides, in settings order.</summary>
    public class ViewUserGuideHelper
    {
        public const string UserGuidesKey = @"DPSAppObjectsSettings\UserGuides";

        public ArrayList UGList
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (string name in Cfg.GetSubKeyNames(UserGuidesKey))
                {
                    string key = UserGuidesKey + "\\" + name;
                    ViewUGInfo info = new ViewUGInfo();
                    info.CommandName = Cfg.GetString(key, "CommandName", "");
                    info.PleaseWaitEnabled = Cfg.GetBool(key, "PleaseWaitEnabled", false);
                    info.PleaseWaitDuration = Cfg.GetInt(key, "PleaseWaitDuration", 0);
                    info.WindowWaitForExit = Cfg.GetBool(key, "WindowWaitForExit", false);
                    list.Add(info);
                }
                return list;
            }
        }
    }
}
