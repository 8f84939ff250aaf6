using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Velneto.RetailPlatform.CommonDefs;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Imaging.ImageObjects;

namespace Velneto.RetailPlatform.BiometricIDImage
{
    /// <summary>
    /// A photo for a biometric ID document. AnalyzeImage grades the photo's size, proportions,
    /// brightness and contrast against the criteria configured for the chosen country, document
    /// and age bracket; PlaceOrder writes the order ticket for the store (or as a job ticket).
    /// </summary>
    [Serializable]
    public class RpBiometricIDImage : IBiometricIDImage, IPersistentObject, IRenderable
    {
        private string m_countryCode;
        private string m_documentType;
        private int m_ageBracketIndex;
        private List<FaceQualityGrader> m_graders = new List<FaceQualityGrader>();

        /// <summary>The photo draws through GetImage, so it has no transform chain.</summary>
        public bool SuppliesChain { get { return false; } }

        public Velneto.RetailPlatform.Imaging.Transforms.ITransform GetChain(string colorSpace, Velneto.RetailPlatform.Imaging.Common.ImageSize res, string editExclusions)
        {
            return null;
        }

        /// <summary>
        /// Each setter marks the object dirty. None can be read back.
        /// </summary>
        public int AgeBracketIndex { set { m_ageBracketIndex = value; Dirty = true; } }
        public string CountryCode { set { m_countryCode = value; Dirty = true; } }
        public string DocumentType { set { m_documentType = value; Dirty = true; } }
        public string ImageFilename { get; set; }
        public string ImageFilenameResourceID { get; set; }
        public BiometricIDErrorType AnalysisStatus { get; private set; }

        public IFaceQualityGrader[] FailedGraders
        {
            // Empty until AnalyzeImage has graded something.
            get { return m_graders.Where(g => g.Grade == FaceQualityGrade.Fail).ToArray(); }
        }

        public IEnumerable<IFaceQualityGrader> Graders
        {
            get { return m_graders.Cast<IFaceQualityGrader>(); }
        }

        public BiometricIDErrorType AnalyzeImage()
        {
            // A fresh list keeps earlier results from piling up. An early return in Analyze leaves
            // it empty.
            m_graders = new List<FaceQualityGrader>();
            AnalysisStatus = Analyze();
            Dirty = true;
            return AnalysisStatus;
        }

        private BiometricIDErrorType Analyze()
        {
            // The country must be one of the configured Countries subkey names.
            if (string.IsNullOrEmpty(m_countryCode) || !Cfg.GetSubKeyNames(BiometricIDImageConfigHelper.CountriesKey).Contains(m_countryCode))
                return BiometricIDErrorType.BIO_INVALID_COUNTRYCODE;
            string documentKey = BiometricIDImageConfigHelper.DocumentKey(m_countryCode, m_documentType);
            if (string.IsNullOrEmpty(m_documentType) || !Cfg.GetSubKeyNames(BiometricIDImageConfigHelper.CountriesKey + "\\" + m_countryCode).Contains(m_documentType))
                return BiometricIDErrorType.BIO_INVALID_DOCUMENTTYPE;
            List<string> brackets = BiometricIDImageConfigHelper.AgeBracketKeys(documentKey);
            // Without brackets, only index 0 is accepted: Math.Max(1, 0) = 1.
            if (m_ageBracketIndex < 0 || m_ageBracketIndex >= Math.Max(1, brackets.Count))
                return BiometricIDErrorType.BIO_INVALID_AGEBRACKETINDEX;

            // The age bracket's criteria override the document's.
            Dictionary<string, double> criteria = ReadCriteria(documentKey + @"\Criteria");
            // Same-named bracket criteria replace the document's; the other document criteria
            // stay.
            if (brackets.Count > 0)
                foreach (KeyValuePair<string, double> c in ReadCriteria(brackets[m_ageBracketIndex] + @"\Criteria"))
                    criteria[c.Key] = c.Value;

            double width, height, brightness, contrast;
            try
            {
                using (Bitmap photo = new Bitmap(ImageFilename))
                {
                    width = photo.Width;
                    height = photo.Height;
                    Luminance(photo, out brightness, out contrast);
                }
            }
            catch (Exception)
            {
                // Any failure to load or measure the photo gives a generic error with no graders.
                return BiometricIDErrorType.BIO_GENERIC_ERROR;
            }

            double tolerance;
            // AspectTolerance only tunes AspectRatio; it has no case below and is not graded.
            // Unknown names are skipped too.
            if (!criteria.TryGetValue("AspectTolerance", out tolerance))
                tolerance = 0.02;
            foreach (KeyValuePair<string, double> c in criteria)
            {
                switch (c.Key)
                {
                    case "MinWidth": Grade(c, width, width >= c.Value); break;
                    case "MinHeight": Grade(c, height, height >= c.Value); break;
                    // A 600x800 photo has ratio 0.75; against 0.75 with tolerance 0.02 it passes
                    // anywhere in 0.73..0.77.
                    case "AspectRatio": Grade(c, width / height, Math.Abs(width / height - c.Value) <= tolerance); break;
                    case "MinBrightness": Grade(c, brightness, brightness >= c.Value); break;
                    case "MaxBrightness": Grade(c, brightness, brightness <= c.Value); break;
                    case "MinContrast": Grade(c, contrast, contrast >= c.Value); break;
                }
            }
            // No failed grader means OK, including when no criteria are configured.
            return FailedGraders.Length == 0 ? BiometricIDErrorType.BIO_OK : BiometricIDErrorType.BIO_IMAGE_FAILED_ACCEPTANCECRITERIA;
        }

