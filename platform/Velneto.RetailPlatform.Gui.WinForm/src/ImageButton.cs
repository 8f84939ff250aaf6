using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A button drawn as the image of its database key, stretched to the button, over what lies
    /// behind it. While pressed, highlighted (Hilighted) or checked it shows the key's Pressed
    /// graphic, while disabled its Disabled graphic, where those exist. Its text comes by key as
    /// on TransparentLabel. A click plays the sound of AudioKey. With AutoClickEnabled, holding
    /// the button down raises AutoClick AutoClicksPerSecond times a second; a press that raised
    /// AutoClick raises no Click when it is let go.
    /// </summary>
    public class ImageButton : Button, IAutomatedTestingSupport, ITransparentControl
    {
        private static readonly LoggingHelper s_log = new LoggingHelper("ImageButton");

        private string m_databaseKey;
        private readonly Dictionary<ButtonGraphicType, Image> m_images = new Dictionary<ButtonGraphicType, Image>();
        private bool m_hilighted;
        private bool m_pressed;
        private string m_textDatabaseKey;
        private string m_textColorKey;
        private TextCategory m_fontCategory;
        private int m_textMargin;
        private byte m_textOpacity = 255;
        private StringTrimming m_trimming = StringTrimming.Word;
        private bool m_useParentText;
        private float m_autoClicksPerSecond = 10f;
        private Timer m_autoClickTimer;
        private bool m_autoClicked;
        private SoundPlayer m_player;
        private readonly EventHandler m_underlyingImageChanged;

        /// <summary>Raised repeatedly while an AutoClickEnabled button is held down.</summary>
        public event EventHandler AutoClick;

        public ImageButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            m_underlyingImageChanged = new EventHandler(OnUnderlyingImageChanged);
        }

        /// <summary>The key of the button's image.</summary>
        public string DatabaseKey
        {
            get { return m_databaseKey; }
            set
            {
                m_databaseKey = value;
                ClearImages();
                Invalidate();
            }
        }

        /// <summary>True shows the button in its pressed (highlighted) look.</summary>
        public bool Hilighted
        {
            get { return m_hilighted; }
            set { m_hilighted = value; Invalidate(); }
        }

        /// <summary>The kind of sound the button makes.</summary>
        public AudioCategory AudioCategory { get; set; }

        /// <summary>The key of the sound played when the button is clicked.</summary>
        public string AudioKey { get; set; }

        /// <summary>True when the button's use must not be logged with its text (e.g. a keypad for secrets).</summary>
        public bool SecureLogging { get; set; }

        public bool AutoClickEnabled { get; set; }

        public float AutoClicksPerSecond
        {
            get { return m_autoClicksPerSecond; }
            set { m_autoClicksPerSecond = value; }
        }

        /// <summary>The key of the button's text; setting a key shows its text.</summary>
        public string TextDatabaseKey
        {
            get { return m_textDatabaseKey; }
            set
            {
                m_textDatabaseKey = value;
                if (!string.IsNullOrEmpty(value))
                    Text = GuiUtils.LoadText(value);
                Invalidate();
            }
        }

        /// <summary>When true the button shows its Text; else only the text of its key.</summary>
        public bool TextUseParentText
        {
            get { return m_useParentText; }
            set { m_useParentText = value; Invalidate(); }
        }

        public string TextColorKey
        {
            get { return m_textColorKey; }
            set
            {
                m_textColorKey = value;
                ForeColor = GuiUtils.LoadColor(value, ForeColor);
            }
        }

        /// <summary>The text category that chooses the font; the same as TextFontCategory.</summary>
        public TextCategory FontCategory
        {
            get { return m_fontCategory; }
            set
            {
                m_fontCategory = value;
                Font = GuiUtils.LoadFont(value);
            }
        }

        public TextCategory TextFontCategory
        {
            get { return FontCategory; }
            set { FontCategory = value; }
        }

        public int TextMargin
        {
            get { return m_textMargin; }
            set { m_textMargin = value; Invalidate(); }
        }

        public byte TextOpacity
        {
            get { return m_textOpacity; }
            set { m_textOpacity = value; Invalidate(); }
        }

        public StringTrimming TextTrimming
        {
            get { return m_trimming; }
            set { m_trimming = value; Invalidate(); }
        }

        public StringTrimming Trimming
        {
            get { return TextTrimming; }
            set { TextTrimming = value; }
        }

        public bool TextAlignLocked { get; set; }

        public string IdentifierForControl { get; set; }

        public bool StaticContentControl { get; set; }

        public EventHandler UnderlyingImageChangedHandler
        {
            get { return m_underlyingImageChanged; }
        }

        public void RefreshBackground()
        {
            Invalidate();
        }

        /// <summary>True while the button shows its pressed graphic.</summary>
        protected virtual bool ShowsPressed
        {
            get { return m_pressed || m_hilighted; }
        }

        /// <summary>The text the button shows.</summary>
        protected string ShownText
        {
            get { return GuiUtils.ShownText(Text, m_textDatabaseKey, m_useParentText); }
        }

        /// <summary>The graphic for the button's state: Disabled, Pressed or the key's own image.</summary>
        protected Image CurrentImage
        {
            get
            {
                if (!Enabled)
                    return GetImage(ButtonGraphicType.Disabled);
                return ShowsPressed ? GetImage(ButtonGraphicType.Pressed) : GetImage(ButtonGraphicType.Normal);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = CurrentImage;
            if (image != null)
                e.Graphics.DrawImage(image, ClientRectangle);
            Rectangle area = ClientRectangle;
            area.Inflate(-m_textMargin, -m_textMargin);
            PaintText(e.Graphics, area);
        }

        /// <summary>Draws the shown text in the area with the button's text properties.</summary>
        protected void PaintText(Graphics g, Rectangle area)
        {
            GuiUtils.DrawText(g, ShownText, Font, Enabled ? ForeColor : SystemColors.GrayText, m_textOpacity,
                area, TextAlign, m_trimming, true, false);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                m_pressed = true;
                m_autoClicked = false;
                if (AutoClickEnabled && m_autoClicksPerSecond > 0)
                    StartAutoClick();
                Invalidate();
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            StopAutoClick();
            m_pressed = false;
            Invalidate();
            base.OnMouseUp(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            if (m_autoClicked)
            {
                // The press already acted through AutoClick.
                m_autoClicked = false;
                return;
            }
            PlaySound();
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled)
            {
                StopAutoClick();
                m_pressed = false;
            }
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (!Visible)
                StopAutoClick();
            base.OnVisibleChanged(e);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            if (!Capture)
                StopAutoClick();
            base.OnMouseCaptureChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopAutoClick();
                ClearImages();
                if (m_player != null)
                {
                    m_player.Dispose();
                    m_player = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>The graphic of a state, loaded once; the key's own image where the state has none.</summary>
        private Image GetImage(ButtonGraphicType type)
        {
            Image image;
            if (m_images.TryGetValue(type, out image))
                return image;
            image = null;
            if (type != ButtonGraphicType.Normal && !string.IsNullOrEmpty(m_databaseKey))
            {
                try
                {
                    string path = MediaSupport.Instance.GetButtonPath(m_databaseKey, type);
                    if (path != null)
                        image = new Bitmap(path);
                }
                catch (Exception ex)
                {
                    s_log.LogErr("Cannot load the {0} graphic of key {1}: {2}", type, m_databaseKey, ex.Message);
                }
            }
            if (image == null)
                image = type == ButtonGraphicType.Normal ? GuiUtils.LoadBitmap(m_databaseKey) : GetImage(ButtonGraphicType.Normal);
            m_images[type] = image;
            return image;
        }

        private void ClearImages()
        {
            // A state without a graphic of its own shares the Normal image: dispose each once.
            foreach (Image image in new HashSet<Image>(m_images.Values))
            {
                if (image != null)
                    image.Dispose();
            }
            m_images.Clear();
        }

        private void StartAutoClick()
        {
            StopAutoClick();
            m_autoClickTimer = new Timer();
            m_autoClickTimer.Interval = Math.Max(1, (int)(1000f / m_autoClicksPerSecond));
            m_autoClickTimer.Tick += new EventHandler(AutoClickTimer_Tick);
            m_autoClickTimer.Start();
        }

        private void StopAutoClick()
        {
            if (m_autoClickTimer == null)
                return;
            m_autoClickTimer.Stop();
            m_autoClickTimer.Tick -= new EventHandler(AutoClickTimer_Tick);
            m_autoClickTimer.Dispose();
            m_autoClickTimer = null;
        }

        private void AutoClickTimer_Tick(object sender, EventArgs e)
        {
            EventHandler handler = AutoClick;
            if (handler == null || !m_pressed || !Enabled)
                return;
            m_autoClicked = true;
            handler(this, EventArgs.Empty);
        }

        private void PlaySound()
        {
            if (string.IsNullOrEmpty(AudioKey))
                return;
            try
            {
                string file = MediaSupport.Instance.GetMultiMedia(AudioKey);
                if (file == null || !file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                    return;
                if (m_player == null || m_player.SoundLocation != file)
                {
                    if (m_player != null)
                        m_player.Dispose();
                    m_player = new SoundPlayer(file);
                }
                m_player.Play();
            }
            catch (Exception ex)
            {
                s_log.LogErr("Cannot play the sound of key {0}: {1}", AudioKey, ex.Message);
            }
        }

        private void OnUnderlyingImageChanged(object sender, EventArgs e)
        {
            RefreshBackground();
        }
    }
}
