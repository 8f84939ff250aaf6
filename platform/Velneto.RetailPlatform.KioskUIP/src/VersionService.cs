using System.Diagnostics;
using System.Reflection;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>The product version that the kiosk screens show: the running program's version.</summary>
    public static class VersionService
    {
        public static string ProductVersion
        {
            get
            {
                Assembly program = Assembly.GetEntryAssembly() ?? typeof(VersionService).Assembly;
                return FileVersionInfo.GetVersionInfo(program.Location).ProductVersion;
            }
        }
    }
}
