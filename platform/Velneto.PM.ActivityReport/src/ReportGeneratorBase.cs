using System;
using System.IO;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.ActivityReport
{
    /// <summary>
    /// The report's labels and time stamps. Labels are text keys: the value &lt;item&gt; of
    /// ActivityReportPrivate\&lt;VersionPath&gt;\Labels, else the item itself.
    /// </summary>
    public class ActivityReportConfigHelper
    {
        /// <summary>The report layout version whose labels are used ("V1" ...).</summary>
        public string VersionPath { get; set; }

        /// <summary>When the activity log was last cleared (TimeStampPrivateValues/ActivityLogCleared), "" if never.</summary>
        public string getLastActivityClearedTimeStamp()
        {
            return Cfg.GetString("TimeStampPrivateValues", "ActivityLogCleared", "");
        }

        public string GetLabelFor(string item)
        {
            return Cfg.GetString(@"ActivityReportPrivate\" + VersionPath + @"\Labels", item, item);
        }
    }

    /// <summary>
    /// Base of the activity-report writers: a writer overrides generate and builds its text lines
    /// with these helpers (a 40-character label column, then right-aligned 10-character value
    /// columns; texts translated through MediaSupport).
    /// </summary>
    public class ReportGeneratorBase
    {
        private const int LabelWidth = 40;
        private const int ValueWidth = 10;
        private const int LineWidth = 64;

        protected LoggingHelper _log;
        protected ActivityReportConfigHelper configHelper = new ActivityReportConfigHelper();

        public ReportGeneratorBase()
        {
            _log = new LoggingHelper(GetType().Name);
        }

        /// <summary>Writes the report to the file; false when it could not.</summary>
        public virtual bool generate(string fullFileName)
        {
            return false;
        }

        protected string printDivider(char c)
        {
            return new string(c, LineWidth);
        }

        protected void printSectionDivider(TextWriter tw, string title)
        {
            tw.WriteLine(printDivider('='));
            tw.WriteLine(title);
            tw.WriteLine(printDivider('='));
        }

        protected string AssembleLine2Col(string label, object value)
        {
            return (label ?? "").PadRight(LabelWidth) + Convert.ToString(value).PadLeft(ValueWidth);
        }

        protected string AssembleLine3Col(string label, string value, string extra)
        {
            return (label ?? "").PadRight(LabelWidth) + (value ?? "").PadLeft(ValueWidth) + "  " + extra;
        }

        /// <summary>The text of a text key (the key itself when it has none).</summary>
        protected string translate(string key)
        {
            return MediaSupport.Instance.GetTextString(key);
        }

        protected string getTitleString(string tag)
        {
            return translate(configHelper.GetLabelFor(tag));
        }

        /// <summary>The title of an edit type's total: the tag EDIT_&lt;TYPE&gt;_TOTAL.</summary>
        protected string getEditTitleString(string editType)
        {
            return getTitleString("EDIT_" + editType.ToUpperInvariant() + "_TOTAL");
        }

        /// <summary>The product-name text of a label key.</summary>
        protected string TextDatabaseKey(string label)
        {
            return translate(label);
        }

        /// <summary>The label key, or the key that ActivityReportPrivate\LabelOverrides gives in its place.</summary>
        protected string TextDatabaseKeyWithOverride(string label)
        {
            return Cfg.GetString(@"ActivityReportPrivate\LabelOverrides", label, label);
        }
    }
}
