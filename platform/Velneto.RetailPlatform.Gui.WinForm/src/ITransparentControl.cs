using System;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A control that shows what lies behind it. RefreshBackground repaints it from what is
    /// behind it now; UnderlyingImageChangedHandler is the handler to attach to the ImageChanged
    /// event of an ITransparencyImageProvider that lies behind it.
    /// </summary>
    public interface ITransparentControl
    {
        void RefreshBackground();

        EventHandler UnderlyingImageChangedHandler { get; }
    }
}
