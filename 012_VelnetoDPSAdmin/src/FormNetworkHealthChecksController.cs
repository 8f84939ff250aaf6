/*
 * Builds the list of network health checks that apply to this machine and runs them in parallel on
 * the thread pool, writing each result into NetworkHealthCheckHelper's shared status store.
 * NetInit records this computer's group. UpdateNetworkEnablerList, run lazily by the
 * NumberOfNetworkEnablers and KnownNetworkEnablers getters, merges enabled checks, order-source
 * checks and same-group kiosk slots. CheckAllEnablers or CheckEnabler then queues one worker per
 * entry. Each worker records Label, LastStatus and LastChecked under WriteLock and decrements the
 * EnablersToCheck counter, and the worker that brings it to zero or below raises OnEnablerChecked.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using System.Security.Principal;

using System.Diagnostics;

using Velneto.PM.AppObjects;
using Velneto.PM.GUIComponents;
using Velneto.PM.General.Utilities;
using Velneto.PM.EnablerManagement;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.SlotBroker;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.ConfigMonitor;

using Microsoft.ApplicationBlocks.UIProcess;


namespace Velneto.DPS.Admin
{
    public class FormNetworkHealthChecksController : SetupKioskFormController, FormNetworkHealthChecks.IController
    {
        private LoggingHelper _logger;

        /// <summary>
        /// Raised with null EventArgs on the pool thread of the check that leaves EnablersToCheck
        /// at zero or below. Handlers that touch Windows Forms controls have to marshal to the UI
        /// thread themselves.
        /// </summary>
        public event EventHandler OnEnablerChecked;

        /// <summary>
        /// Cached result of UpdateNetworkEnablerList. It is null both before the first build and
        /// when a build found no entries, so the getters rebuild on every read while the list is
        /// empty.
        /// </summary>
        private NetworkHealthCheckHelper.NetworkHealthCheckDefinition[] networkEnablersPresent = null;

        /// <summary>
        /// Count of outstanding checks, set by the caller through EnablersToCheck and decremented
        /// with Interlocked by each worker. For example, set to 3, the three workers leave 2, 1 and
        /// 0, and only the last one raises the event.
        /// </summary>
        int nEnablersToCheck = 0;

        /// <summary>
        /// Serializes GetSlotNumber, which is called both on the caller's thread and from pool
        /// workers.
        /// </summary>
        private object slotNumLock = new object();

        /// <summary>
        /// Held around every write sequence into NetworkHealthCheckHelper, so one worker's
        /// CurrentEnabler, CurrentKeyName and Value assignments are never interleaved with another
        /// worker's.
        /// </summary>
        private object WriteLock = new object();

 
        public FormNetworkHealthChecksController(Navigator navigator) : base(navigator)
        {
            _logger = new LoggingHelper("FormNetworkHCController ");

        }

        private void InitNetworkHC()
        {
             
        }



        #region IController Members

        public virtual void EnteringForm()
        {

        }

        /// <summary>
        /// Set this to the number of checks about to be queued before calling CheckAllEnablers or
        /// CheckEnabler; nothing else in this class assigns it. If it is left at 0, the first
        /// finished check drops it to -1 and raises the done event at once.
        /// </summary>
        public int EnablersToCheck
        {
            get { return nEnablersToCheck; }
            set { nEnablersToCheck = value; }
        }

        public int NumberOfNetworkEnablers
        {
            get
            {
                // A null cache triggers a rebuild. If the rebuild still finds nothing, the cache
                // stays null and 0 is returned.
                if (networkEnablersPresent == null)  UpdateNetworkEnablerList();

                if (networkEnablersPresent == null) return 0;

                return networkEnablersPresent.Length;
            }
        }

        public bool  isNetworkOn
        {
            get
            {
                return NetworkUtilities.IsOnline();
            }
        }


        /// <summary>
        /// This computer's group as reported by the slot broker. UpdateNetworkEnablerList compares
        /// each kiosk slot's group against it, ignoring case, so NetInit has to run before the list
        /// is built.
        /// </summary>
        string myGroup;
        int mySlot;


        public void NetInit()
        {
            string myComputer = SlotBrokerHelper.GetMyComputerName();
            myGroup = SlotBrokerHelper.GetGroup(myComputer);
            mySlot = SlotBrokerHelper.GetMySlot();

            _logger.LogInfo("myComputer " + myComputer);
            _logger.LogInfo("myGroup " + myGroup);
            _logger.LogInfo("mySlot " + mySlot);
        }



        public Velneto.PM.AppObjects.NetworkHealthCheckHelper.NetworkHealthCheckDefinition[] KnownNetworkEnablers
        {
             get
             {
                 if (networkEnablersPresent == null) UpdateNetworkEnablerList();

                 return networkEnablersPresent;
             }
        }

        /// <summary>
        /// Rebuilds the cache from scratch in three passes. First come the available definitions
        /// whose KeyName is enabled in EnablerManager, then the order-source entries from
        /// AddNOSComponents. Last come the available definitions named as kiosk slots whose slot is
        /// assigned to a computer in this computer's group.
        /// </summary>
        public void UpdateNetworkEnablerList()
        {
            Velneto.PM.AppObjects.NetworkHealthCheckHelper.NetworkHealthCheckDefinition[] all = NetworkHealthCheckHelper.Available;

            ArrayList  al = new ArrayList();

 
            foreach (Velneto.PM.AppObjects.NetworkHealthCheckHelper.NetworkHealthCheckDefinition nhd in all)
            {
                string key = nhd.KeyName;
                _logger.LogInfo("Checking " + key);

                if(EnablerManager.IsDeviceEnabled(key))
                {
                    _logger.LogInfo("is enabled " + key);
                    al.Add(nhd);
                }
                else
                {
                    _logger.LogInfo("is NOT enabled " + key);
                }
            }

            // These entries are built with a NetworkOrderHC prefix, which is what CheckEnabler
            // later uses to route them to the order-source check.
            AddNOSComponents(ref al);

            // update slot
            SlotBrokerHelper.Refresh();
            int slotNum = 0;
          
            // Walks all available definitions, not only the enabled ones, so an assigned kiosk
            // slot in this group is listed even when its key is disabled.
            foreach (Velneto.PM.AppObjects.NetworkHealthCheckHelper.NetworkHealthCheckDefinition nhd in all)
            {
                // get slot
                slotNum = 0;
                // For example, KeyName Kiosk.4 parses to slot 4, and the entry is kept only if
                // slot 4 is assigned and its computer's group matches myGroup.
                if (this.GetSlotNumber(nhd.KeyName, ref slotNum) && SlotBrokerHelper.IsSlotAssigned(slotNum))
                {
                    _logger.LogInfo("found kiosk at active slot " + slotNum);
                    string slotMachine = SlotBrokerHelper.GetComputerName(slotNum);
                    string slotMachineGroup = SlotBrokerHelper.GetGroup(slotMachine);

                    if (slotMachineGroup.ToLower() == myGroup.ToLower())
                    {
                        _logger.LogInfo("Add " + nhd.KeyName);
                        al.Add(nhd);
                    }
                }
            }

            // return
            if (al.Count == 0)
            {
                // An empty result is stored as null rather than an empty array, so
                // KnownNetworkEnablers returns null and NumberOfNetworkEnablers returns 0.
                networkEnablersPresent = null;
                return;
            }

            networkEnablersPresent = new NetworkHealthCheckHelper.NetworkHealthCheckDefinition[al.Count];
            al.CopyTo(networkEnablersPresent);
        }

        /// <summary>
        /// Adds one entry per name in OIAHelper.SourceNames, passing NetworkOrderHC.&lt;source&gt;
        /// as the second constructor argument. Sources that can have several online sources also
        /// get one entry per online source, passed as NetworkOrderHC.&lt;source&gt;.&lt;online
        /// source&gt;. CheckNetOrderInThreadpool splits these dot-separated paths to choose which
        /// test to run.
        /// </summary>
        private void AddNOSComponents(ref ArrayList enablerList)
        {
            ArrayList nos = OIAHelper.SourceNames;
            NetworkHealthCheckHelper.NetworkHealthCheckDefinition nhd = null;

            OIAHelper defaultOIA;
            foreach (string key in nos)
            {
                defaultOIA = new OIAHelper(key);
                nhd = new NetworkHealthCheckHelper.NetworkHealthCheckDefinition(key, "NetworkOrderHC." + key);
                // KeyName is the bare source name, and the workers write their status under
                // CurrentEnabler = KeyName.
                nhd.KeyName = key;
                nhd.DatabaseKey = key;
                enablerList.Add(nhd);

                _logger.LogInfo("add NetworkOrderHC source " + key);

                if (defaultOIA.CanHaveMultipleOnlineSources)
                {
                    foreach (string osp in defaultOIA.OnlineSources)
                    {
                        nhd = new NetworkHealthCheckHelper.NetworkHealthCheckDefinition(osp, "NetworkOrderHC." + key + "." + osp);
                        nhd.KeyName = osp;
                        nhd.DatabaseKey = osp;
                        enablerList.Add(nhd);

                        _logger.LogInfo("add NetworkOrderHC source osp " + osp);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a slot number from a name that contains kiosk in any case and has exactly one dot
        /// followed by an integer. Kiosk.3 yields 3 and true, while Kiosk or Kiosk.1.2 yield false.
        /// Kiosk.x and out-of-range numbers throw inside Convert.ToInt32, are caught and return
        /// false, with slotNum left unchanged.
        /// </summary>
        private bool GetSlotNumber(string name, ref int slotNum)
        {
             lock (slotNumLock)
             {
                 if (name.ToLower().Contains("kiosk"))
                 {
                     string[] slot = name.Split(new char[1] { '.' });

                     try
                     {
                         if (slot.Length == 2)
                         {
                             slotNum = Convert.ToInt32(slot[1]);
                             return true;
                         }
                     }
                     catch
                     {
                         return false;
                     }
                 }

                 return false;
             }
        }

        public void JumpToConfig(string navigation)
        {
            Navigate(navigation);
        }

        /// <summary>
        /// The network configuration: each adapter with its state, hardware address and IP addresses.
        /// </summary>
        public string Output
        {
            get
            {
                System.Text.StringBuilder output = new System.Text.StringBuilder();
                // GetAllNetworkInterfaces also returns loopback and disconnected adapters, each
                // printed with its operational status.
                foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    output.AppendLine(nic.Name + ": " + nic.OperationalStatus + " " + nic.GetPhysicalAddress());
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                        output.AppendLine("   " + address.Address);
                }
                return output.ToString();
            }
        }

        public void TestAll()
        {
        }

        public void Continue()
        {
            _logger.LogInfo("Continue");
            Navigate("continue");
        }

        public void Cancel()
        {

        }


        /// <summary>
        /// Queues one check per cached entry without setting EnablersToCheck. The count is read
        /// once, then each entry is fetched by index through KnownNetworkEnablers. With no entries
        /// nothing is queued and OnEnablerChecked is not raised.
        /// </summary>
        public void CheckAllEnablers()
        {
            int nEnablers = this.NumberOfNetworkEnablers;
            for (int i = 0; i < nEnablers; i++)
            {
                NetworkHealthCheckHelper.NetworkHealthCheckDefinition defn = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)KnownNetworkEnablers.GetValue(i);
                this.CheckEnabler(defn);
            }
        }

        /// <summary>
        /// Routes in a fixed order. A KeyPath starting with NetworkOrderHC goes to the order-source
        /// check even if the name looks like a kiosk. A parsable kiosk name goes to the slot ping,
        /// and everything else goes to the generic check. Each call returns at once, and results
        /// arrive through the status store and the done event.
        /// </summary>
        public void CheckEnabler(NetworkHealthCheckHelper.NetworkHealthCheckDefinition defn)
        {
            _logger.LogInfo("CheckEnabler " + defn.KeyName);


            int slotNum = 0;
            if (defn.KeyPath.StartsWith("NetworkOrderHC"))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(CheckNetOrderInThreadpool), defn);
                return;
            }
            else if (this.GetSlotNumber(defn.KeyName, ref slotNum))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(CheckSlotInThreadpool), defn);
                return;
            }


            ThreadPool.QueueUserWorkItem(new WaitCallback(CheckEnablerInThreadpool), defn);
        }

         /// <summary>
         /// Generic check: it resolves PingClass with throwOnError set, so an unknown type lands in
         /// the catch, then pings PathsToCheck and tests the connection. A failed ping records
         /// Unused, and a good ping with a failed connection test records Fail. Both succeeding
         /// records Success, and an exception records Unused and is logged.
         /// </summary>
         private void CheckEnablerInThreadpool(object myData)
        {
            NetworkHealthCheckHelper.NetworkHealthCheckDefinition e = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)myData;

            string KeyName = e.KeyName;

            _logger.LogInfo("CHECKING " + KeyName);
            // Starts above zero so the done test below stays false unless this worker's decrement
            // ran.
            int remaining = 1;

            // Check status
            try
            {
                // An empty PingClass skips the check: no status is written, but the counter is
                // still decremented so the done event is not held back.
                if (e.PingClass != "")
                {
                    Type pingclass = Type.GetType(e.PingClass, true);
                    lock (WriteLock)
                    {
                        // Label is written before the check runs, so the entry is labelled even if
                        // the check then throws.
                        NetworkHealthCheckHelper.CurrentKeyName = "Label";
                        NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                        NetworkHealthCheckHelper.Value = KeyName;
                    }
                    _logger.LogInfo("Has Ping class " + KeyName);

                    INetWorkHCCommunication netWorkComm = NetworkHealthCheckHelper.CreateNetWorkHCComm(e);

                    if (netWorkComm.ping(e.PathsToCheck)) 
                    {
                        if (netWorkComm.TestConnection(e.PathsToCheck))
                        {
                            // Success
                            lock (WriteLock)
                            {
                                _logger.LogInfo("Ping Success for " + KeyName);

                                NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                                NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                                NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Success;
                                NetworkHealthCheckHelper.Value = stat.ToString();

                                DateTime day = System.DateTime.Now;
                                NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                                NetworkHealthCheckHelper.Value = day.ToString();
                            }
                        }
                        else
                        {
                            lock (WriteLock)
                            {
                                // Fail HealthCheckStatus
                                NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                                NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                                NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Fail;
                                NetworkHealthCheckHelper.Value = stat.ToString();

                                DateTime day = System.DateTime.Now;
                                NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                                NetworkHealthCheckHelper.Value = day.ToString();
                            }
                        }
                    }
                    else
                    {
                        lock (WriteLock)
                        {
                            _logger.LogInfo("Ping Failed for " + KeyName);

                            NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                            NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                            NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Unused;
                            NetworkHealthCheckHelper.Value = stat.ToString();

                            DateTime day = System.DateTime.Now;
                            NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                            NetworkHealthCheckHelper.Value = day.ToString();
                        }
                    }
                }

                // EnablersToCheck is decremented atomically once per finished check, and only the
                // check whose decrement reaches zero or below raises the done event.
                remaining = Interlocked.Decrement(ref nEnablersToCheck);
            }
            catch (Exception er)
            {
                lock (WriteLock)
                {
                    NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                    NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Unused;
                    NetworkHealthCheckHelper.Value = stat.ToString();

                    DateTime day = System.DateTime.Now;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                    NetworkHealthCheckHelper.Value = day.ToString();
                }

                // The catch decrements too, so every path through this worker counts once toward
                // completion.
                remaining = Interlocked.Decrement(ref nEnablersToCheck);

                _logger.LogErr(er.ToString());
            }

            // Send We are done event
            if (remaining <= 0 && OnEnablerChecked != null)
            {
                // Calls a snapshot of the handlers in turn on this pool thread; an exception from
                // one handler stops the ones after it.
                Delegate[] lDeleg = OnEnablerChecked.GetInvocationList();
                foreach (EventHandler ev in lDeleg)
                {
                    ev(this, null);
                }
            }
        }

        /// <summary>
        /// Slot check: the kiosk slot number in KeyName gives the computer name, which becomes the
        /// entry's Label. A successful SlotBrokerHelper.Ping records Success, otherwise Fail, and
        /// any exception records Unused without being logged.
        /// </summary>
        private void CheckSlotInThreadpool(object myData)
        {
            NetworkHealthCheckHelper.NetworkHealthCheckDefinition e = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)myData;

            string KeyName = e.KeyName;

            // Check status
            int remaining = 1;
            try
            {
                int slotNum = 0;
                // The return value is ignored because CheckEnabler only routes names that already
                // parsed as slots.
                this.GetSlotNumber(KeyName, ref slotNum);
                string slotMachine = SlotBrokerHelper.GetComputerName(slotNum);

                lock (WriteLock)
                {
                    NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                    NetworkHealthCheckHelper.CurrentKeyName = "Label";
                    NetworkHealthCheckHelper.Value = slotMachine;
                }
                
                if (SlotBrokerHelper.Ping(slotMachine))
                {
                    lock (WriteLock)
                    {
                        NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                        NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Success;
                        NetworkHealthCheckHelper.Value = stat.ToString();

                        DateTime day = System.DateTime.Now;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                        NetworkHealthCheckHelper.Value = day.ToString();
                    }
                }
                else
                {
                    
                    lock (WriteLock)
                    {
                        // Fail HealthCheckStatus
                        NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                        NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Fail;
                        NetworkHealthCheckHelper.Value = stat.ToString();

                        DateTime day = System.DateTime.Now;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                        NetworkHealthCheckHelper.Value = day.ToString();
                    }
                }


                remaining = Interlocked.Decrement(ref nEnablersToCheck);

                
            }
            catch
            {

                lock (WriteLock)
                {
                    NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                    NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Unused;
                    NetworkHealthCheckHelper.Value = stat.ToString();

                    DateTime day = System.DateTime.Now;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                    NetworkHealthCheckHelper.Value = day.ToString();
                }

                remaining = Interlocked.Decrement(ref nEnablersToCheck);
            }

            // Send We are done event
            if (remaining <= 0 && OnEnablerChecked != null)
            {
                Delegate[] lDeleg = OnEnablerChecked.GetInvocationList();
                foreach (EventHandler ev in lDeleg)
                {
                    ev(this, null);
                }
            }
        }

        /// <summary>
        /// Order-source check: NetworkOrderHC.&lt;source&gt; tests that source's connection, while
        /// NetworkOrderHC.&lt;source&gt;.&lt;online source&gt; tests the online source through
        /// OspTestConnection. For example, NetworkOrderHC.A.B splits into three parts, so an
        /// OIAHelper built for A tests online source B.
        /// </summary>
        private void CheckNetOrderInThreadpool(object myData)
        {
            NetworkHealthCheckHelper.NetworkHealthCheckDefinition e = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)myData;

            string KeyName = e.KeyName;

            // Check status
            int remaining = 1;
            try
            {
                lock (WriteLock)
                {
                    NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                    NetworkHealthCheckHelper.CurrentKeyName = "Label";
                    NetworkHealthCheckHelper.Value = KeyName;
                }

                // This stays false when a single source is neither registered nor testable before
                // registration, which records Fail rather than Unused.
                bool success = false;

                // A source or online source name that itself contains a dot adds parts and falls
                // into the wrong-format branch.
                string[] keyPathParts = e.KeyPath.Split(new char[1] { '.' });
                // keyPathParts[1] is read before the length test, so a path with no dot throws here and
                // lands in the catch, recorded as Unused.
                OIAHelper defaultOIA = new OIAHelper(keyPathParts[1]);

                if (keyPathParts.Length == 2)
                {
                    // single source test connection
                    if (defaultOIA.IsRegistered || defaultOIA.CanTestConnectionBeforeRegistration)
                    {
                        success = defaultOIA.TestConnection();
                    }
                }
                else if (keyPathParts.Length == 3)
                {
                    // multi source test connection
                    success = defaultOIA.OspTestConnection(keyPathParts[2]);
                }
                else
                {
                    // wrong format: recorded as Unused in the catch, like a path with no dot
                    throw new FormatException(e.KeyPath);
                }

                if (success)
                {
                    lock (WriteLock)
                    {
                        NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                        NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Success;
                        NetworkHealthCheckHelper.Value = stat.ToString();

                        DateTime day = System.DateTime.Now;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                        NetworkHealthCheckHelper.Value = day.ToString();
                    }
                }
                else
                {
 
                    lock (WriteLock)
                    {
                        // Fail HealthCheckStatus
                        NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                        NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Fail;
                        NetworkHealthCheckHelper.Value = stat.ToString();

                        DateTime day = System.DateTime.Now;
                        NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                        NetworkHealthCheckHelper.Value = day.ToString();
                    }
                }


                remaining = Interlocked.Decrement(ref nEnablersToCheck);

            }
            catch 
            {

                lock (WriteLock)
                {
                    NetworkHealthCheckHelper.CurrentEnabler = KeyName;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastStatus";
                    NetworkHealthCheckHelper.NetworkHCStatus stat = NetworkHealthCheckHelper.NetworkHCStatus.Unused;
                    NetworkHealthCheckHelper.Value = stat.ToString();

                    DateTime day = System.DateTime.Now;
                    NetworkHealthCheckHelper.CurrentKeyName = "LastChecked";
                    NetworkHealthCheckHelper.Value = day.ToString();
                }

                remaining = Interlocked.Decrement(ref nEnablersToCheck);

            }

            // Send We are done event
            if (remaining <= 0 && OnEnablerChecked != null)
            {
                Delegate[] lDeleg = OnEnablerChecked.GetInvocationList();
                foreach (EventHandler ev in lDeleg)
                {
                    ev(this, null);
                }
            }
        }

        #endregion
    }
}
