using System;
using System.Drawing;
using Velneto.RetailPlatform.Imaging.Common;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>A product's input: the edited image it is made from.</summary>
    [Serializable]
    public class ProductEdits
    {
        private double m_inputWidth, m_inputHeight;

        public ProductEdits(ImageEdits source)
        {
            Source = source;
        }

        public ImageEdits Source { get; private set; }

        /// <summary>The part of the input image the product shows, in image pixels.</summary>
        public Roi RegionOfInterest { get; set; }

        /// <summary>The input image's width in pixels; 0 when the image cannot be read.</summary>
        public double ProductInputWidth
        {
            get { ReadInputSize(); return m_inputWidth; }
        }

        public double ProductInputHeight
        {
            get { ReadInputSize(); return m_inputHeight; }
        }

        /// <summary>The file the input image comes from, or null.</summary>
        public string InputFileName
        {
            get
            {
                FileImageSource file = Source == null ? null : Source.Source as FileImageSource;
                return file == null ? null : file.OriginalFileName;
            }
        }

        private void ReadInputSize()
        {
            if (m_inputWidth > 0 || InputFileName == null)
                return;
            try
            {
                using (Image image = Image.FromFile(InputFileName))
                {
                    m_inputWidth = image.Width;
                    m_inputHeight = image.Height;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>A copy with its own region of interest over the same source.</summary>
        public ProductEdits Clone(bool shareGroupEdits)
        {
            ProductEdits copy = (ProductEdits)MemberwiseClone();
            if (RegionOfInterest != null)
                copy.RegionOfInterest = new Roi(RegionOfInterest.XLoc, RegionOfInterest.YLoc, RegionOfInterest.Width, RegionOfInterest.Height);
            return copy;
        }
    }
}
