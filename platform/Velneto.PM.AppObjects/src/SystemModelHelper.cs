using System;
using System.Linq;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Features of this machine's model: the comma list SystemModelPrivate\Models\&lt;model&gt;/Features,
    /// where model is Sysver.SysModel.
    /// </summary>
    public class SystemModelHelper
    {
        /// <summary>True when the model has every one of the features (case-insensitive).</summary>
        public bool IsModelCompatible(string[] features)
        {
            string list = Cfg.GetString(@"SystemModelPrivate\Models\" + Sysver.SysModel, "Features", "");
            string[] modelFeatures = list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
            return features.All(f => modelFeatures.Contains(f, StringComparer.OrdinalIgnoreCase));
        }
    }
}
