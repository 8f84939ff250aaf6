using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Media
{
    public interface IMediaSupport
    {
        string CurrentLanguage { get; set; }
        string GetTextString(string key);
        string GetTextStringSubst(string key, params string[] substitutions);
        string GetMetricOrEnglishKey(string key);
        Color GetColor(string key, Color defaultColor);
        Font GetFontForCategory(TextCategory category);
        Bitmap GetBitmap(string key);
        string GetButtonPath(string key, ButtonGraphicType type);
        string GetMultiMedia(string key);
    }

    /// <summary>
    /// Text, colours, images, sounds and movies by database key. The texts (and colours, as
    /// #RRGGBB or a colour name) come from the plain file MediaText.txt beside the program, one
    /// "key=text" line each ('#' starts a comment); a key with no text is returned as it is.
    /// Image and media files are looked up by key in the Media folder beside the program; a
    /// missing image is a blank placeholder. Substitutions fill {0}, {1} ... in a text.
    /// </summary>
    public class MediaSupport : IMediaSupport
    {
        private static readonly object s_lock = new object();
        private static MediaSupport s_instance;
        /// <summary>
        /// Keys are matched without regard to case.
        /// </summary>
        private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly LoggingHelper m_log = new LoggingHelper("MediaSupport");

        /// <summary>
        /// TextFile is read only when Instance first builds the object, so later changes have no
        /// effect. MediaFolder is read on every lookup.
        /// </summary>
        public static string TextFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MediaText.txt");
        public static string MediaFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Media");

        public static MediaSupport Instance
        {
            get
            {
                // The lock makes concurrent first calls build only one instance.
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = new MediaSupport(TextFile);
                    return s_instance;
                }
            }
        }

        public MediaSupport(string textFile)
        {
            CurrentLanguage = "en-US";
            // With no file there are no texts, so every key comes back as itself.
            if (!File.Exists(textFile))
            {
                m_log.LogWarn("Text file not found: {0}", textFile);
                return;
            }
            foreach (string line in File.ReadAllLines(textFile, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                // '#' marks a comment only in the first column. Lines with no '=' or with an empty
                // key are skipped.
                if (line.StartsWith("#") || eq <= 0)
                    continue;
                // The key is trimmed, the text is not. A repeated key keeps its last text, and a
                // literal \n becomes a line break.
                m_texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", Environment.NewLine);
            }
        }

        public string CurrentLanguage { get; set; }

        public string GetTextString(string key)
        {
            string text;
            // A null key returns null.
            return key != null && m_texts.TryGetValue(key, out text) ? text : key;
        }

        public string GetTextStringSubst(string key, params string[] substitutions)
        {
            string text = GetTextString(key);
            try
            {
                // Braces that do not parse, or an index past the substitutions, such as "{2}" with
                // one value, give the text without substitution.
                return string.Format(text, substitutions);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        /// <summary>The key's ".Metric" variant when metric display is on and that text exists.</summary>
        public string GetMetricOrEnglishKey(string key)
        {
            string metric = key + ".Metric";
            // For example, "Weight" becomes "Weight.Metric" when [Localization] "Metrics Display"
            // is true and that key exists.
            return Cfg.GetBool("Localization", "Metrics Display", false) && m_texts.ContainsKey(metric) ? metric : key;
        }

        public Color GetColor(string key, Color defaultColor)
        {
            string text;
            if (key == null || !m_texts.TryGetValue(key, out text))
                return defaultColor;
            try
            {
                // FromHtml accepts forms such as "#1E90FF" or "Red". Anything else falls back to
                // defaultColor.
                return ColorTranslator.FromHtml(text.Trim());
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }

        public Font GetFontForCategory(TextCategory category)
        {
            string name = category.ToString();
            float size = name.StartsWith("Heading") || name.StartsWith("Header") ? 18f : name.Contains("Small") ? 9f : 12f;
            // Each call creates a new Font that the caller owns and disposes.
            return new Font(FontFamily.GenericSansSerif, size);
        }

        public Bitmap GetBitmap(string key)
        {
            string file = FindFile(key, ".png", ".jpg", ".bmp", ".gif");
            if (file != null)
                return new Bitmap(file);
            return new Bitmap(1, 1);
        }

        public string GetButtonPath(string key, ButtonGraphicType type)
        {
            // The state variant comes first, for example "Ok.Pressed.png", then the plain key. The
            // result is null if neither exists.
            string file = FindFile(key + "." + type, ".png", ".jpg", ".bmp", ".gif");
            return file ?? FindFile(key, ".png", ".jpg", ".bmp", ".gif");
        }

        public string GetMultiMedia(string key)
        {
            return FindFile(key, ".swf", ".wmv", ".mp4", ".wav");
        }

        private static string FindFile(string key, params string[] extensions)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            // The extensions are tried in the order given, so a .png wins over a .jpg of the same
            // key.
            foreach (string ext in extensions)
            {
                string file = Path.Combine(MediaFolder, key + ext);
                if (File.Exists(file))
                    return file;
            }
            return null;
        }
    }
}
