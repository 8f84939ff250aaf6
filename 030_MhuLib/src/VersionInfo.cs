using System;
using System.Windows.Forms;
using MhuLib;

namespace MhuLib
{
    // simple use:  hostinfo.verinfo
    public class HostInfo
    {
        /// <summary>
        /// Slot 14 marks a SAT; other slot numbers mark a kiosk.
        /// </summary>
        int slot;               // stacked slot number for the host
        string hostname;        // hostname
        string group;           // group assignment (iKP411N_prd | KP411N_pre)
        bool pingResult = true; // a ping test
        bool isG3;              // is a G3 system
        bool isWinSP3;          // is win2k and sp3
        bool isXP;              // is winXP (c3)
        bool isWin7;            // is win7
        bool ableToReadSysVer;  // able to read user config
        bool isBralaren = true;      // is kiosk (false means is sat)
        bool isSat;             // is satellite (false means is kiosk)
        VersionInfo verInfo;    // structure to hold the version check
        int availDiskSpace;     // Available disk space on host.

        public HostInfo(int s, string h, string g)
        {
            slot = s;
            hostname = h;
            group = g;
            // Only slot 14 is a non-kiosk.
            isBralaren = !(slot == 14);              // Slot 14 belongs to SATs.
            isSat = (slot == 14);               // Slot 14 is the SAT; every other slot is a kiosk.
            // Created once and exposed read-only, so callers Load into this instance rather than
            // replace it.
            verInfo = new VersionInfo();        // do not override this
        }

        public VersionInfo VersionInfo { get { return verInfo; } }
        public int Slot { get { return slot; } set { slot = value; } }
        public bool IsBralaren { get { return isBralaren; } }
        public bool IsSat { get { return isSat; } }
        public string Hostname { get { return hostname; } set { hostname = value; } }
        public string Group { get { return group; } set { group = value; } }
        public bool PingResult { get { return pingResult; } set { pingResult = value; } }
        public bool AbleToReadSysVer { get { return ableToReadSysVer; } set { ableToReadSysVer = value; } }
        public bool IsG3 { get { return isG3; } set { isG3 = value; } }
        public bool IsWinSP3 { get { return isWinSP3; } set { isWinSP3 = value; } }
        public bool IsXpe { get { return isXP; } set { isXP = value; } }
        public bool IsWin7 { get { return isWin7; } set { isWin7 = value; } }
        public int AvailDiskSpace { get { return availDiskSpace; } set { availDiskSpace = value; } }

    }

    //3 possible formats: release, iterative, eng (core-3.5.3=formal, it-SP1=iterative, eng4721=eng)
    public class VersionInfo
    {
        string verEntireLine;   // current full version string (ie. core v3.6.3-SP2-F123)
        string verName;         // version of app string (ie. core)
        int verMajor;           // major version (3)
        int verMinor;           // minor version (6)
        int verRevision;        // revison number (3) --optional
        int verSp;              // iteration of major, and minor coordinated into single form (SP20)
        int verIter;            // further single form of iteration (F0123|IT20|D19999)
        bool verUpgradable;     // a true/false of enough information is present to determine a versionCheck finiding
        // simple use: hostinfo.verinfo.Property

        public VersionInfo()
        {
        }

        public string VersionLine { get { return verEntireLine; } }
        public string AppName { get { return verName; } }
        public int Iteration { get { return verIter; } }
        public int Major { get { return verMajor; } }
        public int Minor { get { return verMinor; } }
        public int Revision { get { return verRevision; } }
        public int SP { get { return verSp; } }
        public bool Upgradable { get { return verUpgradable; } }

