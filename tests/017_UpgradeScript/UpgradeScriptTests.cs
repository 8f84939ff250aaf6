using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Velneto.Tests.UpgradeScript
{
    /// <summary>Runs GenerateUpgradeScript.exe from the shell, as it is used.</summary>
    public class UpgradeScriptTests
    {
        /// <summary>
        /// The tool is expected beside the test assembly.
        /// </summary>
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GenerateUpgradeScript.exe");

        static string Run(string args)
        {
            // The tool runs under mono. The path is quoted so a base directory with spaces stays
            // one argument.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before waiting. Otherwise a child that fills the pipe
                // would block and WaitForExit would never return.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void MissingOrUnknownArgumentsPrintTheUsage()
        {
            Assert.StartsWith("Usage: GenerateUpgradeScript", Run(""));
            Assert.Contains("Unknown argument: /bogus", Run("/bogus"));
        }

        [Fact]
        public void ReportsTheDatabasesItCannotReachAndWritesNoScript()
        {
            using (TestConfig t = new TestConfig().File("target.mdb", "master"))
            {
                // The SQL Server name uses the host,port form, here port 1 on loopback.
                string output = Run(string.Format("/app:PM /configdb:ProductDB /target:{0} /extract:{1} /appdb:{2} /sqlserver:127.0.0.1,1 /sqldb:Products /script:{3}",
                    t.PathOf("target.mdb"), t.PathOf("extract.mdb"), t.PathOf("app.mdb"), t.PathOf("upgrade.sql")));

                Assert.Contains("Cannot open the Access database", output);
                Assert.Contains("Cannot reach SQL Server '127.0.0.1,1'", output);
                // The extract still holds the target's content though no database could be
                // reached.
                Assert.Equal("master", File.ReadAllText(t.PathOf("extract.mdb")));
                Assert.False(File.Exists(t.PathOf("upgrade.sql")));
                // The log is written beside the other files and records that the run produced no
                // script.
                Assert.Contains("no script was written", File.ReadAllText(t.PathOf("GenerateUpgradeScript.log")));
            }
        }
    }
}
