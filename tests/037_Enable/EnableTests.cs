using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Velneto.Tests.Enable
{
    /// <summary>
    /// Runs the Enable program as the installers do, in its own process, with SystemBase pointing
    /// at a copy of the shipped settings.
    /// </summary>
    public class EnableTests
    {
        /// <summary>
        /// The exe is expected beside the test assembly, with the shipped Config folder next to it.
        /// </summary>
        static string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Velneto.PM.EnablerManagement.exe");

        /// <summary>
        /// Copies only the top-level files of the shipped Config folder, so each run changes
        /// private copies and never the shipped settings.
        /// </summary>
        static TestConfig Kiosk()
        {
            TestConfig t = new TestConfig();
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
            Directory.CreateDirectory(t.PathOf("Config"));
            foreach (string file in Directory.GetFiles(shipped))
                File.Copy(file, Path.Combine(t.PathOf("Config"), Path.GetFileName(file)));
            return t;
        }

        static int Run(TestConfig t, out string output, params string[] args)
        {
            // Arguments are joined with spaces. One that contains a space must carry its own
            // quotes, as "-m:Package A" does.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["SystemBase"] = t.Dir;
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void NoArgumentsPrintsUsageAndDashAListsTheDefinedEnablers()
        {
            using (TestConfig t = Kiosk())
            {
                string output;
                Run(t, out output);
                Assert.StartsWith("Usage:  Enable", output);

                Run(t, out output, "-a");
                Assert.Contains("List of Enabler Names:", output);
                Assert.Contains("\tDVDAutoloader", output);
            }
        }

        [Fact]
        public void EnabledNamesAreRecordedWithTheirSourceAndSurviveARestart()
        {
            using (TestConfig t = Kiosk())
            {
                string output;
                Run(t, out output, "-e");
                Assert.Contains("No Enablers have been enabled", output);
                // -c exits with 0 when none of the listed names is enabled and with 1 when any is.
                // CMS,DLS gives 1 after DLS is enabled.
                Assert.Equal(0, Run(t, out output, "-c", "DLS,CMS"));

                // -i and -m are stored with the enabled names. -noAddToManifest keeps the
                // SoftwareManifest key out of the state file.
                Run(t, out output, "DLS", "68XX", "-i:RBM", "\"-m:Package A\"", "-noAddToManifest");

                Run(t, out output, "-e");
                Assert.Contains("\tDLS", output);
                Assert.Contains("\t68XX", output);
                Assert.Equal(1, Run(t, out output, "-c", "CMS,DLS"));
                Assert.Equal(0, Run(t, out output, "-c", "CMS"));
                string state = File.ReadAllText(t.PathOf("Config/EnablerManagerSettings.xml"));
                Assert.Contains("Package A", state);
                Assert.DoesNotContain("Key Name=\"SoftwareManifest\"", state);
            }
        }

        [Fact]
        public void UnknownEnablerIsReportedInTheErrorFileAndEnablesNothing()
        {
            using (TestConfig t = Kiosk())
            {
                string output;
                Run(t, out output, "NoSuchEnabler");

                // An unknown name leaves a FatalError in Installer/Error.txt. A later valid run
                // removes that file.
                Assert.Contains("<FatalError>Unknown enabler NoSuchEnabler</FatalError>", File.ReadAllText(t.PathOf("Installer/Error.txt")));
                Run(t, out output, "-e");
                Assert.Contains("No Enablers have been enabled", output);

                Run(t, out output, "CMS");
                Assert.False(File.Exists(t.PathOf("Installer/Error.txt")));
            }
        }

        [Fact]
        public void DashPCopiesTheBarcodeOverridesToThePriceableItems()
        {
            using (TestConfig t = Kiosk())
            {
                // Adds two config sets at the start of ConfigSets. PriceableItems gets Full
                // access, so -p can write to it.
                string sets = File.ReadAllText(t.PathOf("Config/ConfigSets.xml")).Replace("<Key Name=\"ConfigSets\">",
                    "<Key Name=\"ConfigSets\">" +
                    "<Key Name=\"BarcodeOverrides\"><Value Name=\"Type\">XmlDocConfigSet</Value><Value Name=\"Location\">{config}\\Overrides.xml</Value></Key>" +
                    "<Key Name=\"PriceableItems\"><Value Name=\"Type\">XmlDocConfigSet</Value><Value Name=\"Access\">Full</Value><Value Name=\"Location\">{config}\\Items.xml</Value></Key>");
                t.File("Config/ConfigSets.xml", sets)
                 .File("Config/Overrides.xml", "<Configuration><Value Name=\"Print4x6\">012345678905</Value></Configuration>")
                 .File("Config/Items.xml", "<Configuration><Key Name=\"Print4x6\"><Value Name=\"UPC\">1</Value></Key></Configuration>");

                string output;
                Run(t, out output, "-p");

                Assert.Contains("012345678905", File.ReadAllText(t.PathOf("Config/Items.xml")));
            }
        }
    }
}
