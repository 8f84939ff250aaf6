using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Base of the kiosk's composite controls (cells, panels, tabs). It is transparent: it paints
    /// what lies behind it, so its children show the screen's background through it.
    /// </summary>
    public class KioskUserControlBase : UserControl, IAutomatedTestingSupport
    {
        public KioskUserControlBase()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        /// <summary>The language whose localized coordinates the control was laid out for.</summary>
        public string LocalizedCoordsLanguage { get; set; }

        public string Title { get; set; }

        public string IdentifierForControl { get; set; }

        public bool StaticContentControl { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
            if (BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, ClientRectangle);
        }
    }
}
