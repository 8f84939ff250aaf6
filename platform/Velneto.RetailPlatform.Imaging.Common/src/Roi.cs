using System;
using System.Drawing;

namespace Velneto.RetailPlatform.Imaging.Common
{
    /// <summary>A region of interest of an image: position and size in image pixels.</summary>
    public interface IRoi
    {
        double XLoc { get; }
        double YLoc { get; }
        double Width { get; }
        double Height { get; }
    }

    [Serializable]
    public class Roi : IRoi
    {
        public Roi()
        {
        }

        public Roi(double x, double y, double width, double height)
        {
            XLoc = x;
            YLoc = y;
            Width = width;
            Height = height;
        }

        public Roi(RectangleF rect) : this(rect.X, rect.Y, rect.Width, rect.Height)
        {
        }

        public double XLoc { get; set; }
        public double YLoc { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>Equal when the other is a region with the same position and size.</summary>
        public override bool Equals(object obj)
        {
            IRoi other = obj as IRoi;
            return other != null && other.XLoc == XLoc && other.YLoc == YLoc && other.Width == Width && other.Height == Height;
        }

        public override int GetHashCode()
        {
            return XLoc.GetHashCode() ^ YLoc.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }
    }

    /// <summary>A size in pixels.</summary>
    [Serializable]
    public struct ImageSize
    {
        public int Width;
        public int Height;
    }
}
