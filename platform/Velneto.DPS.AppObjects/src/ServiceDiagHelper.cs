using System.Collections;
using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>One button of the service-diagnostics screen: a kiosk screen to go to, or a program to run.</summary>
    public class ServiceDiagInfo
    {
        public string LabelName { get; set; }
        public string ButtonName { get; set; }
        public bool IsKioskForm { get; set; }
        public string NavigateValue { get; set; }
        public string CommandName { get; set; }
        public bool ConfirmNeeded { get; set; }
        public string ConfirmDialogText { get; set; }
        public bool MaintModeNeeded { get; set; }
        public string MaintModePrinterName { get; set; }
        public string WorkingDir { get; set; }
        /// <summary>NORMAL, MIN, MAX or HIDDEN.</summary>
        public string WindowStyle { get; set; }
        public bool WindowWaitForExit { get; set; }
        public bool RebootNeeded { get; set; }
        public string RebootDialogText { get; set; }
    }

    /// <summary>The service-diagnostics buttons: one ServiceDiagInfo per sub-key of DPSAppObjectsSettings\ServiceDiag, in settings order.</summary>
    public class ServiceDiagHelper
    {
        public const string ServiceDiagKey = @"DPSAppObjectsSettings\ServiceDiag";

        public ArrayList ButtonList
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (string name in Cfg.GetSubKeyNames(ServiceDiagKey))
                {
                    string key = ServiceDiagKey + "\\" + name;
                    ServiceDiagInfo info = new ServiceDiagInfo();
                    info.LabelName = Cfg.GetString(key, "LabelName", "");
                    info.ButtonName = Cfg.GetString(key, "ButtonName", "");
                    info.IsKioskForm = Cfg.GetBool(key, "IsKioskForm", false);
                    info.NavigateValue = Cfg.GetString(key, "NavigateValue", "");
                    info.CommandName = Cfg.GetString(key, "CommandName", "");
                    info.ConfirmNeeded = Cfg.GetBool(key, "ConfirmNeeded", false);
                    info.ConfirmDialogText = Cfg.GetString(key, "ConfirmDialogText", "");
                    info.MaintModeNeeded = Cfg.GetBool(key, "MaintModeNeeded", false);
                    info.MaintModePrinterName = Cfg.GetString(key, "MaintModePrinterName", "");
                    info.WorkingDir = PathAccessor.Qualify(Cfg.GetString(key, "WorkingDir", ""));
                    info.WindowStyle = Cfg.GetString(key, "WindowStyle", "NORMAL");
                    info.WindowWaitForExit = Cfg.GetBool(key, "WindowWaitForExit", false);
                    info.RebootNeeded = Cfg.GetBool(key, "RebootNeeded", false);
                    info.RebootDialogText = Cfg.GetString(key, "RebootDialogText", "");
                    list.Add(info);
                }
                return list;
            }
        }
    }
}
