/*
 * Command-line tool that lists, checks or enables enablers through the static EnablerManager. The
 * list (-a, -e) and check (-c) modes return normally, and -c reports its answer through the
 * process exit code. Any other arguments are parsed as option flags and enabler names, and each
 * name is passed to EnablerManager.EnableThis. The error documents it returns are merged, and then
 * either saved whole or filtered to their fatal entries before saving. The enable path then closes
 * the configuration database connections and kills its own process.
 */
namespace Velneto.PM.EnablerManagement
{
    using Velneto.PM.AppObjects;
    using Velneto.RetailPlatform.Config;
    using Velneto.RetailPlatform.Logging;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;

    internal class Enable
    {
        /// <summary>
        /// Default error file path, used only when the configuration has no ErrorFileLocation
        /// entry.
        /// </summary>
        private static string _errorFileLocation = @"C:\Program Files\Velneto\Installer\Error.txt";

        private static void DisplayUsage()
        {
            Console.WriteLine("Usage:  Enable [-a | -e | -c name(s) | -d | enablernamelist |-p | -i: | -m: | -noAddToManifest]");
            Console.WriteLine();
            Console.WriteLine("  -a         Display all available enabler names");
            Console.WriteLine("  -e         Display enabler names which have already been enabled");
            Console.WriteLine("  -d         Write all warning errors to the errors.txt file");
            Console.WriteLine("  -c name(s) Check if enabler name (or any one in a coma-separated list) has been run, exit code 1 means yes");
            Console.WriteLine("  -p         Update Priceable Item UPCOverride Values");
            Console.WriteLine("  -i         Enablement source mechanism. Must be one of the following options:");
            Console.WriteLine("                 RBM, REMOVEABLE, DYNAMIC_DISCOVERY, INTERNET, NETWORK");
            Console.WriteLine("  -m         Enabler Source Media Name");
            Console.WriteLine("                 Example: Enable DLS -i:RBM -m:\"Package Name A\"");
            Console.WriteLine("  -noAddToManifest     Do not add a Software Manifest entry");
            Console.WriteLine();
            Console.WriteLine("  enablernamelist     List of enabler names.");
            Console.WriteLine("                      Note: The enabler names have to match exactly what is in");
            Console.WriteLine("                      the EnablerManager.xml file");
            Console.WriteLine("                      Ex: Enable DLS 68XX 81XX");
        }

        private static void DisplayEnabledList(string[] listOfEnablerNames)
        {
            // A null array means no names came back; a non-null empty array prints only the
            // header.
            if (listOfEnablerNames == null)
            {
                Console.WriteLine("No Enablers have been enabled");
            }
            else
            {
                Console.WriteLine("List of already enabled Enabler Names:");
                foreach (string name in listOfEnablerNames)
                {
                    Console.WriteLine("\t" + name);
                }
            }
        }

