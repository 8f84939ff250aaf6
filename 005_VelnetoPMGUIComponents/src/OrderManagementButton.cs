/*
 * A header button that follows the order management state published by OmButtonMonitor. It picks
 * its image key and its visibility from that state and from the Hidden and VisibleWhenIdle flags.
 * The constructor reads the current state and subscribes to changes; each change is moved to the
 * UI thread and runs SetVisibility again. A click starts the order management navigation task and
 * notifies the launch listeners. The control paints a captured copy of its background in place of
 * a normal one and raises ImageChanged whenever a new copy is taken. The inner image button
 * receives that event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Media;
using Velneto.PM.OrderManagementSupport;
using Velneto.PM.AppObjects;
using Microsoft.ApplicationBlocks.UIProcess;


namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// This button is designed to be placed in the header of the kiosk's UI, so
    /// that the customer can easily access order management functions. It promotes
    /// itself to the role of "mission critical" button when the state of the order
    /// management system deserves more immediate attention. 
    /// </summary>
    public class OrderManagementButton : KioskUserControlBase, ITransparentControl, ITransparencyImageProvider
    {
        public OrderManagementButton()
        {
            InitializeComponent();

            OmSystemState queueState = OmButtonMonitor.Instance.CurrentState;
            QueueState = queueState;
                        
            // listen for state change events
            OmButtonMonitor.Instance.StateChange += new EventHandler(this.SysStateChange);

            // Wires the inner button to this control's ImageChanged, so it hears when the captured
            // background is replaced.
            ImageChanged += this.omImageButton.UnderlyingImageChangedHandler;
        }

        protected override void Dispose(bool disposing)
        {      
            if (disposing) {if (components != null) {components.Dispose();}}
            
            base.Dispose(disposing);

            // A new delegate for the same method on the same instance compares equal, so this
            // removes the handler added in the constructor. Otherwise the monitor would keep
            // referring to this control.
            OmButtonMonitor.Instance.StateChange -= new EventHandler(this.SysStateChange);
        }
        
        public static OrderManagementButton Instance
        {
            get
            {
                // Creates the shared button on first access and returns the same object
                // afterwards; its constructor subscription keeps it in step with the monitor.
                if (_instance == null)
                {
                    _instance = new OrderManagementButton();
                }
                return _instance;
            }
        }
        
        public bool Hidden
        {
            get { return _hidden; }
            set 
            { 
                _hidden = value;
                // reset the visibility
                SetVisibility();
            }
        }

        public bool VisibleWhenIdle
        {
            get { return _visibleWhenIdle; }
            set
            {
                _visibleWhenIdle = value;
                SetVisibility();
            }
        }

        #region Private Members

        private void SysStateChange( object sender, EventArgs e )
        {
            if ( InvokeRequired )
            {
                // Runs this handler again on the UI thread with the same arguments, then returns
                // so the state is applied only there.
                Invoke( new EventHandler( this.SysStateChange ), new object[]{ sender, e } );
                return;
            }

            QueueState = OmButtonMonitor.Instance.CurrentState;
        }
        
        private OmSystemState QueueState
        {
            get	{ return _queueState; }

            set
            {
                _queueState = value;
                SetVisibility();
            }
        }
        
        /// <summary>
        /// Hidden true hides the button in every state. Example: in Idle, with Hidden false and
        /// VisibleWhenIdle false, the button is hidden. In every other state Hidden alone decides,
        /// and a state not listed here gets the Alert image.
        /// </summary>
        private void SetVisibility()
        {
            switch (_queueState)
            {
                case OmSystemState.Processing:
                    omImageButton.DatabaseKey = "Navigate.OrderManagement.Active";
                    this.Visible = !_hidden;
                    break;
                case OmSystemState.Idle:
                    // In Idle, the Resend image is shown when done orders can be viewed and the
                    // Idle image otherwise.
                    if (OrderManagementSettings.ViewDoneOrders)
                    {
                        omImageButton.DatabaseKey = "Navigate.OrderManagement.Resend";
                    }
                    else
                    {
                        omImageButton.DatabaseKey = "Navigate.OrderManagement.Idle";
                    }
                    this.Visible = (!_hidden && _visibleWhenIdle);
                    break;
                case OmSystemState.Attention:
                    omImageButton.DatabaseKey = "Navigate.OrderManagement.Error";
                    this.Visible = !_hidden;
                    break;
                case OmSystemState.Fatal:
                    omImageButton.DatabaseKey = "Navigate.OrderManagement.Fatal";
                    this.Visible = !_hidden;
                    break;
                default:
                    omImageButton.DatabaseKey = "Navigate.OrderManagement.Alert";
                    this.Visible = !_hidden;
                    break;
            }
        }

        #endregion
        

        #region private events
        private void omImageButton_Click(object sender, EventArgs e)
        {
            UIPUtil.StartNavigationTask(omTaskName); 
            UIPManager.NotifyLaunchListeners(omTaskName);
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.Container components = null;
        private bool _hidden = false;
        private bool _visibleWhenIdle = true;
        private OmSystemState _queueState;
        private string omTaskName = "OrderManagement";

        private ImageButton omImageButton;

        //for implementing ITransparentControl
        Image _image;
        private static OrderManagementButton _instance;
        private EventHandler imageChanged;
        
        private void InitializeComponent()
		{
            this.omImageButton = new ImageButton();
            this.SuspendLayout();
            // 
            // omImageButton
            // 
            this.omImageButton.AudioCategory = AudioCategory.button;
            this.omImageButton.DatabaseKey = "Navigate.OrderManagement.Idle";
            this.omImageButton.FontCategory = TextCategory.buttonDefault;
            this.omImageButton.Hilighted = false;
            this.omImageButton.Location = new Point(0, 0);
            this.omImageButton.Name = "omImageButton";
            this.omImageButton.Size = new Size(112, 59);
            this.omImageButton.TabIndex = 0;
            this.omImageButton.Text = "omImageButton";
            this.omImageButton.TextAlignLocked = false;
            this.omImageButton.TextColorKey = null;
            this.omImageButton.TextDatabaseKey = null;
            this.omImageButton.TextFontCategory = TextCategory.buttonDefault;
            this.omImageButton.TextMargin = 0;
            this.omImageButton.TextOpacity = ((System.Byte)(255));
            this.omImageButton.TextTrimming = StringTrimming.Word;
            this.omImageButton.TextUseParentText = false;
            this.omImageButton.Trimming = StringTrimming.Word;
            this.omImageButton.Click += new System.EventHandler(this.omImageButton_Click);
            // 
            // OrderManagementButton
            // 
            this.Controls.Add(this.omImageButton);
            this.Name = "OrderManagementButton";
            this.Size = new Size(112, 59);
            this.ResumeLayout(false);

        }
        #endregion


        #region ITransparencyImageProvider Members

        /// <summary>
        /// Disposes the cached background and clears it, so the next paint captures it again and
        /// raises ImageChanged.
        /// </summary>
        public void RefreshBackground()
        {
            if (_image != null)
            {
                _image.Dispose();
            }
            _image = null;
            Invalidate();
        }

        public EventHandler UnderlyingImageChangedHandler
        {
            get { return null; }
        }
        #endregion

        #region ITransparentControl Members

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is captured on the first paint after creation or after
            // RefreshBackground. If the capture comes back null, every later paint tries again and
            // raises ImageChanged again.
            if (_image == null) //not yet captured
            {

                _image = GuiUtils.GetBackground(this, true);

                RaiseImageChanged();
            }
            if (_image != null)
            {
                e.Graphics.DrawImage(_image, 0, 0, _image.Size.Width, _image.Size.Height);
            }
        }

        /// <summary>
        /// Empty, so nothing is painted over the area and the captured image drawn in OnPaint is
        /// the only background shown.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        private void RaiseImageChanged()
        {
            if (imageChanged != null)
            {
                // Passes null as event args, so handlers must not read them.
                imageChanged(this, null);
            }
        }

        public Image Image
        {
            get { return _image; }
        }

        public event EventHandler ImageChanged
        {
            add { this.imageChanged += value; }
            remove { this.imageChanged -= value; }
        }

        #endregion
    }
}