        // Load a string value of version identifer and parse it out into components
        public bool Load(string line)
        {
            bool rc = false;
            try
            {
                // Nothing of an earlier load is kept, so parts that this line lacks read 0.
                verMajor = verMinor = verRevision = verSp = verIter = 0;
                verEntireLine = line;
                // split into              1/ version head           / 2/ version          / 3/ version SP/iter        / 4/ iter(sometimes is a SP/iter)
                string[] verHunks = verEntireLine.Split(' ');
                verName = verHunks[0];

                // proper "core v3.6.3 SP2 F123"
                if (verHunks[1].ToUpper().StartsWith("V"))
                {
                    // trim out the V (version), x (..may not need?), L (like 3.6.31L)
                    string verString = verHunks[1].ToUpper().Trim('V', 'X', 'L');
                    // could be a 3.6.3 or 3.6.31 (3.6.3 == 3.06.31L)
                    string[] verValues = verString.Split('.');
                    // grab major/minor and revision if exists (required)
                    verMajor = int.Parse(verValues[0]);
                    verMinor = int.Parse(verValues[1]);
                    // our es2k system won't properly handle this currently, but this functionaility will work on the core side.
                    if (verValues.Length >= 3)
                    {
                        verRevision = int.Parse(verValues[2]);
                    }
                }
                // Upper keys library SP/Fix/IT/D
                try
                {
                    // café.SP20.F3456
                    // V4.1.1.legacy.SP20.F1234
                    if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("SP") && verHunks[2].Length >= 3)
                    {
                        // trim out the SP
                        string verSpValue = verHunks[2].Substring(2);

                        // "SP2.1" SP2.1 means 21
                        string[] verSpValues = verSpValue.Split('.');  
                        // SP2
                        int verSp1 = int.Parse(verSpValues[0]);
                        int verSp2 = 0;
                        // SP2.1

                        if (verSpValues.Length > 1)
                        {
                            verSp2 = int.Parse(verSpValues[1]);
                        }
                        // "SP2.1" gives 21 and "SP2" gives 20; a second part of 10 or more
                        // overlaps the next first part, e.g. SP1.12 gives 22 = SP2.2.
                        verSp = verSp1 * 10 + verSp2;  // SP2.1 means 21

                        // have we moved the blanket unclear release status "Fx or IT"?  If so, we are fully release light!
                        if (verHunks[3] != null && verHunks[3].ToUpper().StartsWith("F") && verHunks[3].Length >= 2)
                        {
                            verSpValue = verHunks[3].Substring(1);
                            string[] verFValues = verSpValue.Split('.');
                            // F123
                            int verF1 = int.Parse(verFValues[0]);
                            // F123.456
                            int verF2 = 0;
                            if (verFValues.Length > 1)
                            {
                                verF2 = int.Parse(verFValues[1]);
                            }
                            // "F123.456" gives 123456; the second part needs to stay below 1000 to
                            // keep values in order.
                            verIter = verF1 * 1000 + verF2;  // F123.456
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore the none core SP numbers
                }
                // Legacy KP411L uses IT2065 for its iteration marking quite a bit. 
                try
                {
                    // The parts are tested in the order D, IT, QA, FC, F; FC must come before F
                    // because "FC9" also starts with F.
                    if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("D") && verHunks[2].Length >= 2)
                    {
                        // trim down the data to see if it's nightly build
                        verIter = int.Parse(verHunks[2].Substring(1));
                    }
                    // Legacy KK411L
                    // (ie.) V4.4.4 IT1.3
                    else if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("IT") && verHunks[2].Length >= 3)
                    {
                        // trim out the IT
                        string verItValue = verHunks[2].Substring(2);
                        // "IT3.1" IT3.6 means 36
                        string[] verItValues = verItValue.Split('.');
                        // IT3
                        int verIt1 = int.Parse(verItValues[0]);
                        int verIt2 = 0;
                        // IT3.1
                        if (verItValues.Length > 1)
                        {
                            verIt2 = int.Parse(verItValues[1]);
                        }
                        // "IT1.3" gives 13, the same as SP, with the same overlap above 9.
                        verIter = verIt1 * 10 + verIt2;  // IT1.3 (13)
                    }
                    // Legacy KK411-L
                    // V4.4.4 QA6
                    else if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("QA") && verHunks[2].Length >= 3)
                    {
                        // "QA6" gives 600.
                        verIter = int.Parse(verHunks[2].Substring(2)) * 100;
                    }
                    // Legacy KK411-L
                    // V4.3.8 FC9
                    else if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("FC") && verHunks[2].Length >= 3)
                    {
                        // trim out the FC
                        string verItValue = verHunks[2].Substring(2);
                        // "FC3.1" FC3.6 means 3006
                        string[] verItValues = verItValue.Split('.');
                        // FC3
                        int verIt1 = int.Parse(verItValues[0]);
                        int verIt2 = 0;
                        // FC3.1
                        if (verItValues.Length > 1)
                        {
                            verIt2 = int.Parse(verItValues[1]);
                        }
                        verIter = verIt1 * 1000 + verIt2;  // FC1.3 (1003)
                    }
                    // "F" often means fix (i.e. F12.3), but may translate to "Friday"
                    else if (verHunks[2] != null && verHunks[2].ToUpper().StartsWith("F") && verHunks[2].Length >= 2)
                    {
                        // trim out the F
                        string verItValue = verHunks[2].Substring(1);
                        // "F3.1" F3.6 means 3006
                        string[] verItValues = verItValue.Split('.');
                        // F3
                        int verIt1 = int.Parse(verItValues[0]);
                        int verIt2 = 0;
                        // F3.1
                        if (verItValues.Length > 1)
                        {
                            verIt2 = int.Parse(verItValues[1]);
                        }
                        verIter = verIt1 * 1000 + verIt2;  // F1.3 (1003)
                    }
                    //Legacy KP411L
                    else if (verHunks[2] != null && verHunks[2].ToUpper().Equals("NIGHTLY") )
                    {
                        // A fixed high value, so a nightly build ranks above most parsed
                        // iterations.
                        verIter = 9999;
                    }
                }
                catch (Exception)
                {
                    // Any part-3 parse error clears verIter, including one an F part had set.
                    verIter = 0;
                    // ignore the none SP numbers, there may not be anything here, just ignore the error.
                }
                // True once name and version parsed; a bad SP or iteration part still counts as
                // loaded.
                rc = true;
            }
            catch (Exception)
            {
                // ignore exceptions
            }
            return rc;
        }

        // calculation that determines if a given version was upgradeable
        public bool IsUpgradable(VersionInfo verOnMedia, bool allowSameVersionUpgrade, bool verCheckEnabled)
        {
            bool rc = false;
            try
            {
                // this is determined at the application level, since Test mode overrides this check, and there is no need to check
                // WITHIN this object when we can do it outside the object.
                if (ConfigHelper.DemoMode(8) || !verCheckEnabled)
                {
                    // Demo mode or a disabled check allows every upgrade.
                    return true;
                }

                // first check similar versions if allowUpgrade is true (debug/allow multi-version loads)
                if (verOnMedia.Major == Major && verOnMedia.Minor == Minor && verOnMedia.Revision == Revision
                    && verOnMedia.SP == SP && verOnMedia.Iteration == Iteration && allowSameVersionUpgrade == true)
                {// temporary release for "test" or "debug" only
                    rc = true;
                }
                else if (verOnMedia.Major > Major)
                {
                    rc = true;
                }
                else if (verOnMedia.Major == Major)
                {
                    if (verOnMedia.Minor > Minor)
                    {
                        rc = true;
                    }
                    else if (verOnMedia.Minor == Minor)
                    {
                        if (verOnMedia.Revision > Revision)
                        {
                            rc = true;
                        }
                        else if (verOnMedia.Revision == Revision)
                        {
                            if (verOnMedia.SP > SP)
                            {
                                rc = true;
                            }
                            else if (verOnMedia.SP == SP)
                            {
                                if (verOnMedia.Iteration > Iteration)
                                {
                                    rc = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An error in the comparison, such as a null verOnMedia, allows the upgrade
                // instead of blocking it.
                rc = true;
            }

            verUpgradable = rc;
            return rc;
        }

    }
}
