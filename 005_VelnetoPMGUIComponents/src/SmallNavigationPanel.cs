/*
 * A compact navigation bar with previous and start-over image buttons, each with a reflection
 * image and caption, drawn over a background that fills the control. Setting a key to null
 * restores its default, and reflection changes redraw the button and label only when the key
 * really changes. Button clicks are re-raised as LeftButtonClicked and RightButtonClicked. The
 * control hides itself when its panel flag is off or neither button is visible.
 */
using System;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    public class SmallNavigationPanel : KioskUserControlBase
    {
        private ImageBox background;
        private ImageButton leftButton;
        private ImageBox leftReflect;
        private ImageBox rightReflect;
        private ImageButton rightButton;
        private TransparentLabel leftLabel;
        private TransparentLabel rightLabel;
		private System.ComponentModel.Container components;

        /// <summary>
        /// All flags start true, so the panel is visible until told otherwise.
        /// </summary>
        private bool _leftButtonVisible = true;
        private bool _rightButtonVisible = true;
        private bool _panelVisible = true;

        public SmallNavigationPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removing a new delegate for the same method detaches the one added in
        /// InitializeComponent, since delegates compare by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                leftButton.Click -= new EventHandler(leftButton_Click);
                rightButton.Click -= new EventHandler(rightButton_Click);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls added first sit in front in WinForms, so the background added last stays behind
        /// the buttons, reflections and labels.
        /// </summary>
        private void InitializeComponent()
        {
            this.background = new ImageBox();
            this.leftButton = new ImageButton();
            this.leftReflect = new ImageBox();
            this.rightReflect = new ImageBox();
            this.rightButton = new ImageButton();
            this.leftLabel = new TransparentLabel();
            this.rightLabel = new TransparentLabel();
            this.SuspendLayout();

            this.background.DatabaseKey = "SmallNavigationPanel.background";
            this.background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(204, 168);
            this.background.TabIndex = 0;

            this.leftButton.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Navigation;
            this.leftButton.AudioKey = "AUDIO_NAVIGATIONBUTTON";
            this.leftButton.DatabaseKey = "Navigate.Previous";
            this.leftButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatform;
            this.leftButton.Hilighted = false;
            this.leftButton.Location = new System.Drawing.Point(16, 23);
            this.leftButton.Name = "leftButton";
            this.leftButton.Size = new System.Drawing.Size(77, 77);
            this.leftButton.TabIndex = 1;
            this.leftButton.Text = "imageButton1";
            this.leftButton.TextAlignLocked = false;
            this.leftButton.TextColorKey = null;
            this.leftButton.TextDatabaseKey = null;
            this.leftButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatform;
            this.leftButton.TextMargin = 0;
            this.leftButton.TextOpacity = 255;
            this.leftButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.leftButton.TextUseParentText = false;
            this.leftButton.Trimming = System.Drawing.StringTrimming.Word;
            this.leftButton.Click += new EventHandler(leftButton_Click);

            this.leftReflect.DatabaseKey = "Common.SmallBlueReflection";
            this.leftReflect.Location = new System.Drawing.Point(21, 94);
            this.leftReflect.Name = "leftReflect";
            this.leftReflect.Size = new System.Drawing.Size(67, 29);
            this.leftReflect.TabIndex = 2;

            this.rightReflect.DatabaseKey = "Common.SmallBlueReflection";
            this.rightReflect.Location = new System.Drawing.Point(117, 94);
            this.rightReflect.Name = "rightReflect";
            this.rightReflect.Size = new System.Drawing.Size(67, 29);
            this.rightReflect.TabIndex = 3;

            this.rightButton.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Navigation;
            this.rightButton.AudioKey = "AUDIO_NAVIGATIONBUTTON";
            this.rightButton.DatabaseKey = "Navigate.StartOver";
            this.rightButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatform;
            this.rightButton.Hilighted = false;
            this.rightButton.Location = new System.Drawing.Point(112, 23);
            this.rightButton.Name = "rightButton";
            this.rightButton.Size = new System.Drawing.Size(77, 77);
            this.rightButton.TabIndex = 4;
            this.rightButton.Text = "imageButton1";
            this.rightButton.TextAlignLocked = false;
            this.rightButton.TextColorKey = null;
            this.rightButton.TextDatabaseKey = null;
            this.rightButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatform;
            this.rightButton.TextMargin = 0;
            this.rightButton.TextOpacity = 255;
            this.rightButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.rightButton.TextUseParentText = false;
            this.rightButton.Trimming = System.Drawing.StringTrimming.Word;
            this.rightButton.Click += new EventHandler(rightButton_Click);

            this.leftLabel.DatabaseKey = "ICE_BTN_PREVIOUS";
            this.leftLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.leftLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatformLabel;
            this.leftLabel.ForeColor = System.Drawing.Color.White;
            this.leftLabel.Location = new System.Drawing.Point(8, 103);
            this.leftLabel.Name = "leftLabel";
            this.leftLabel.Size = new System.Drawing.Size(93, 56);
            this.leftLabel.TabIndex = 5;
            this.leftLabel.Text = "transparentLabel1";
            this.leftLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.leftLabel.TextAlignLocked = false;
            this.leftLabel.TextColorKey = null;
            this.leftLabel.TextDatabaseKey = "ICE_BTN_PREVIOUS";
            this.leftLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatformLabel;
            this.leftLabel.TextMargin = 0;
            this.leftLabel.TextOpacity = 255;
            this.leftLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.leftLabel.TextUseParentText = true;
            this.leftLabel.Trimming = System.Drawing.StringTrimming.Word;

            this.rightLabel.DatabaseKey = "ICE_BTN_STARTOVER";
            this.rightLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.rightLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatformLabel;
            this.rightLabel.ForeColor = System.Drawing.Color.White;
            this.rightLabel.Location = new System.Drawing.Point(104, 103);
            this.rightLabel.Name = "rightLabel";
            this.rightLabel.Size = new System.Drawing.Size(93, 56);
            this.rightLabel.TabIndex = 6;
            this.rightLabel.Text = "transparentLabel1";
            this.rightLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rightLabel.TextAlignLocked = false;
            this.rightLabel.TextColorKey = null;
            this.rightLabel.TextDatabaseKey = "ICE_BTN_STARTOVER";
            this.rightLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonPlatformLabel;
            this.rightLabel.TextMargin = 0;
            this.rightLabel.TextOpacity = 255;
            this.rightLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.rightLabel.TextUseParentText = true;
            this.rightLabel.Trimming = System.Drawing.StringTrimming.Word;

            this.Controls.Add(this.rightLabel);
            this.Controls.Add(this.leftLabel);
            this.Controls.Add(this.rightButton);
            this.Controls.Add(this.leftButton);
            this.Controls.Add(this.rightReflect);
            this.Controls.Add(this.leftReflect);
            this.Controls.Add(this.background);
            this.Name = "SmallNavigationPanel";
            this.Size = new System.Drawing.Size(204, 168);
            

            this.ResumeLayout(false);

        }

        /// <summary>
        /// No getter; the value only feeds SetPanelVisibility together with the button flags.
        /// </summary>
        public bool PanelVisible
        {
            set
            {
                _panelVisible = value;
                SetPanelVisibility();
            }
        }

        public bool LeftButtonVisible
        {
            get
            {
                return _leftButtonVisible;
            }
            set
            {
                // The chained assignment sets the flag and shows or hides the button, its
                // reflection and its label together.
                this.leftReflect.Visible = this.leftButton.Visible = this.leftLabel.Visible = _leftButtonVisible = value;
                SetPanelVisibility();
            }
        }

        public bool RightButtonVisible
        {
            get
            {
                return _rightButtonVisible;
            }
            set
            {
                this.rightReflect.Visible = this.rightButton.Visible = this.rightLabel.Visible = _rightButtonVisible = value;
                SetPanelVisibility();
            }
        }

        /// <summary>
        /// A null key falls back to the designer default image, so clearing an override restores
        /// the standard button.
        /// </summary>
        public string LeftButtonKey
        {
            get
            {
                return leftButton.DatabaseKey;
            }
            set
            {
                if (value != null)
                {
                    leftButton.DatabaseKey = value;
                }
                else
                {
                    leftButton.DatabaseKey = "Navigate.Previous";
                }
            }
        }

        public string LeftButtonReflectKey
        {
            get
            {
                return leftReflect.DatabaseKey;
            }
            set
            {
                // Null maps to the default reflection; an unchanged key skips the assignment and
                // both RefreshBackground calls.
                string myKey = (value == null)? "Common.SmallBlueReflection" : value;
                if (!myKey.Equals(leftReflect.DatabaseKey))
                {
                    leftReflect.DatabaseKey = myKey;
                    leftButton.RefreshBackground();
                    leftLabel.RefreshBackground();
                }
            }
        }

        public string RightButtonKey
        {
            get
            {
                return rightButton.DatabaseKey;
            }
            set
            {
                if (value != null)
                {
                    rightButton.DatabaseKey = value;
                }
                else
                {
                    rightButton.DatabaseKey = "Navigate.StartOver";
                }
            }
        }

        public string RightButtonReflectKey
        {
            get
            {
                return rightReflect.DatabaseKey;
            }
            set
            {
                string myKey = (value == null) ? "Common.SmallBlueReflection" : value;
                if (!myKey.Equals(rightReflect.DatabaseKey))
                {
                    rightReflect.DatabaseKey = myKey;
                    rightButton.RefreshBackground();
                    rightLabel.RefreshBackground();
                }
            }
        }

        public string LeftButtonLabelKey
        {
            get
            {
                return leftLabel.TextDatabaseKey;
            }
            set
            {
                if (value != null)
                {
                    leftLabel.TextDatabaseKey = value;
                }
                else
                {
                    leftLabel.TextDatabaseKey = "ICE_BTN_PREVIOUS";
                }
            }
        }

        public string RightButtonLabelKey
        {
            get
            {
                return rightLabel.TextDatabaseKey;
            }
            set
            {
                if (value != null)
                {
                    rightLabel.TextDatabaseKey = value;
                }
                else
                {
                    rightLabel.TextDatabaseKey = "ICE_BTN_STARTOVER";
                }
            }
        }

        public event EventHandler LeftButtonClicked;
        public event EventHandler RightButtonClicked;

        /// <summary>
        /// With no subscribers the click is dropped.
        /// </summary>
        private void RaiseLeftButtonClicked(EventArgs e)
        {
            if (this.LeftButtonClicked != null)
            {
                LeftButtonClicked(this, e);
            }
        }

        private void RaiseRightButtonClicked(EventArgs e)
        {
            if (this.RightButtonClicked != null)
            {
                RightButtonClicked(this, e);
            }
        }

        private void leftButton_Click(object sender, EventArgs e)
        {
            RaiseLeftButtonClicked(e);
        }

        private void rightButton_Click(object sender, EventArgs e)
        {
            RaiseRightButtonClicked(e);
        }

        /// <summary>
        /// Example: with PanelVisible true but both buttons hidden the panel is hidden; showing
        /// either button makes it visible again.
        /// </summary>
        private void SetPanelVisibility()
        {
            this.Visible = _panelVisible && (LeftButtonVisible || RightButtonVisible);
        }

        /// <summary>
        /// Left empty so no default background fill is painted; the docked background image box
        /// covers the area.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
        }

    }
}
