/*
 * Tracks device-manager events during a health check to record which thermal printers are usable
 * and to update service levels, then adds extra service-level flags to each device once it is
 * enabled. InitStart opens an output-location session and prepares the service-level table. Each
 * hardware status change from a device that is not excluded can add to that session and to the
 * service levels. InitEnd closes the session and clears the destination cache. A successful enable
 * passes the device name to a thread-pool worker, so the capability lookup and destination update
 * run off the caller's thread.
 */
using System;
using System.Collections;

using Velneto.DPS.AppObjects;

using Velneto.PM.Views.MainScreen;
using Velneto.DPS.CommonForms;

using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Network;
using Velneto.RetailPlatform.Logging;


using Velneto.PM.Common.Session;

using Microsoft.ApplicationBlocks.UIProcess;

using System.Threading;

using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.ConfigMonitor;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Health check controller that records thermal printer outputs and service levels.
	/// </summary>
	public class FormDevHealthCheckController : FormHealthChecksController
	{
        LoggingHelper m_log; //logging object

        /// <summary>
        /// Also passed as the source name when the config-changed notification is raised in
        /// ContinueTheFlow.
        /// </summary>
        string _Name = "FormDevHealthCheckController";

		#region Properties


		#endregion

        #region Constructor

        public FormDevHealthCheckController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper(_Name);


        }

        #endregion

        #region HookMethod
        public override void PreDeviceManagerEvent_Hook(DeviceManagerEventArgs e)
        {

            DeviceManagerEventArgs.DeviceManagerEventType eventType = e.EventType;
            // Only InitStart, InitEnd and DeviceHwStatusChanged are handled; every other event
            // type is ignored.
            switch (eventType)
            {
                case DeviceManagerEventArgs.DeviceManagerEventType.InitStart:
                    m_log.LogInfo("PreDeviceManagerEvent_Hook - InitStart");
                    // The session has to be open before status changes call Session_AddData, and
                    // InitEnd closes it again.
                    OutputLocationHelper.Instance.Session_Start();
                    ServiceLevelTableHelper.Instance.InitForHealthChecks();
                    break;
                case DeviceManagerEventArgs.DeviceManagerEventType.InitEnd:
                    m_log.LogInfo("PreDeviceManagerEvent_Hook - InitEnd");
                    OutputLocationHelper.Instance.Session_End(true);
                    // Do not have any printers disabled at this time
                    Velneto.RetailPlatform.DestinationSupport.DestinationMgr.Mgr.ClearDestinationCache();
                    break;
                case DeviceManagerEventArgs.DeviceManagerEventType.DeviceHwStatusChanged:
                    // An excluded device is left out of both the output session and the
                    // service-level update.
                    if (!ExcludeDevice(e.DeviceName))
                    {
                        // The same enabler name drives the thermal-printer category test and the
                        // service-level update below.
                        string devEnabler = devHelper.GetDeviceEnabler(e.DeviceName);
                        if (EnablerManager.IsEnablerInCategory(devEnabler, "AnyThermalPrinter"))
                        {
                            m_log.LogInfo("PreDeviceManagerEvent_Hook\nDeviceName:{0}\nStatusCode:{1}",
                                e.DeviceName, e.StatusCode);
                            if (e.StatusCode == Velneto.RetailPlatform.Device.DeviceStatusCode.OK)
                            {
                                OutputLocationHelper.Instance.Session_AddData(e.DeviceName);
                            }
                            else if (e.StatusCode == Velneto.RetailPlatform.Device.DeviceStatusCode.NoEject)
                            {
                                OutputLocationHelper.Instance.Session_AddData(e.DeviceName);
                            }
                        }

                        // This check sits outside the thermal-printer test, so an OK status
                        // updates service levels for devices of every category.
                        if (e.StatusCode == Velneto.RetailPlatform.Device.DeviceStatusCode.OK)
                        {
                            ServiceLevelTableHelper.Instance.UpdateForDevice(devEnabler);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true whether or not the enable succeeded; a failed enable just skips the
        /// background work.
        /// </summary>
        public override bool PostEnableDevice_Hook(bool enableSuccess, string enablerName, string deviceName)
        {
            m_log.LogInfo("PostEnableDevice_Hook\nDeviceName:{0}\nEnablerName:{1}", deviceName, enablerName);
            if (enableSuccess)
            {
                // Queued so the hook returns without waiting; postEnableDevice catches its own
                // exceptions, so nothing escapes onto the pool thread.
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(postEnableDevice), deviceName);
            }
            return true;          
        }

        /// <summary>
        /// Gives each alt-surface field and/or each front-print field the value true, depending on
        /// the device's capabilities, and sends that table to the device's logical printer for this
        /// head's slot. For example, a device capable of both gets both field sets in one update. A
        /// device with neither capability causes no update.
        /// </summary>
        public void postEnableDevice(object oDeviceName)
        {
            String deviceName = (String)oDeviceName;
            try
            {
                bool alternateSurfaceCapable = EnterOrderConfigHelper.IsDeviceAlternateSurfaceCapable(deviceName);
                bool frontPrintCapable = EnterOrderConfigHelper.IsDeviceFrontPrintCapable(deviceName);

                if (alternateSurfaceCapable || frontPrintCapable)
                {
                    Hashtable serviceLevelData = new Hashtable();

                    if (alternateSurfaceCapable)
                    {
                        foreach (String field in EnterOrderConfigHelper.ServiceLevelAltSurfaceFields)
                        {
                            serviceLevelData.Add(field, true);
                        }
                    }

                    if (frontPrintCapable)
                    {
                        foreach (String field in EnterOrderConfigHelper.ServiceLevelFrontPrintFields)
                        {
                            // Hashtable.Add throws if a key is already present, so a field name
                            // that appears in both lists ends up in the catch below and no update
                            // is sent.
                            serviceLevelData.Add(field, true);
                        }
                    }

                    {
                        uint slot = Velneto.RetailPlatform.MultiheadHelper.MultiheadHelper.SlotNumber;
                        {
                            DestinationInfoHelper destInfoHelper = new DestinationInfoHelper();
                            {
                                String logicalDestination = destInfoHelper.GetLogicalPrinter(deviceName);

                                // A device with no logical printer mapping gets no service-level
                                // update.
                                if (logicalDestination != null)
                                {
                                    Velneto.RetailPlatform.DestinationSupport.DestinationMgr.Mgr.UpdateServiceLevel(
                                         slot,
                                         logicalDestination,
                                         serviceLevelData);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_log.LogErr(ex.ToString());
            }
        }

        #endregion

        #region Override routines

        /// <summary>
        /// Reports busy when any order is active.
        /// </summary>
        public override bool isPrintQueueBusy()
        {
            bool returnValue = false;

            try
            {
                returnValue = OrderStatusHelper.Instance.AnyActiveOrders();
            }
            catch (Exception ex)
            {
                m_log.LogInfo("ERROR in isPrintQueueBusy(): {0}", ex.ToString());
                // If the check fails, the queue is reported as busy, so the caller errs toward
                // waiting.
                returnValue = true;
            }

            return returnValue;
        }


        public override void ContinueTheFlow()
        {
            try
            {
                // A missing or empty attribute means no config-changed event is raised.
                string raiseConfigEventOnContinue = vs.Navigator.GetAttribute("RaiseConfigChanged", "");
                if (!string.IsNullOrEmpty(raiseConfigEventOnContinue))
                {
                    // bool.Parse accepts only "true" or "false", in any case; any other value
                    // throws into the catch below, which logs it.
                    if (bool.Parse(raiseConfigEventOnContinue))
                    {
                        m_log.LogInfo("Configured to RaiseConfigChanged event");
                        RetailPlatform.ConfigMonitor.SystemConfigurationMonitor systemConfigMonitor = new RetailPlatform.ConfigMonitor.SystemConfigurationMonitor(false);
                        systemConfigMonitor.NotifyConfigurationChanged(this._Name);
                    }
                }
            }
            catch (Exception e)
            {
                m_log.LogErr(e.Message);
            }

            // This sits outside the try, so navigation continues even when raising the config
            // event fails.
            this.Navigate("continue");
        }
        #endregion

    }

}
