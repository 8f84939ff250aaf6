using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Takes a picture of the desktop, e.g. for the screenshot key of the kiosk container.
    /// </summary>
    public static class DesktopCapture
    {
        /// <summary>
        /// A picture of the whole screen that shows the window of the handle (the primary
        /// screen when the handle is no window of this program).
        /// </summary>
        public static Image GetDesktopBitmap(IntPtr windowHandle)
        {
            Rectangle bounds = Screen.FromHandle(windowHandle).Bounds;
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }
    }
}
