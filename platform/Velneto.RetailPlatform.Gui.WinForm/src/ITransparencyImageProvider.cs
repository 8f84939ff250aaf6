using System;
using System.Drawing;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A control whose picture transparent controls in front of it show through. Image is the
    /// picture as the control shows it, in the control's own coordinates (null when it shows
    /// none); ImageChanged is raised whenever that picture changes.
    /// </summary>
    public interface ITransparencyImageProvider
    {
        Image Image { get; }

        event EventHandler ImageChanged;
    }
}
