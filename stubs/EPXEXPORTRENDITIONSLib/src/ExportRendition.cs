// Stand-in for the EPXEXPORTRENDITIONSLib COM library: an order's exported files, one per
// product image, named <productId>_<imageNumber>.jpg in the export folder.
using System.IO;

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

        public string get_FileName(int productId, int imageNumber)
        {
            return Path.Combine(m_folder, productId + "_" + imageNumber + ".jpg");
        }
    }
}
