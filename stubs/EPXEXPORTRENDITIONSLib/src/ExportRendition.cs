// Stand-in for the EPXEXPORTRENDITIONSLib COM library: an order's exported files, one per
// product image, named <productId>_<imageNumber>.jpg in the export folder and written there from
// the order's images (the product's ImageNode files) as JPEG.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Velneto.RetailPlatform.BusinessObjects;

namespace EPXEXPORTRENDITIONSLib
{
    public interface IEpxExportOrderRendition2
    {
        string get_FileName(int productId, int imageNumber);
    }

    public class EpxExportOrderRenditionClass : IEpxExportOrderRendition2
    {
        private readonly string m_folder;

        public EpxExportOrderRenditionClass(string folder)
        {
            m_folder = folder;
        }

        /// <summary>The export file of the product's image of that number (1-based, in ImageNode key order), written anew.</summary>
        public string get_FileName(int productId, int imageNumber)
        {
            string file = Path.Combine(m_folder, productId + "_" + imageNumber + ".jpg");
            IRow product = (IRow)new BOFactory().GetBO("Product", productId, true);
            IRow[] images = ((IRowCollection)product.GetChild("ImageNodeCollection")).GetRows(true, null, "imagenodeid");
            Directory.CreateDirectory(m_folder);
            using (Image image = Image.FromFile((string)images[imageNumber - 1]["filename"]))
                image.Save(file, ImageFormat.Jpeg);
            return file;
        }
    }
}
