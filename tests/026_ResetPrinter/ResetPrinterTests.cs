using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Velneto.Tests.ResetPrinter
{
    /// <summary>Runs ResetDL2100Printer.exe as a script does and reads its exit code and result line.</summary>
    public class ResetPrinterTests
    {
        /// <summary>
        /// The exe is expected beside the test assembly, where the build copies it.
        /// </summary>
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResetDL2100Printer.exe");

        /// <summary>
        /// Reads the form's private static DL2100PRINTER field, so the key written into
        /// ConnectPrinter.xml always matches the name the exe looks up. Loading the exe here only
        /// reads that field; each test still runs the exe in its own process.
        /// </summary>
        static string PrinterKey
        {
            get
            {
                Type form = Assembly.LoadFrom(Exe).GetType("ResetDL2100Printer.DL2100InternalWebPage");
                return (string)form.GetField("DL2100PRINTER", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            }
        }

        static int Run(string systemBase, out string output, string args = "")
        {
            // The exe path is quoted so that a base directory containing spaces stays one
            // argument.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // A null systemBase removes any inherited SystemBase, so the exe runs with no
            // configuration at all.
            if (systemBase != null)
                psi.EnvironmentVariables["SystemBase"] = systemBase;
            else
                psi.EnvironmentVariables.Remove("SystemBase");
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot block the
                // child.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// ConfigSets.xml maps ConfigConnectPrinterPrivate to ConnectPrinter.xml under
        /// {system-base}\Config. A null connection writes an empty configuration, which the exe
        /// reports as no DL2100 configured.
        /// </summary>
        static TestConfig Printer(string connection, string address)
        {
            TestConfig t = new TestConfig();
            t.File("Config/ConfigSets.xml", "<Configuration><Key Name=\"Folders\"><Value Name=\"config\">{system-base}\\Config</Value></Key>" +
                "<Key Name=\"ConfigSets\"><Key Name=\"ConfigConnectPrinterPrivate\"><Value Name=\"Type\">XmlDocConfigSet</Value>" +
                "<Value Name=\"Location\">{config}\\ConnectPrinter.xml</Value></Key></Key></Configuration>");
            t.File("Config/ConnectPrinter.xml", connection == null ? "<Configuration/>" :
                "<Configuration><Key Name=\"" + PrinterKey + "\"><Value Name=\"CurrentConnection\">" + connection + "</Value>" +
                "<Key Name=\"ConnectionTypes\"><Key Name=\"ETHERNET\"><Value Name=\"LastKnownIP\">" + address + "</Value></Key></Key></Key></Configuration>");
            return t;
        }

        [Fact]
        public void AnAddressThatIsNotIPv4FailsWithExitCodeTwo()
        {
            string output;
            // Run with no SystemBase, so only the address argument decides the result.
            Assert.Equal(2, Run(null, out output, "printer.local"));
            Assert.Contains("ERROR: Printer reset FAILED", output);
        }

        [Fact]
        public void WithoutArgumentTheConfiguredConnectionDecides()
        {
            string output;
            using (TestConfig none = Printer(null, null))
            {
                Assert.Equal(3, Run(none.Dir, out output));
                Assert.Contains("no DL2100 configured for the network", output);
            }
            // A USB connection exits with 3, just as when no printer is configured. An ETHERNET
            // connection whose LastKnownIP does not parse exits with 2, like a bad argument.
            using (TestConfig usb = Printer("USB", ""))
                Assert.Equal(3, Run(usb.Dir, out output));
            using (TestConfig ethernet = Printer("ETHERNET", "not-an-address"))
                Assert.Equal(2, Run(ethernet.Dir, out output));
        }
    }
}
