/*
 * Exposes a kiosk navigation bar with three buttons, left, right and action, each grouped with a
 * reflection image and a text label laid out by the designer code. Each visibility setter stores
 * its flag in a private field, copies it to all three controls of its group, then calls
 * SetPanelVisibility, which reads those flags through the getters to decide whether the whole
 * panel shows. The key properties swap the image or text database keys of the inner controls; the
 * left and right setters, and every reflection setter, turn null back into the default key the
 * designer assigned. A click on an inner button is re-raised as a panel-level event whose sender
 * is the panel.
 */
namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Navigation panel with previous, start over and action buttons.
    /// </summary>
    public partial class WideNavigationPanel : Velneto.RetailPlatform.Gui.WinForm.KioskUserControlBase
    {
        /// <summary>Visibility of the left button.</summary>
        private bool _leftButtonVisible = true;

        /// <summary>Visibility of the right button.</summary>
        private bool _rightButtonVisible = true;

        /// <summary>Visibility of the action button.</summary>
        private bool _actionButtonVisible = true;

        /// <summary>Enabled state of the action button.</summary>
        private bool _actionButtonEnabled = true;

        /// <summary>Requested visibility of the whole panel.</summary>
        private bool _panelVisible = true;

        /// <summary>
        /// Public constructor
        /// </summary>
        public WideNavigationPanel()
        {
            InitializeComponent();
            // All flags start true, so this first call leaves the panel visible until a caller
            // hides a button or the panel.
            SetPanelVisibility();
        }

        /// <summary>Raised when the left button is clicked.</summary>
        public event System.EventHandler LeftButtonClicked;

        /// <summary>Raised when the right button is clicked.</summary>
        public event System.EventHandler RightButtonClicked;

        /// <summary>Raised when the action button is clicked.</summary>
        public event System.EventHandler ActionButtonClicked;

        /// <summary>PanelVisible.</summary>
        public bool PanelVisible
        {
            // The property has no getter. The stored request is combined with the button flags, so
            // setting true still leaves the panel hidden while all three buttons are hidden.
            set
            {
                _panelVisible = value;
                SetPanelVisibility();
            }
        }

        /// <summary>ActionButtonVisible.</summary>
        public bool ActionButtonVisible
        {
            get
            {
                return _actionButtonVisible;
            }

            set
            {
                // The chained assignment stores the value in the field first and then copies it to
                // label, button and reflection, so the three controls always share one flag.
                this.actionReflect.Visible = this.actionButton.Visible = this.actionLabel.Visible = _actionButtonVisible = value;
                // Re-derives panel visibility: hiding the action button while left and right are
                // already hidden hides the whole panel.
                SetPanelVisibility();
            }
        }

        /// <summary>ActionEnabled.</summary>
        public bool ActionEnabled
        {
            get
            {
                return _actionButtonEnabled;
            }

            set
            {
                // Only the button is enabled or disabled; its reflection and label stay shown and
                // panel visibility is not recomputed.
                this.actionButton.Enabled = _actionButtonEnabled = value;
            }
        }

        /// <summary>LeftButtonVisible.</summary>
        public bool LeftButtonVisible
        {
            get
            {
                return _leftButtonVisible;
            }

            set
            {
                // Same pattern as the action group: field, label, button and reflection all take
                // the value before panel visibility is re-derived.
                this.leftReflect.Visible = this.leftButton.Visible = this.leftLabel.Visible = _leftButtonVisible = value;
                SetPanelVisibility();
            }
        }

        /// <summary>RightButtonVisible.</summary>
        public bool RightButtonVisible
        {
            get
            {
                return _rightButtonVisible;
            }

            set
            {
                // Same pattern for the right group, so hiding it can hide the panel when the other
                // two groups are already hidden.
                this.rightReflect.Visible = this.rightButton.Visible = this.rightLabel.Visible = _rightButtonVisible = value;
                SetPanelVisibility();
            }
        }

        /// <summary>ActionButtonKey.</summary>
        public string ActionButtonKey
        {
            get
            {
                return this.actionButton.DatabaseKey;
            }

            set
            {
                // Unlike the left and right button keys, null is passed through without a default.
                this.actionButton.DatabaseKey = value;
            }
        }

        /// <summary>ActionButtonReflectKey.</summary>
        public string ActionButtonReflectKey
        {
            get
            {
                return this.actionReflect.DatabaseKey;
            }

            set
            {
                string key = value;
                // A null key restores the reflection image the designer assigned.
                if (key == null)
                {
                    key = "Common.LargeYellowReflection";
                }

                // key is non-null here, so Equals cannot throw; setting the current key again
                // skips the assignment and both refreshes.
                if (!key.Equals(this.actionReflect.DatabaseKey))
                {
                    this.actionReflect.DatabaseKey = key;
                    // The button and label overlap the reflection area, so both are asked to
                    // refresh their backgrounds after the reflection image changes.
                    this.actionButton.RefreshBackground();
                    this.actionLabel.RefreshBackground();
                }
            }
        }

        /// <summary>LeftButtonKey.</summary>
        public string LeftButtonKey
        {
            get
            {
                return this.leftButton.DatabaseKey;
            }

            set
            {
                // A null key restores the designer default previous-button image.
                if (value != null)
                {
                    this.leftButton.DatabaseKey = value;
                }
                else
                {
                    this.leftButton.DatabaseKey = "Navigate.Previous";
                }
            }
        }

        /// <summary>LeftButtonReflectKey.</summary>
        public string LeftButtonReflectKey
        {
            get
            {
                return this.leftReflect.DatabaseKey;
            }

            set
            {
                string key = value;
                // Same null fallback and change check as the action reflection, using the small
                // reflection key.
                if (key == null)
                {
                    key = "Common.SmallBlueReflection";
                }

                if (!key.Equals(this.leftReflect.DatabaseKey))
                {
                    this.leftReflect.DatabaseKey = key;
                    // Both left controls overlap the left reflection, so their backgrounds are
                    // refreshed after it changes.
                    this.leftButton.RefreshBackground();
                    this.leftLabel.RefreshBackground();
                }
            }
        }

        /// <summary>RightButtonKey.</summary>
        public string RightButtonKey
        {
            get
            {
                return this.rightButton.DatabaseKey;
            }

            set
            {
                // A null key restores the designer default start-over image.
                if (value != null)
                {
                    this.rightButton.DatabaseKey = value;
                }
                else
                {
                    this.rightButton.DatabaseKey = "Navigate.StartOver";
                }
            }
        }

        /// <summary>RightButtonReflectKey.</summary>
        public string RightButtonReflectKey
        {
            get
            {
                return this.rightReflect.DatabaseKey;
            }

            set
            {
                string key = value;
                // Same null fallback and change check as the left reflection.
                if (key == null)
                {
                    key = "Common.SmallBlueReflection";
                }

                if (!key.Equals(this.rightReflect.DatabaseKey))
                {
                    this.rightReflect.DatabaseKey = key;
                    this.rightButton.RefreshBackground();
                    this.rightLabel.RefreshBackground();
                }
            }
        }

        /// <summary>ActionButtonLabelKey.</summary>
        public string ActionButtonLabelKey
        {
            get
            {
                return this.actionLabel.TextDatabaseKey;
            }

            set
            {
                // No fallback here: null is handed straight to the label.
                this.actionLabel.TextDatabaseKey = value;
            }
        }

        /// <summary>LeftButtonLabelKey.</summary>
        public string LeftButtonLabelKey
        {
            get
            {
                return this.leftLabel.TextDatabaseKey;
            }

            set
            {
                // A null key restores the designer default previous-button text key.
                if (value != null)
                {
                    this.leftLabel.TextDatabaseKey = value;
                }
                else
                {
                    this.leftLabel.TextDatabaseKey = "ICE_BTN_PREVIOUS";
                }
            }
        }

        /// <summary>RightButtonLabelKey.</summary>
        public string RightButtonLabelKey
        {
            get
            {
                return this.rightLabel.TextDatabaseKey;
            }

            set
            {
                // A null key restores the designer default start-over text key.
                if (value != null)
                {
                    this.rightLabel.TextDatabaseKey = value;
                }
                else
                {
                    this.rightLabel.TextDatabaseKey = "ICE_BTN_STARTOVER";
                }
            }
        }

        /// <summary>Raises ActionButtonClicked.</summary>
        /// <param name="e">e</param>
        private void RaiseActionButtonClicked(System.EventArgs e)
        {
            // With no subscribers the event field is null, so the click is dropped silently.
            if (ActionButtonClicked != null)
            {
                ActionButtonClicked(this, e);
            }
        }

        /// <summary>Raises LeftButtonClicked.</summary>
        /// <param name="e">e</param>
        private void RaiseLeftButtonClicked(System.EventArgs e)
        {
            // Same null guard as the action event; the panel, not the inner button, becomes the
            // sender.
            if (LeftButtonClicked != null)
            {
                LeftButtonClicked(this, e);
            }
        }

        /// <summary>Raises RightButtonClicked.</summary>
        /// <param name="e">e</param>
        private void RaiseRightButtonClicked(System.EventArgs e)
        {
            // Same null guard; a click with no subscriber has no effect.
            if (RightButtonClicked != null)
            {
                RightButtonClicked(this, e);
            }
        }

        /// <summary>Event handling leftButton_Click.</summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void leftButton_Click(object sender, System.EventArgs e)
        {
            // The inner button's EventArgs are forwarded unchanged; only the sender is replaced by
            // the panel.
            RaiseLeftButtonClicked(e);
        }

        /// <summary>Event handling rightButton_Click.</summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void rightButton_Click(object sender, System.EventArgs e)
        {
            RaiseRightButtonClicked(e);
        }

        /// <summary>Event handling actionButton_Click.</summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void actionButton_Click(object sender, System.EventArgs e)
        {
            // The action click is raised whether or not the event has a subscriber;
            // RaiseActionButtonClicked handles the empty case.
            RaiseActionButtonClicked(e);
        }

        /// <summary>Shows the panel only when requested and at least one button is visible.</summary>
        private void SetPanelVisibility()
        {
            // Example: with _panelVisible true and only the right group visible the result is
            // true; hiding the right group too makes it false; with _panelVisible false the panel
            // is hidden whatever the groups show.
            this.Visible = _panelVisible && (ActionButtonVisible || LeftButtonVisible || RightButtonVisible);
        }

        /// <summary>Background painting is left to the background image.</summary>
        /// <param name="pevent">pevent</param>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
        }
    }
}
