// Stand-in for the COSDATALib COM library: the common order structure (COS) that describes an
// order for a lab: consumer, vendor, products with their print details, images and files.
using System.Collections.Generic;

namespace COSDATALib
{
    public enum PRODUCT_CLASS { VELNETO_PRODUCT_CLASS_UNKNOWN, VELNETO_PRODUCT_CLASS_PRINTS, VELNETO_PRODUCT_CLASS_INDEX_PRINTS, VELNETO_PRODUCT_CLASS_OTHER_MEDIA }
    public enum PRINT_SIZE_UNIT { VELNETO_PRINT_SIZE_UNIT_INCHES }
    public enum PRINT_MEDIA_SURFACE { VELNETO_PRINT_MEDIA_SURFACE_NOT_SPECIFIED, VELNETO_PRINT_MEDIA_SURFACE_HIGH_GLOSS, VELNETO_PRINT_MEDIA_SURFACE_MATTE, VELNETO_PRINT_MEDIA_SURFACE_LUSTER, VELNETO_PRINT_MEDIA_SURFACE_SEMIGLOSS }
    public enum IMAGE_TYPE { VELNETO_IMAGE_TYPE_COLOR }
    public enum DIGITAL_FILE_COLORSPACE { VELNETO_DIGITAL_FILE_COLORSPACE_NOT_SPECIED }
    public enum DIGITAL_FILE_FORMAT { VELNETO_DIGITAL_FILE_FORMAT_NOT_SPECIFIED, VELNETO_DIGITAL_FILE_FORMAT_BMP, VELNETO_DIGITAL_FILE_FORMAT_JPEG_EXIF, VELNETO_DIGITAL_FILE_FORMAT_JPEG_JFIFF, VELNETO_DIGITAL_FILE_FORMAT_TIFF, VELNETO_DIGITAL_FILE_FORMAT_PCD, VELNETO_DIGITAL_FILE_FORMAT_FPX }

    public class COSOrderClass
    {
        public readonly COSFileInfo FileInfo = new COSFileInfo();
        public readonly COSConsumerInfo ConsumerInfo = new COSConsumerInfo();
        public readonly COSVendorInfo VendorInfo = new COSVendorInfo();
        public readonly List<COSProduct> Products = new List<COSProduct>();
        public readonly List<COSImageDetail> ImageDetails = new List<COSImageDetail>();
        public readonly List<COSImage> Images = new List<COSImage>();

        public COSProduct AddNewProduct(string name)
        {
            COSProduct product = new COSProduct(name);
            Products.Add(product);
            return product;
        }

        public COSImageDetail AddNewImageDetail()
        {
            COSImageDetail detail = new COSImageDetail();
            ImageDetails.Add(detail);
            return detail;
        }

        public COSImage AddNewImage(string name)
        {
            COSImage image = new COSImage(name);
            Images.Add(image);
            return image;
        }
    }

    public class COSFileInfo
    {
        private readonly Dictionary<int, COSFileMod> m_mods = new Dictionary<int, COSFileMod>();

        /// <summary>The file modification record of that kind (1 = print), made on first use.</summary>
        public COSFileMod GetFileMod(int kind)
        {
            if (!m_mods.ContainsKey(kind))
                m_mods[kind] = new COSFileMod();
            return m_mods[kind];
        }
    }

    public class COSFileMod
    {
        public string Application { get; set; }
    }

    public class COSConsumerInfo
    {
        public string ConsumerID { get; set; }
        public readonly COSAddressInfo AddressInfo = new COSAddressInfo();
    }

    public class COSAddressInfo
    {
        public readonly Dictionary<int, string> AddressLines = new Dictionary<int, string>();
        public readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        public string DayPhone { get; set; }
        public string NightPhone { get; set; }
        public string EmailAddress { get; set; }
        public string PostalCode { get; set; }
        public string CityName { get; set; }
        public string StateName { get; set; }
        public void SetAddressLine(int index, string line) { AddressLines[index] = line; }
        public void SetName(int index, string name) { Names[index] = name; }
    }

    public class COSVendorInfo
    {
        public string VendorOrderNumber { get; set; }
    }

    public class COSProduct
    {
        public COSProduct(string description) { ProductDescription = description; }
        public string ProductDescription { get; set; }
        public PRODUCT_CLASS ProductClass { get; set; }
        public readonly COSPrice Price = new COSPrice();
        public readonly COSPrintInfo PrintInfo = new COSPrintInfo();
        public readonly COSFinishingInfo FinishingInfo = new COSFinishingInfo();
        public readonly List<COSImageDetail> ImageDetails = new List<COSImageDetail>();
        public void AddImageDetailRef(COSImageDetail detail) { ImageDetails.Add(detail); }
    }

    public class COSPrice
    {
        public double Price { get; set; }
    }

    public class COSPrintInfo
    {
        public string BackprintMessage { get; set; }
        public bool PremiumPrintsRequested { get; set; }
        public float LongDimension { get; set; }
        public float ShortDimension { get; set; }
        public PRINT_SIZE_UNIT SizeUnit { get; set; }
        public bool WhiteBorderEnabled { get; set; }
        public PRINT_MEDIA_SURFACE MediaSurface { get; set; }
    }

    public class COSFinishingInfo
    {
        public int Quantity { get; set; }
    }

    public class COSImageDetail
    {
        public readonly List<COSImage> Images = new List<COSImage>();
        public readonly COSDigitalInfo DigitalInfo = new COSDigitalInfo();
        public IMAGE_TYPE ImageType { get; set; }
        public float Rotation { get; set; }
        public int[] RegionOfInterest { get; private set; }
        public void AddImageRef(COSImage image) { Images.Add(image); }
        public void SetRegionOfInterest(int left, int top, int right, int bottom) { RegionOfInterest = new int[] { left, top, right, bottom }; }
    }

    public class COSImage
    {
        public COSImage(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class COSDigitalInfo
    {
        public DIGITAL_FILE_COLORSPACE FileColorSpace { get; set; }
        public DIGITAL_FILE_FORMAT FileFormat { get; set; }
        public int DigitizedResolution { get; set; }
    }
}
