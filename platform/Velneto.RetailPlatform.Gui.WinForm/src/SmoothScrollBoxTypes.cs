namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>Raised by SmoothScrollBox when a row is clicked, with the selected row (-1 for none).</summary>
    public delegate void ClickEventHandler(int rownum);

    /// <summary>Raised by SmoothScrollBox after it scrolled, with the new top row.</summary>
    public delegate void ScrollEventHandler(int rownum);

    /// <summary>The direction in which a SmoothScrollBox scrolls.</summary>
    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Where a SmoothScrollBox puts its scroll buttons: Right puts the up button at the top
    /// and the down button at the bottom of its right edge, with the bar between them;
    /// LowerRight puts both buttons at the lower right corner, with the bar above them. The
    /// unset value (0) means Right.
    /// </summary>
    public enum ScrollBarType
    {
        Right = 1,
        LowerRight = 2
    }
}
