/*
 * Shows the available support agents and runs a remote-assistance session, turning each session
 * event into a status key for the form. The AgentNames getter starts an asynchronous lookup and
 * returns null until RaiseOnAvailableServiceRepresentativesEnd fills _agentnames. After that,
 * Connect starts a session with the chosen agent, and progress events reach the form through
 * StatusUpdate. Session builds the AssistSession lazily and attaches every handler. Continue
 * detaches those handlers, drops the session and agent list, and navigates on, so the next use
 * starts from a fresh session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.RemoteAssistance;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Implementation for FormCitrixRemote.IController interface.
    /// Interacts with Citrix and FormCitrixRemote (kiosk code)
    /// </summary>
    internal class FormCitrixRemoteController : SetupKioskFormController, FormCitrixRemote.IController
    {
        /// <summary>
        /// Root configuration key for the assist code. _CFG_CLIENT_PROCS sits below it.
        /// </summary>
        const string _CFG_BASE = @"SetupDiagnosticsPrivate\CitrixRemoteAssist";
        /// <summary>
        /// The value names under this key are compared with running process names by
        /// AlreadyConnected.
        /// </summary>
        const string _CFG_CLIENT_PROCS = @"SetupDiagnosticsPrivate\CitrixRemoteAssist\ClientProcs";

        public FormCitrixRemoteController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormCitrixRemoteController ");
            // This is set here so the configuration root is in place before Session first builds
            // an AssistSession.
            AssistSession.ConfigBase = _CFG_BASE;
        }

        /// <summary>
        /// Support for OnStatusUpdate event.
        /// </summary>
        public event CitrixStatusUpdateHandler StatusUpdate;

        /// <summary>
        /// AgentNames Property. Satisfies FormCitrixRemote.IController.AgentNames as follows.
        /// 
        /// If getter returns null, then we know that initialization is  
        /// incomplete.  This event occurs if the remote service is not running.  If
        /// we are already connected, we know that any future calls would fail.  Returning
        /// null forces the OnAvailableServiceRepresentativesEnd event to occur.
        /// </summary>
        public System.Collections.ArrayList AgentNames
        {
            get
            {
                // A null list means the lookup has not finished or was never started, so the form
                // keeps asking.
                if (_agentnames == null)
                {
                    // The lookup starts only when no client process from the configured list is
                    // running. Otherwise the form is told a session is already running, and the
                    // list stays null, so each later read checks the processes again.
                    if (!AlreadyConnected)
                    {
                        RaiseStatus("FormCitrixRemote.BeginConnection", false);
                        // This call only starts the lookup. The result arrives later through
                        // RaiseOnAvailableServiceRepresentativesEnd, which fills _agentnames for
                        // the next read.
                        this.Session.BeginAvailableServiceRepresentatives();
                    }
                    else
                    {
                        RaiseStatus("FormCitrixRemote.AlreadyRunning", false);
                    }
                    return _agentnames;
                }
                return _agentnames;
            }
        }

        /// <summary>
        /// Connect method. Satisfies  FormCitrixRemote.IController.Connect.
        /// </summary>
        /// <param name="agentname"></param>
        public void Connect(Representative agentname)
        {
            // Progress of the session comes back through the handlers attached in Session, not
            // through a return value.
            this.Session.BeginSession(agentname);
        }

        /// <summary>
        /// Continue method. Satisfies FormCitrixRemote.IController.Continue.
        /// </summary>
        public void Continue()
        {
            // The session is cancelled before its handlers are detached. After that, the dropped
            // session holds no delegates into this controller.
            this.Session.CancelSession();
            // Each removal builds a new delegate for the same method on this instance. It matches,
            // and so removes, the one added in Session, because delegates compare by target and
            // method.
            this.Session.OnAvailableServiceRepresentativesEnd -= new ServiceRepresentativesHandler(RaiseOnAvailableServiceRepresentativesEnd);
            this.Session.OnBeginDownload -= new ParameterLessHandler(RaiseOnBeginDownload);
            this.Session.OnBeginMakeConnection -= new ParameterLessHandler(RaiseOnBeginMakeConnection);
            this.Session.OnBeginRemoteControl -= new ParameterLessHandler(RaiseOnBeginRemoteControl);
            this.Session.OnBeginWaitingForAccept -= new ParameterLessHandler(RaiseOnBeginWaitingForAccept);
            this.Session.OnEndDownload -= new StatusUpdateHandler(RaiseOnEndDownload);
            this.Session.OnEndMakeConnection -= new StatusUpdateHandler(RaiseOnEndMakeConnection);
            this.Session.OnEndRemoteControl -= new ParameterLessHandler(RaiseOnEndRemoteControl);
            this.Session.OnEndWaitingForAccept -= new StatusUpdateHandler(RaiseOnEndWaitingForAccept);
            this.Session.OnSessionFinish -= new StatusUpdateHandler(RaiseOnSessionFinish);
            this.Session.OnSessionStart -= new ParameterLessHandler(RaiseOnSessionStart);

            ///clear the rep names
            _agentnames = null;
            //clear the session
            _session = null;

            ///navigate "forward" to the next view
            this.Navigate("continue");
        }

        /// <summary>
        /// Holds Representative entries. It is null until a lookup ends, and null again after
        /// Continue.
        /// </summary>
        ArrayList _agentnames;
        LoggingHelper _logger;
        Velneto.RetailPlatform.RemoteAssistance.AssistSession _session;

        /// <summary>
        /// Defaults the refresh flag to true. Only the AgentNames getter passes false.
        /// </summary>
        private void RaiseStatus(string status)
        {
            RaiseStatus(status, true);
        }
        private void RaiseStatus(string status, bool shouldrefresh)
        {
            // With no subscriber, the status is dropped without error.
            if (StatusUpdate != null)
            {
                this.StatusUpdate(status, shouldrefresh);
            }
        }

        /// <summary>
        /// A fresh list is built on each call. A null reps gives an empty list, not null, so
        /// AgentNames stops restarting the lookup even when it failed. For example, a failed lookup
        /// yields an empty list and the NotConnected status.
        /// </summary>
        private void RaiseOnAvailableServiceRepresentativesEnd(bool success, ServiceRepresentatives reps)
        {
            _agentnames = new ArrayList();
            if (reps != null)
            {
                for(int i = 0; i < reps.Count; i++)
                {
                    _agentnames.Add(reps[i]);
                }
            }

            if(success)
            {
                RaiseStatus("FormCitrixRemote.FoundReps");
            }
            else
            {
                RaiseStatus("FormCitrixRemote.NotConnected");
            }
        }

        private void RaiseOnSessionStart()
        {
            RaiseStatus("FormCitrixRemote.SessionStart");
        }

        private void RaiseOnBeginMakeConnection()
        {
            RaiseStatus("FormCitrixRemote.BeginConnection");
        }

        private void RaiseOnEndMakeConnection(bool success)
        {
            if (success)
            {
                RaiseStatus("FormCitrixRemote.EndConnection");
            }
            else
            {
                RaiseStatus("FormCitrixRemote.EndConnectionFailure");
            }
        }

        private void RaiseOnBeginWaitingForAccept()
        {
            RaiseStatus("FormCitrixRemote.WaitforAccept");
        }

        private void RaiseOnEndWaitingForAccept(bool success)
        {
            if (success)
            {
                RaiseStatus("FormCitrixRemote.EndAccept");
            }
            else
            {
                RaiseStatus("FormCitrixRemote.ConnectionNotAccepted");
            }
        }

        private void RaiseOnBeginDownload()
        {
            RaiseStatus("FormCitrixRemote.Downloading");
        }

        private void RaiseOnEndDownload(bool success)
        {
            if (success)
            {
                RaiseStatus("FormCitrixRemote.EndDownload");
            }
            else
            {
                RaiseStatus("FormCitrixRemote.DownloadFailed");
            }
        }

        private void RaiseOnBeginRemoteControl()
        {
            RaiseStatus("FormCitrixRemote.BeginControlling");
        }


        private void RaiseOnEndRemoteControl()
        {
            RaiseStatus("FormCitrixRemote.EndControlling");
        }


        private void RaiseOnSessionFinish(bool success)
        {
            if (success)
            {
                RaiseStatus("FormCitrixRemote.SessionFinished");
            }
            else
            {
                RaiseStatus("FormCitrixRemote.SessionFinishedFailure");
            }
        }


        /// <summary>
        /// Created on first read. It copies the kiosk's KNumber and StoreName from configuration
        /// and wires all eleven session events to the Raise methods. Continue must detach exactly
        /// this set.
        /// </summary>
        private Velneto.RetailPlatform.RemoteAssistance.AssistSession Session
        {
            get
            {
                if (_session == null)
                {
                    _session = new AssistSession();
                    _session.KNumber    = Cfg.GetString(@"RetailerSettingsValues\Kiosk\", "Knumber");
                    _session.StoreName  = Cfg.GetString(@"RetailerSettingsValues\Kiosk\", "StoreName");
                    _session.OnAvailableServiceRepresentativesEnd+=new ServiceRepresentativesHandler(RaiseOnAvailableServiceRepresentativesEnd);
                    _session.OnBeginDownload += new ParameterLessHandler(RaiseOnBeginDownload);
                    _session.OnBeginMakeConnection += new ParameterLessHandler(RaiseOnBeginMakeConnection);
                    _session.OnBeginRemoteControl += new ParameterLessHandler(RaiseOnBeginRemoteControl);
                    _session.OnBeginWaitingForAccept += new ParameterLessHandler(RaiseOnBeginWaitingForAccept);
                    _session.OnEndDownload += new StatusUpdateHandler(RaiseOnEndDownload);
                    _session.OnEndMakeConnection += new StatusUpdateHandler(RaiseOnEndMakeConnection);
                    _session.OnEndRemoteControl += new ParameterLessHandler(RaiseOnEndRemoteControl);
                    _session.OnEndWaitingForAccept += new StatusUpdateHandler(RaiseOnEndWaitingForAccept);
                    _session.OnSessionFinish += new StatusUpdateHandler(RaiseOnSessionFinish);
                    _session.OnSessionStart += new ParameterLessHandler(RaiseOnSessionStart);
                }
                return _session;
            }
        }

        /// <summary>
        /// Check if there is already an active session.
        /// </summary>
        private bool AlreadyConnected
        {
            get
            {
                // The names must equal Process.ProcessName exactly, including case, because
                // List<string>.Contains uses default string equality.
                string[]        names       = Cfg.GetValueNames(_CFG_CLIENT_PROCS);  
                List<string>    namelist    = new List<string>(names);
                bool            active      = false;

                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                // The scan stops at the first match. No match, or an empty name list, leaves
                // active false.
                foreach (System.Diagnostics.Process process in processes)
                {
                    try
                    {
                        if (namelist.Contains(process.ProcessName))
                        {
                            active = true;
                            break;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // Mono reads the name when asked, so a process that exited since the
                        // list was taken has none.
                    }
                }
                return active;
            }
        }
    }
}
