/*
 * Drives a backup screen whose two actions both end by restarting the machine: OK registers a
 * backup batch file to run once at the current user's next logon, and Obliterate deletes orders
 * from the crib service, from the active and completed order collections and from the database.
 * The restart goes through RestartComputerIfReady, which fires only once restartready is set and
 * the number of crib deletion notifications received equals the number of crib deletions
 * requested. The crib event handlers log each event; the deletion handler also advances that count
 * and retries the restart.
 */
using System;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.CommonForms;
using Velneto.PM.AppObjects;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RemoteAssistance;
using Velneto.RetailPlatform.Config;
using System.Windows.Forms;
using EKCRETAILCRIBSERVICELib;
using Velneto.DPS.ManageOrders;
using Microsoft.Win32;

using Velneto.RetailPlatform.Tidy;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormBackupSystemController.
    /// </summary>
    public class FormBackupSystemController : KioskFormController, FormBackupSystem.IController
    {
        private LoggingHelper m_log = null;
        IEKCRetailCribManager2 m_CribService = null;
        _IEKCRetailCribManagerEvents_Event m_cribServiceEvents = null;

        /// <summary>
        /// numcriborders is the number of crib requests sent for deletion and numcribordersreturned
        /// the number of deletion notifications since; restartready holds the restart back until an
        /// action has finished its own work.
        /// </summary>
        long numcriborders = 0;
        long numcribordersreturned = 0;
        bool restartready = false;

        public FormBackupSystemController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormBackupSystemController");
        }

        #region Button Navigator Methods

        /// <summary>
        /// Event handler for cancel button.  Goes back to previous screen.
        /// </summary>
        public void CancelBtnClicked()
        {
            Navigate("cancel");
        }

        /// <summary>
        /// Event handler for OK button.  Schedules the backup, and restarts the computer.
        /// </summary>
        public bool OkBtnClicked()
        {
            // Cleared first so a deletion event arriving during this work cannot restart the
            // machine before the RunOnce entry is written.
            restartready = false;
            try
            {
                m_log.LogInfo( "Putting e:\\Installer\\ScheduleInrcBackup_APEX.bat into Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce" );
                // CreateSubKey opens the key if it already exists, and the fixed value name
                // ScheduleIncrBackup means a repeat click overwrites the same entry instead of
                // adding another.
                RegistryKey rkey = Registry.CurrentUser.CreateSubKey( "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce" );
                rkey.SetValue( "ScheduleIncrBackup", "e:\\Installer\\ScheduleInrcBackup_APEX.bat" );
            }
            catch (Exception e)
            {
                m_log.LogErr("Exception caught trying to do backup: " + e.ToString());
            }

            // The restart is attempted even if writing the registry value failed; with no crib
            // deletions pending, both counters are equal and the restart happens at once.
            restartready = true;
            RestartComputerIfReady();
            
            return true;
        }

        /// <summary>
        /// Event handler for the Obliterate button
        /// </summary>
        public bool ObliterateAllOrders()
        {

            // Throw out active/completed orders
            try
            {
                DPSOrderCollection orderCollection = new DPSOrderCollection();

                // Throw out any orders CRIB still owns
                object[] requests = (object[])(m_CribService.GetRequests( CribRequestFilter.ECF_ALL_NON_TERMINATED, null ));

                // Counters are reset before the delete loop so each CribRequestDeleted event
                // counts toward this batch; with 3 requests, for example, the restart waits for
                // the third notification.
                numcribordersreturned = 0;
                numcriborders = requests.Length;

                m_log.LogInfo("Found " + requests.Length + " crib orders.");

                // Tell Crib Service to remove any order it owns
                for (int y = 0; y < numcriborders; y++)
                {
                    m_log.LogInfo("Deleting crib order " + y + " with id " + requests[y].ToString() );
                    m_CribService.DeleteRequest(requests[y].ToString());
                }

                // Delete all active orders
                orderCollection.GetActiveCollection();

                m_log.LogInfo("Found " + orderCollection.Count + " active orders.  Deleting them now.");

                for (int w = 0; w < orderCollection.Count; w++)
                {
                    orderCollection.DeleteOrder(w);
                }

                orderCollection.GetCompleteCollection();

                m_log.LogInfo("Found " + orderCollection.Count + " completed orders.  Deleting them now.");

                for (int p = 0; p < orderCollection.Count; p++)
                {
                    orderCollection.DeleteOrder(p);
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("Exception caught trying to delete orders: " + e.ToString());
            }

            // Throw out orders that are in the database
            try
            {
                IBOFactory factory = new BOFactory();
                if (factory == null)
                {
                    throw new Exception("BOFactory initialization failed.");
                }

                IOrderCollection bOrderCollection = (IOrderCollection) factory.GetBO("OrderCollection");
                if (bOrderCollection == null)
                {
                    throw new Exception("BOOrderColl initialization failed.");
                }

                // Database rows are gathered by Id and removed in one CleanupOrders call; a null
                // at any step throws and is logged like other failures, leaving earlier deletions
                // in place.
                RetailPlatform.BusinessObjects.IRow[] allOrders = bOrderCollection.GetRows(true);

                if (allOrders == null)
                {
                    throw new Exception("BOOrders initialization failed.");
                }

                object[] ids = new object[allOrders.Length];
                m_log.LogInfo("Found " + allOrders.Length + " orders in the database.  Deleting them now");

                for (int i = 0; i < allOrders.Length; i++)
                {
                    ids[i] = allOrders[i].Id;
                }
                bOrderCollection.CleanupOrders(ids);
            }
            catch (Exception e)
            {
                m_log.LogErr("Exception caught trying to delete orders: " + e.ToString());
            }

            // Set only after all deletion requests are sent: if every crib notification has
            // already arrived the restart happens now, otherwise the last CribRequestDeleted
            // triggers it.
            restartready = true;
            RestartComputerIfReady();
            return true;
        }

        #endregion Button Navigator Methods

        private void CribRequestAdded(string requestCookie)
        {
            m_log.LogInfo("CribRequestAdded: " + requestCookie);
        }

        private void CribRequestDeleted(string requestCookie)
        {
            // Each notification raises the returned count and retries the restart, so the final
            // one of the batch can reboot the machine.
            numcribordersreturned = numcribordersreturned + 1;
            m_log.LogInfo("CribRequestDeleted: " + requestCookie + ".  This is delete #" + numcribordersreturned + " out of " + numcriborders);
            RestartComputerIfReady();
        }

        private void CribRequestAborted(string requestCookie)
        {
            m_log.LogInfo("CribRequestAborted: " + requestCookie);
        }

        private void CribRequestStateChanged(string requestCookie, CribState newstate, int transitionCode)
        {
            m_log.LogInfo("CribRequestStateChanged: " + requestCookie + "|| newstate: " + newstate.ToString() + "|| code: " + transitionCode.ToString());
        }

        private void RestartComputerIfReady()
        {
            try
            {
                // Both conditions are needed, because the counts already match at construction
                // (zero and zero) before any action is chosen.
                if (numcriborders == numcribordersreturned &&
                    restartready == true)
                {
                    m_log.LogInfo(numcriborders + " crib orders found with " + numcribordersreturned + " returned.  Restarting!");
                    ShutdownHelper.Restart();
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("Exception caught trying to do shutdown: " + e.ToString());
            }
        }
    }
}