        private static void DisplayListOfEnablers(string[] listOfEnablerNames)
        {
            if (listOfEnablerNames == null)
            {
                Console.WriteLine("No enablers names are available at this time.  Check if EnablerManager.xml exist");
            }
            else
            {
                Console.WriteLine("List of Enabler Names:");
                foreach (string name in listOfEnablerNames)
                {
                    Console.WriteLine("\t" + name);
                }
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // Usage is shown only for no arguments or for "/?", "?" or "/help" given alone; a lone
            // unknown argument falls through to the enable branch.
            if ((args.Length == 0) || (((args.Length == 1) && ((args[0] == "/?") || (args[0] == "?"))) || ((args.Length == 1) && (args[0] == "/help"))))
            {
                DisplayUsage();
            }
            else if ((args.Length == 1) && (args[0] == "-a"))
            {
                DisplayListOfEnablers(EnablerManager.GetListOfEnablers());
            }
            else if ((args.Length == 1) && (args[0] == "-e"))
            {
                DisplayEnabledList(EnablerManager.GetEnabledList());
            }
            else if ((args.Length == 2) && (args[0] == "-c"))
            {
                bool result = false;
                // For "-c DLS,68XX" the names are "DLS" and "68XX", checked in that order; spaces
                // around commas are kept as part of a name.
                string[] names = args[1].Split(new char[] { ',' });
                foreach (string name in names)
                {
                    // The assignment is intended: result takes each check's value, and the loop
                    // stops at the first enabled name, so result is true if any name is enabled.
                    if (result = EnablerManager.IsDeviceEnabled(name))
                    {
                        break;
                    }
                }
                // Exit code 1 means at least one name was enabled. This branch ends normally, so
                // the code is kept, unlike the enable branch, which kills the process.
                Environment.ExitCode = result ? 1 : 0;
            }
            else
            {
                XmlElement element;
                XmlNode node;
                bool writeAllErrors = false;
                bool updateBarcodeOverrides = false;
                // Reset before parsing so only an explicit -noAddToManifest sets it.
                EnablerManager.DontAddToManfiest = false;
                // A configured location replaces the default only when the qualified value is
                // non-null.
                string configuredLocation = PathAccessor.Qualify(Cfg.GetString(EnablerConstants.enablerManagerCS, "ErrorFileLocation"));
                if (configuredLocation != null)
                {
                    _errorFileLocation = configuredLocation;
                }
                try
                {
                    // A leading '!' is rejected; the exception is caught below and logged, and the
                    // run carries on.
                    if (((_errorFileLocation != null) && (_errorFileLocation.Length > 0)) && (_errorFileLocation[0] == '!'))
                    {
                        throw new Exception("Unknown token in path");
                    }
                    string directoryName = Path.GetDirectoryName(_errorFileLocation);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    // Any error file from an earlier run is deleted up front, so after this run
                    // the file exists only if this run writes one.
                    if (File.Exists(_errorFileLocation))
                    {
                        File.Delete(_errorFileLocation);
                    }
                }
                catch (Exception exception)
                {
                    // The message shows the raw configured setting rather than the qualified path
                    // in use.
                    new LoggingHelper("Enable").LogErr("Exception {0} creating error file {1}", new object[] { exception.Message, Cfg.GetString(EnablerConstants.enablerManagerCS, "ErrorFileLocation") });
                    Console.WriteLine("Exception {0} creating error file {1}", new object[] { exception.Message, Cfg.GetString(EnablerConstants.enablerManagerCS, "ErrorFileLocation") });
                }
                XmlDocument errorDocument = null;
                List<string> enablerNames = new List<string>();
                foreach (string arg in args)
                {
                    // Flags match by prefix, so "-dx" also sets writeAllErrors. "-i" and "-m" need
                    // the colon; without it the argument becomes an enabler name.
                    if (arg.StartsWith("-d"))
                    {
                        writeAllErrors = true;
                    }
                    else if (arg.StartsWith("-p"))
                    {
                        updateBarcodeOverrides = true;
                    }
                    else if (arg.StartsWith("-i:"))
                    {
                        // "-i:RBM" stores "RBM"; the value is not checked against the mechanisms
                        // listed in the usage text.
                        EnablerManager.InstallSourceType = arg.Substring(3);
                    }
                    else if (arg.StartsWith("-m:"))
                    {
                        EnablerManager.InstallSourceName = arg.Substring(3);
                    }
                    else if (arg.ToLower() == "-noaddtomanifest")
                    {
                        EnablerManager.DontAddToManfiest = true;
                    }
                    else
                    {
                        enablerNames.Add(arg);
                    }
                }
                // Options apply to every name regardless of their position among the arguments,
                // because all arguments are parsed before any enabler runs.
                foreach (string enablerName in enablerNames)
                {
                    XmlDocument result = EnablerManager.EnableThis(enablerName);
                    // A null result adds nothing. The combined document is created lazily, so it
                    // stays null when no enabler returns errors.
                    if (result != null)
                    {
                        if (errorDocument == null)
                        {
                            errorDocument = new XmlDocument();
                            element = errorDocument.CreateElement("ErrorFile");
                            errorDocument.AppendChild(element);
                        }
                        // Each top-level node of the returned document is copied under one shared
                        // ErrorFile root. ImportNode is needed because nodes cannot be appended
                        // across documents.
                        foreach (XmlNode resultNode in result.ChildNodes)
                        {
                            node = errorDocument.ImportNode(resultNode, true);
                            errorDocument.DocumentElement.AppendChild(node);
                        }
                    }
                }
                if (updateBarcodeOverrides)
                {
                    BarcodeOverrideHelper.Instance.UpdateBarcodeOverridesInDB();
                }
                if (writeAllErrors)
                {
                    if (errorDocument != null)
                    {
                        // With -d the full merged document is saved; when no errors were
                        // collected, no file is written.
                        errorDocument.Save(File.Create(_errorFileLocation));
                    }
                }
                else if (errorDocument != null)
                {
                    XmlDocument document = null;
                    // Only grandchildren of ErrorFile are scanned, meaning the children of each
                    // imported node. A child is kept if its name contains "Fatal", so "FatalError"
                    // qualifies and "fatal" does not.
                    foreach (XmlNode errorNode in errorDocument.DocumentElement.ChildNodes)
                    {
                        foreach (XmlNode childNode in errorNode.ChildNodes)
                        {
                            if (childNode.Name.IndexOf("Fatal") != -1)
                            {
                                if (document == null)
                                {
                                    document = new XmlDocument();
                                    XmlElement fatalElement = document.CreateElement("FatalErrorFile");
                                    document.AppendChild(fatalElement);
                                }
                                XmlNode newChild = document.ImportNode(childNode, true);
                                document.DocumentElement.AppendChild(newChild);
                            }
                        }
                    }
                    try
                    {
                        // When no fatal entries were found, nothing is written and the error file
                        // stays absent.
                        if (document != null)
                        {
                            document.Save(File.Create(_errorFileLocation));
                        }
                    }
                    catch (Exception saveException)
                    {
                        new LoggingHelper("Enable").LogErr("Could not save error File.  Check if an Installer directory exist. " + saveException.ToString());
                    }
                }
                // Both enable paths reach this point. All configuration database connections are
                // closed immediately before the process is killed.
                EPXCONFIGLib.IEpxConfig epxConfig = new EPXCONFIGLib.EpxConfigClass();
                ((EPXCONFIGLib.IEpxConfigGoByeBye)epxConfig).CloseAllDatabaseConnectionsImmediately();
                epxConfig = null;
                // Kill ends the process at once, so nothing after this line and no normal shutdown
                // step runs.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
