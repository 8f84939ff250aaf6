// Stand-in for the Shockwave Flash ActiveX control, which cannot be had here: it shows the Movie
// file when that is an image (a GIF animates while playing); a Flash movie shows as blank.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        private const int ExactFit = 2;

        private string _movie;
        private Image _image;
        private bool _playing;

        public AxShockwaveFlash()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        /// <summary>The ActiveX state from the designer; the stand-in has none to restore.</summary>
        public AxHost.State OcxState
        {
            set { }
        }

        /// <summary>0 shows the whole movie in proportion, 2 (exact fit) stretches it to the control.</summary>
        public int ScaleMode { get; set; }

        public string Movie
        {
            get { return _movie; }
            set
            {
                StopPlay();
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                _movie = value;
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        _image = Image.FromFile(value);
                    }
                }
                catch (Exception)
                {
                    _image = null;
                }
                Invalidate();
            }
        }

        public void Play()
        {
            if (!_playing && _image != null && ImageAnimator.CanAnimate(_image))
            {
                ImageAnimator.Animate(_image, OnFrameChanged);
            }
            _playing = true;
        }

        public void Stop()
        {
            StopPlay();
        }

        public void StopPlay()
        {
            if (_playing && _image != null && ImageAnimator.CanAnimate(_image))
            {
                ImageAnimator.StopAnimate(_image, OnFrameChanged);
            }
            _playing = false;
        }

        public bool IsPlaying()
        {
            return _playing;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(Invalidate));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_image == null)
            {
                return;
            }
            if (_playing)
            {
                ImageAnimator.UpdateFrames(_image);
            }
            Rectangle area = ClientRectangle;
            // Every mode except exact fit letterboxes the image here, whereas the Flash control
            // crops for 1 (no border) and leaves the movie unscaled for 3.
            if (ScaleMode != ExactFit && _image.Width > 0 && _image.Height > 0)
            {
                float scale = Math.Min((float)area.Width / _image.Width, (float)area.Height / _image.Height);
                Size size = new Size((int)(_image.Width * scale), (int)(_image.Height * scale));
                area = new Rectangle(area.X + (area.Width - size.Width) / 2, area.Y + (area.Height - size.Height) / 2, size.Width, size.Height);
            }
            e.Graphics.DrawImage(_image, area);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopPlay();
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
