/*
 * Hosts kiosk views in a 1024x768 form and drives a two-panel navigation bar plus an
 * order-management button for the active view. The NavGui overrides build, label, show and wire
 * the bar. Each setter goes to the wide panel, which alone has an action button, and to the small
 * panel, which has only previous and start-over buttons. Click handlers are kept in fields so a
 * later assignment or NavGuiDispose can detach them. ConfigureContainerGuiElements reads optional
 * interfaces on the active view, and OnKeyUp offers screenshot and diagnostic keys when
 * configuration allows.
 */
namespace Velneto.PM.GUIComponents
{
    using System;
    using System.IO;
    using Velneto.RetailPlatform.Config;
    using System.Windows.Forms;
    using Microsoft.ApplicationBlocks.UIProcess;
    using Velneto.RetailPlatform.Gui.WinForm;
	using System.Drawing;

    [CLSCompliant(false)]
    public class BralarenFormContainer : KioskFormContainer, IBralarenFormContainer
    {
        /// <summary>
        /// Positioned by InitializeComponent; ConfigureContainerGuiElements decides from the active
        /// view whether it is hidden and whether it shows while idle.
        /// </summary>
        private OrderManagementButton omb;

        #region variables
        private WideNavigationPanel _navPanel;
        private SmallNavigationPanel _smallNavPanel;
        /// <summary>
        /// Last handlers assigned through the click-handler setters, kept so they can be removed on
        /// reassignment and disposal.
        /// </summary>
        private EventHandler _PreviousEvent;
        private EventHandler _StartOverEvent;
        private EventHandler _ActionEvent;
        #endregion

        #region public
        public BralarenFormContainer()
        {
            InitializeComponent();
            // KeyPreview lets the form see key events before the focused child control, so the F12
            // and F8 handling in OnKeyUp works wherever focus is.
            this.KeyPreview = true;

        }

        public BralarenFormContainer(ViewSettings[] viewSettings, Navigator navigator)
            : base(viewSettings, navigator)
        {
            InitializeComponent();

            this.KeyPreview = true;
        }
        #endregion

        #region Device GUI functions

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches the stored click handlers and disposes both panels before the base form
				// disposes the rest.
				NavGuiDispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Both panels share the top edge y=79 and end at the 1024-pixel right edge: wide spans x
        /// 704 to 1024, small x 820 to 1024, so either fills the same corner.
        /// </summary>
        protected override void NavGuiCreateNavigationGui()
        {
            _navPanel = new WideNavigationPanel();
            _navPanel.Name = "_navPanel";

            _navPanel.Location = new Point(704, 79);
            _navPanel.Size = new Size(320, 162);

            Controls.Add(_navPanel);

            _smallNavPanel = new SmallNavigationPanel();
            _smallNavPanel.Location = new Point(820, 79);
            _smallNavPanel.Name = "navPanel";
            _smallNavPanel.Size = new Size(204, 162);
            _smallNavPanel.PanelVisible = false;
            Controls.Add(_smallNavPanel);
        }

        protected override void NavGuiInvalidate()
        {
            // The view is brought to the front when it is shown; the panels stay above it.
            _navPanel.BringToFront();
            _smallNavPanel.BringToFront();
            _navPanel.Invalidate();
            _smallNavPanel.Invalidate();
        }

        /// <summary>
        /// If the active view demands the wide panel it always shows and the small one hides;
        /// otherwise true shows the wide panel and false swaps in the small one, which has no
        /// action slot. Example: AlwaysUseWidePanel false and value false gives wide hidden, small
        /// visible.
        /// </summary>
        protected override bool NavGuiActionVisible
        {
            set
            {
                _navPanel.ActionButtonVisible = value;
                bool bAlwaysShowWide = AlwaysUseWidePanel;
                if (bAlwaysShowWide)
                {
                    _navPanel.PanelVisible = true;
                    _smallNavPanel.PanelVisible = false;
                }
                else
                {
                    _navPanel.PanelVisible = value;
                    _smallNavPanel.PanelVisible = !value;
                }
            }
        }

