using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// Turns a location such as "{config}\Menu.xml" into a full path: each {token} is replaced by
    /// the folder of that name in the Folders key of the config-set container file (tokens may
    /// nest), {system-base} by the SystemBase folder. Backslashes become this platform's separator
    /// and a relative result is taken from the SystemBase folder.
    /// </summary>
    public static class PathAccessor
    {
        private static readonly Regex s_token = new Regex(@"\{([^{}]+)\}");

        public static string Qualify(string location)
        {
            if (location == null)
                return null;
            string result = location;
            for (int depth = 0; depth < 10 && s_token.IsMatch(result); depth++)
                result = s_token.Replace(result, m => GetFolder(m.Groups[1].Value) ?? m.Value);
            if (Path.DirectorySeparatorChar == '/')
                result = result.Replace('\\', '/');
            if (result.Length > 0 && !Path.IsPathRooted(result))
                result = Path.Combine(ConfigSetManager.SystemBase, result);
            return result;
        }

        /// <summary>The full path of the folder that a token names, e.g. GetPath("diags-root").</summary>
        public static string GetPath(string name)
        {
            return Qualify("{" + name + "}");
        }

        private static string GetFolder(string name)
        {
            if (name == "system-base")
                return ConfigSetManager.SystemBase;
            return Cfg.CfgMgr.GetFolder(name);
        }
    }
}
