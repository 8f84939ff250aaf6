/*
 * A borderless window, kept off the taskbar, that follows the mouse while an image is dragged and
 * reports each screen position to an IDragWindowTarget. StartDragging captures the mouse and
 * records where the drag starts. OnMouseMove then shifts the window by each mouse delta and passes
 * the new position on. Releasing the button or leaving the window ends the drag, calls WasLetGo on
 * the target and closes the window. OnPaint stretches the image to fill the window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// Summary description for DragWindow.
	/// </summary>
	public class DragWindow : Form
    {
        private System.ComponentModel.Container components = null;
        private Image _image;
        private IDragWindowTarget _dragWindowTarget;
        private bool _dragging = false;
        /// <summary>
        /// Screen mouse position from the previous step; each move shifts the window by the
        /// difference from it, then replaces it.
        /// </summary>
        private Point _lastMouse;

		public DragWindow()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
                this.MouseUp -= new MouseEventHandler(DragWindow_MouseUp);
                if (components != null) 
				{
					components.Dispose();
				}
			}
            base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(105, 105);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DragWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.MouseUp += new MouseEventHandler(DragWindow_MouseUp);
        }

        #endregion

        public Image Image
        {
            set
            {
                _image = value;
                Invalidate();
            }
            get { return _image; }
        }


        public void StartDragging(IDragWindowTarget dragWindowTarget)
        {
            _dragWindowTarget = dragWindowTarget;
            _dragging = true;
            // Capturing the mouse keeps move and up events coming to this window even when the
            // pointer moves outside it.
            Capture = true;
            _lastMouse = Control.MousePosition;

            //determine the new mouse position
            Point mp = Control.MousePosition;

            //get the delta from the last poistion
            int deltaX = _lastMouse.X - mp.X;
            // _lastMouse was read from the mouse position a moment ago, so this delta is usually
            // zero and the step mainly passes the start position to the target.
            int deltaY = _lastMouse.Y - mp.Y;

            //move the window
            Location = new Point(Location.X - deltaX, Location.Y - deltaY);

            _lastMouse = mp;

            if (_dragWindowTarget != null)
            {
                _dragWindowTarget.Position = mp;
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //draw the current image
            if (_image != null)
            {
                // The whole source image is scaled into the current window bounds, so an image
                // whose shape differs from the window's is stretched.
                e.Graphics.DrawImage(_image, new Rectangle(0, 0, this.Width, this.Height), 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel);
            }
            base.OnPaint(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragging)
            {

                //determine the new mouse position
                Point mp = Control.MousePosition;

                //get the delta from the last poistion
                int deltaX = _lastMouse.X - mp.X;
                // Example: last (100,100) and now (110,95) give a delta of (-10,5), so the window
                // moves 10 right and 5 up and keeps the same offset from the pointer.
                int deltaY = _lastMouse.Y - mp.Y;

                //move the window
                Location = new Point(Location.X - deltaX, Location.Y - deltaY);

                _lastMouse = mp;

                if (_dragWindowTarget != null)
                {
                    _dragWindowTarget.Position = mp;
                }

            }
            base.OnMouseMove (e);
        }

        private void DragWindow_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
            Capture = false;
            if (_dragWindowTarget != null)
            {
                _dragWindowTarget.WasLetGo(this);
            }
            // Clearing the target means that if the other end path runs later (OnLeave after
            // MouseUp), WasLetGo is not called a second time.
            _dragWindowTarget = null;
            Close();
        }

        protected override void OnLeave(EventArgs e)
        {
            _dragging = false;
            Capture = false;
            if (_dragWindowTarget != null)
            {
                _dragWindowTarget.WasLetGo(this);
            }
            _dragWindowTarget = null;
            Close();
        }
    }
}