        /// <summary>
        /// Action label, graphic and enabled state reach only the wide panel because the small
        /// panel has no action button.
        /// </summary>
        protected override string NavGuiActionLabelKey
        {
            set { _navPanel.ActionButtonLabelKey = value; }
        }

        protected override string NavGuiActionGraphicKey
        {
            set { _navPanel.ActionButtonKey = value; }
        }

        /// <summary>
        /// Previous and start-over settings are mirrored on both panels so whichever one is visible
        /// matches.
        /// </summary>
        protected override bool NavGuiStartOverVisible
        {
            set
            {
                _navPanel.RightButtonVisible = value;
                _smallNavPanel.RightButtonVisible = value;
            }
        }

        protected override bool NavGuiPreviousVisible
        {
            set
            {
                _navPanel.LeftButtonVisible = value;
                _smallNavPanel.LeftButtonVisible = value;
            }
        }

        protected override string NavGuiStartOverLabelKey
        {
            set
            {
                _navPanel.RightButtonLabelKey = value;
                _smallNavPanel.RightButtonLabelKey = value;
            }
        }

        protected override string NavGuiStartOverGraphicKey
        {
            set
            {
                _navPanel.RightButtonKey = value;
                _smallNavPanel.RightButtonKey = value;
            }
        }

        protected override string NavGuiPreviousLabelKey
        {
            set
            {
                _navPanel.LeftButtonLabelKey = value;
                _smallNavPanel.LeftButtonLabelKey = value;
            }
        }

        protected override string NavGuiPreviousGraphicKey
        {
            set
            {
                _navPanel.LeftButtonKey = value;
                _smallNavPanel.LeftButtonKey = value;
            }
        }

        protected override bool NavGuiActionEnabled
        {
            set { _navPanel.ActionEnabled = value; }
        }

        /// <summary>
        /// Sets both panels alike; the small panel still stays hidden while neither of its buttons
        /// is visible.
        /// </summary>
        protected override bool NavGuiVisible
        {
            set
            {
                _navPanel.PanelVisible = value;
                _smallNavPanel.PanelVisible = value;
            }
        }

        /// <summary>
        /// Destroys the navigation gui.
        /// </summary>
        protected override void NavGuiDispose()
        {
            // Null checks let this run even if the panels were never created.
            if (_navPanel != null)
            {
                _navPanel.LeftButtonClicked -= _PreviousEvent;
                _navPanel.RightButtonClicked -= _StartOverEvent;
                _navPanel.ActionButtonClicked -= _ActionEvent;
                _navPanel.Dispose();
            }

            if (_smallNavPanel != null)
            {
                _smallNavPanel.LeftButtonClicked -= _PreviousEvent;
                _smallNavPanel.RightButtonClicked -= _StartOverEvent;
                _smallNavPanel.Dispose();
            }
        }

        /// <summary>
        /// Removes the stored handler from both panels before attaching the new one, so
        /// reassignment replaces rather than stacks handlers. A null value is stored, adding it
        /// changes nothing, and the next assignment skips the removal.
        /// </summary>
        protected override EventHandler NavGuiPreviousClickHandler
        {
            set
            {
                if (_PreviousEvent != null)
                {
                    _navPanel.LeftButtonClicked -= _PreviousEvent;
                    _smallNavPanel.LeftButtonClicked -= _PreviousEvent;
                }

                _PreviousEvent = value;
                _navPanel.LeftButtonClicked += value;
                _smallNavPanel.LeftButtonClicked += value;
            }
        }

        protected override EventHandler NavGuiStartOverClickHandler
        {
            set
            {
                if (_StartOverEvent != null)
                {
                    _navPanel.RightButtonClicked -= _StartOverEvent;
                    _smallNavPanel.RightButtonClicked -= _StartOverEvent;
                }

                _StartOverEvent = value;
                _navPanel.RightButtonClicked += value;
                _smallNavPanel.RightButtonClicked += value;
            }
        }