        private void Grade(KeyValuePair<string, double> criterion, double value, bool pass)
        {
            // Only the reported value is rounded to 3 places; pass was decided on the unrounded
            // value.
            m_graders.Add(new FaceQualityGrader(criterion.Key, Math.Round(value, 3), criterion.Value, pass));
        }

        private static Dictionary<string, double> ReadCriteria(string key)
        {
            Dictionary<string, double> criteria = new Dictionary<string, double>();
            foreach (string name in Cfg.GetValueNames(key))
                criteria[name] = Cfg.GetDouble(key, name);
            return criteria;
        }

        /// <summary>Mean and standard deviation of the luma (0..255) over a sample grid of the photo.</summary>
        private static void Luminance(Bitmap photo, out double mean, out double deviation)
        {
            // About 128 samples along the longer side: 1024x768 gives step 8, a 128x96 grid, 12288
            // samples. Photos up to 255 pixels sample every pixel.
            int step = Math.Max(1, Math.Max(photo.Width, photo.Height) / 128);
            double sum = 0, squares = 0;
            int count = 0;
            for (int y = 0; y < photo.Height; y += step)
            {
                for (int x = 0; x < photo.Width; x += step)
                {
                    Color c = photo.GetPixel(x, y);
                    // Standard luma weights, giving values in 0..255.
                    double luma = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
                    sum += luma;
                    squares += luma * luma;
                    count++;
                }
            }
            // count is at least 1, since a bitmap has at least one pixel.
            mean = sum / count;
            // Max(0, ...) keeps a tiny negative from rounding out of the square root.
            deviation = Math.Sqrt(Math.Max(0, squares / count - mean * mean));
        }

        /// <summary>
        /// Writes the order ticket (claim id, quantity, document, photo and its analysis) into the
        /// folder of the BiometricID\Orders setting StoreFolder, or JobTicketFolder when the order
        /// is not submitted to the store.
        /// </summary>
        public void PlaceOrder(string claimId, int quantity, bool doOverride, bool doSubmitToStore)
        {
            string folder = Cfg.GetString(@"BiometricID\Orders", doSubmitToStore ? "StoreFolder" : "JobTicketFolder",
                doSubmitToStore ? @"Orders\Store" : @"Orders\JobTickets");
            // Backslashes in the setting become the platform separator. Path.Combine returns the
            // setting itself when it is rooted.
            folder = Path.Combine(ConfigSetManager.SystemBase, folder.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(folder);
            XElement ticket = new XElement("BiometricIDOrder",
                new XAttribute("ClaimId", claimId),
                new XAttribute("Quantity", quantity),
                new XAttribute("Override", doOverride),
                new XAttribute("Country", m_countryCode ?? ""),
                new XAttribute("DocumentType", m_documentType ?? ""),
                new XAttribute("AgeBracketIndex", m_ageBracketIndex),
                new XAttribute("AnalysisStatus", AnalysisStatus),
                new XAttribute("Placed", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                new XElement("Image", new XAttribute("ResourceId", ImageFilenameResourceID ?? ""), ImageFilename));
            // The GUID suffix keeps repeated orders for the same claim from overwriting each
            // other.
            ticket.Save(Path.Combine(folder, claimId + "-" + Guid.NewGuid().ToString("N") + ".xml"));
        }

        public Image GetImage(uint maxSize)
        {
            using (Bitmap photo = new Bitmap(ImageFilename))
            {
                // Only shrinks: a 2000x1000 photo at maxSize 160 gets scale 0.08 and becomes
                // 160x80; smaller photos keep their size.
                double scale = Math.Min(1.0, (double)maxSize / Math.Max(photo.Width, photo.Height));
                // Each side is at least 1: a 4000x10 photo at 160 gives 160x0.4, so 160x1. The
                // caller owns and disposes the returned copy.
                return new Bitmap(photo, Math.Max(1, (int)(photo.Width * scale)), Math.Max(1, (int)(photo.Height * scale)));
            }
        }

        #region IPersistentObject

        public bool Dirty { get; private set; }
        public string StorageName { get { return "biometricidimage"; } }
        public DateTime LastModified { get; set; }
        public long DBRecordId { get; set; }

        public void OnLoaded(IObjectStore store, IObjectRecord record)
        {
            // Freshly loaded or saved state counts as clean.
            Dirty = false;
        }

        public void OnSaving(IObjectStore store, IObjectRecord record)
        {
        }

        public void OnSaved(IObjectStore store, IObjectRecord record)
        {
            Dirty = false;
        }

        #endregion
    }
}