        /// <summary>
        /// Same replace pattern, wired only to the wide panel.
        /// </summary>
        protected override EventHandler NavGuiActionClickHandler
        {
            set
            {
                if (_ActionEvent != null)
                {
                    _navPanel.ActionButtonClicked -= _ActionEvent;
                }

                _ActionEvent = value;
                _navPanel.ActionButtonClicked += value;
            }
        }

        #endregion

        #region overrides
        protected override void SetupBackgroundImageBox()
        {
            buttonPlatform.Visible = false;
            messageImageBox.Visible = false;
            logoImageBox.Visible = false;
        }

        /// <summary>
        /// Reflection keys come from the active view when it implements
        /// INavigationPanelReflectionSettings; otherwise they become null, which
        /// SmallNavigationPanel maps back to its default reflection key.
        /// </summary>
        public override void ConfigureContainerGuiElements()
        {
            base.ConfigureContainerGuiElements();

            // Get the new RadialGradient keys.
            INavigationPanelReflectionSettings currentView =
                this.GetActiveView() as INavigationPanelReflectionSettings;

            if (currentView != null)
            {
                _navPanel.RightButtonReflectKey = currentView.StartOverReflectionKey;
                _navPanel.LeftButtonReflectKey = currentView.PreviousReflectionKey;
                _navPanel.ActionButtonReflectKey = currentView.ActionReflectionKey;
                _smallNavPanel.RightButtonReflectKey = currentView.StartOverReflectionKey;
                _smallNavPanel.LeftButtonReflectKey = currentView.PreviousReflectionKey;
            }
            else
            {
                _navPanel.RightButtonReflectKey = null;
                _navPanel.LeftButtonReflectKey = null;
                _navPanel.ActionButtonReflectKey = null;
                _smallNavPanel.RightButtonReflectKey = null;
                _smallNavPanel.LeftButtonReflectKey = null;
            }

            // A view without queue-manager settings gets the order button hidden, including when
            // idle; the background is refreshed either way.
            IKioskQueueManagerButtonSettings qmButtonSetting = this.GetActiveView() as IKioskQueueManagerButtonSettings;
            if (qmButtonSetting != null)
            {
                omb.Hidden = !qmButtonSetting.QueueManagerButtonVisible;
                omb.VisibleWhenIdle = qmButtonSetting.QueueManagerButtonVisibleWhenIdle;
            }
            else
            {
                omb.Hidden = true;
                omb.VisibleWhenIdle = false;
            }
            omb.RefreshBackground();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Defaults to NO and is upper-cased before comparing, so "yes" or "Yes" also enables
            // the F12 and F8 keys.
            string allowAltTab = Cfg.GetString("Startup", "AllowAltTab", "NO").ToUpper();
            bool bTabbingAllowed = (allowAltTab == "YES");

            // F12 shows the active view's title and the idle timeout state; without AllowAltTab
            // YES the key is left unhandled.
            if (e.KeyCode == Keys.F12 && bTabbingAllowed != false)
            {
                // DEBUG
                // Get the active control
                Form activeForm = this.GetActiveView() as Form;
                if (activeForm != null)
                {
                    string info = activeForm.Text + Environment.NewLine;
                    if (KioskIdleTimeout.Enabled)
                    {
                        info += "Idle Timeout Enabled (" + KioskIdleTimeout.Interval + ")";
                    }
                    else
                    {
                        info += "Idle Timeout Disabled";
                    }
                    MessageBox.Show(this, info, "Loaded Form");
                }

                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F8)
            {
                // F8 saves a JPEG named after the active view; with no usable name nothing is
                // saved but the key is still marked handled.
                if (bTabbingAllowed)
                {
                    IView view = GetActiveView();
                    string fileName = MakeScreenGrabFileName(view);
                    if (fileName != null)
                    {
                        Image bmpDesktop = DesktopCapture.GetDesktopBitmap(Handle);
                        bmpDesktop.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        bmpDesktop.Dispose();
                    }

                    e.Handled = true;
                }
            }


            base.OnKeyUp(e);
        }

        /// <summary>
        /// Construct a full path and file name in format base\screenshots\(activeViewName)nn.jpg.
        /// </summary>
        /// <param name="view">
        /// The current active form; if this view is null or doesn't have a valid ViewName,
        /// null is returned.
        /// </param>
        /// <returns>Path to file; null if no best name was found.</returns>
        internal static string MakeScreenGrabFileName(IView view)
        {
            // A null view or empty ViewName yields null, which makes the F8 handler skip the
            // capture.
            if (view == null)
            {
                return null;
            }

            string bestName = view.ViewName;
            if (bestName == null || bestName.Length == 0)
            {
                return null;
            }

            string dir = PathAccessor.Qualify("{system-base}\\screenshots\\");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Probes sequence numbers from 0 until a free name appears; "0#" pads to two digits,
            // so with Home00.jpg and Home01.jpg present a view named Home gets Home02.jpg, and
            // after 99 comes Home100.jpg.
            int seq = 0;
            string fileName;
            do
            {
                fileName = Path.Combine(dir, bestName + seq.ToString("0#") + ".jpg");
                ++seq;
            } while (File.Exists(fileName));

            return fileName;
        }


        #endregion

        #region private

        /// <summary>
        /// Places the order button at x 916 to 1018, y 707 to 756 inside the 1024x768 client, and
        /// child index 0 puts it in front of the other controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.omb = new OrderManagementButton();
            this.backgroundImageBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundImageBox
            // 
            this.backgroundImageBox.Name = "backgroundImageBox";
            // 
            // omb
            // 
            this.omb.Hidden = false;
            this.omb.LocalizedCoordsLanguage = "";
            this.omb.Location = new System.Drawing.Point(916, 707);
            this.omb.Name = "omb";
            this.omb.Size = new System.Drawing.Size(102, 49);
            this.omb.TabIndex = 8;
            this.omb.VisibleWhenIdle = true;
            // 
            // BralarenFormContainer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.omb);
            this.Name = "BralarenFormContainer";
            this.Controls.SetChildIndex(this.omb, 0);
            this.backgroundImageBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The active view answers first through IButtonPlatform; otherwise a KioskFormBase view
        /// answers with ButtonPlatformVisible, and any other view, or none, gives false.
        /// </summary>
        private bool AlwaysUseWidePanel
        {
            get
            {
                IButtonPlatform bp = this.GetActiveView() as IButtonPlatform;
                if (bp != null)
                {
                    return bp.AlwaysUseWideButtonPlatform;
                }

                KioskFormBase kiosk = this.GetActiveView() as KioskFormBase;
                if (kiosk == null)
                {
                    return false;
                }

                return kiosk.ButtonPlatformVisible;
            }
        }
        #endregion

        #region IBralarenFormContainer Members

        /// <summary>
        /// Switches to the background-only screen by hiding the version label and both panels;
        /// Update paints invalidated areas at once instead of waiting for the message loop.
        /// </summary>
        public void ShowBackgroundImageBox()
        {
            SetupBackgroundImageBox();
            backgroundImageBox.Visible = true;
            versionLabel.Visible = false;
            NavGuiVisible = false;
            this.Update();
        }

        /// <summary>
        /// Reverses ShowBackgroundImageBox and reruns ConfigureContainerGuiElements so reflection
        /// keys and the order button match the active view again.
        /// </summary>
        public void HideBackgroundImageBox()
        {
            backgroundImageBox.Visible = false;
            versionLabel.Visible = true;
            NavGuiVisible = true;
            ConfigureContainerGuiElements();
            this.Update();
        }

        #endregion
    }
}
