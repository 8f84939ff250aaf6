/*
 * Implements a biometric ID image service: each public call is routed through Do, which opens a
 * fresh object store, runs a private _impl method against it, closes the store and turns any
 * unexpected exception into an INTERNAL_ERROR fault. Create and Update find a stored product's
 * source file name, run analysis on an IBiometricIDImage, save the result to the store and return
 * a schema object built from it. GetBiometricIDImage and Preview read a saved image back, and
 * Preview renders it to a JPEG within clamped size limits. OrderBiometricID places an order on a
 * saved image, and AvailableDocumentTypes reads document types per country. Static state shared by
 * all instances holds the logger, a call counter, cached preview limits and render threads set up
 * once by the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Text;
using System.Configuration;
using Velneto.RetailPlatform.Input;
using Velneto.RetailPlatform.Instrumentation;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;
using Velneto.RetailPlatform.BiometricIDImage;
using NorveRexImaging;
using Velneto.RetailPlatform.CommonDefs;
using Velneto.RetailPlatform.ObjectServices;
using Velneto.RetailPlatform.SOA.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using BiometricIDServiceSchema;

namespace RpBiometricIDServiceImpl
{
    /// <summary>
    /// Instances keep no state of their own; every member they read is static, so all instances in
    /// the process share the logger, counter, cached limits and render threads.
    /// </summary>
    public class BiometricIDServiceImpl : IBiometricIDServiceImpl
    {

        #region constructs

        /// <summary>
        /// Created on first read of Log, not here, so the static constructor's call to
        /// NumRenderThreads can log through Log before any instance exists.
        /// </summary>
        static private ITraceLoggingHelper _log = null;
        /// <summary>
        /// Advanced only through Interlocked.Increment in NextCallSequenceNumber, so concurrent
        /// calls each get their own number.
        /// </summary>
        static private long _callSequenceNum = 0;
        /// <summary>
        /// Null means the setting has not been read yet; after the first read it holds either the
        /// parsed setting or the fallback, and it is not read again.
        /// </summary>
        static private uint? _maxPagePreviewSize = null;
        /// <summary>
        /// Same caching rule as _maxPagePreviewSize, with its own fallback.
        /// </summary>
        static private uint? _minPagePreviewSize = null;
        /// <summary>
        /// Stays null unless NumRenderThreads is greater than 1.
        /// </summary>
        static private RenderThread[] mRenderThreads = null;

        #endregion

        #region init

        /// <summary>
        /// Runs once per process, before the first use of the class. For example, with
        /// NumRenderThreads set to 4 the array gets four slots: slot 0 holds RenderThread.Instance
        /// and slots 1 to 3 hold new threads, each built from RenderThread.Queue. A value of 1, 0,
        /// a negative value or an unreadable setting leaves mRenderThreads null.
        /// </summary>
        static BiometricIDServiceImpl()
        {
            int count = NumRenderThreads;
            if (count > 1)
            {
                mRenderThreads = new RenderThread[count];
                mRenderThreads[0] = RenderThread.Instance;
                for (int i = 1; i < count; i++)
                {
                    mRenderThreads[i] = new RenderThread(RenderThread.Queue);
                }
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Builds the helper with the "BIO" tag the first time any member logs, then returns the
        /// same helper each time after that.
        /// </summary>
        static private ITraceLoggingHelper Log
        {
            get
            {
                if (_log == null)
                    _log = new SimpleTraceLoggingHelper("BIO");
                return _log;
            }
        }

        /// <summary>
        /// Returns 1 on the first call in the process, then 2, 3 and so on. Do stamps its
        /// "Entering" and "Leaving" lines with this number, so the two lines for one call can be
        /// paired in an interleaved log.
        /// </summary>
        static private long NextCallSequenceNumber
        {
            get
            {
                return Interlocked.Increment(ref _callSequenceNum);
            }
        }

        /// <summary>
        /// Logs only the length, never the contents. A three-element array gives "int[3]" and a
        /// null array gives "null".
        /// </summary>
        static private string Summarize(string[] array)
        {
            return (array != null) ? "int[" + array.Length + "]" : "null";
        }

        /// <summary>
        /// Wraps every public operation. It takes a call number, opens a new ObjectStore, and hands
        /// it to the implementation delegate. Faults of type
        /// FaultException&lt;BiometricIDImplFault&gt; pass through unchanged, so the fault class
        /// and code chosen by an _impl method reach the caller. Any other exception is logged with
        /// the call text and replaced by an INTERNAL_ERROR fault. The store is closed in finally
        /// whatever the outcome.
        /// </summary>
        private T Do<T>(Func<IObjectStore, T> implementation, string callstr)
        {
            long id = NextCallSequenceNumber;
            Log.LogDebug("[{0}] Entering {1}", id, callstr);

            IObjectStore store = null;
            try
            {
                // Each call gets its own store instance, so no store state is carried from one
                // request to the next.
                store = new ObjectStore(false);
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "[{0}] {1} (Creating ObjectStore)", id, callstr);
                BiometricIDImplFault.Throw(
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "Error creating object store");
            }
            try
            {
                return implementation(store);
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "[{0}] {1}", id, callstr);
                BiometricIDImplFault.Throw(
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "Unexpected exception");
            }
            finally
            {
                // Errors while closing are swallowed so they cannot hide the result or the fault
                // already produced in the try block.
                try { store.Close(); }
                catch { }

                // Runs on success and failure alike, so each "Entering" line has a matching
                // "Leaving" line with the same number.
                Log.LogDebug("[{0}] Leaving {1}", id, callstr);
            }
            // The compiler cannot tell that the Throw calls above leave the method, so this path
            // needs a return; it yields default(T) if they ever return.
            return default(T);
        }

        /// <summary>
        /// Flushes pending store writes with the flag set to true. Faults pass through as they are.
        /// Any other exception is logged with the store's runtime type and the id, then raised as
        /// an INTERNAL_ERROR fault that carries the id.
        /// </summary>
        private void Flush(IObjectStore store, string id)
        {
            try
            {
                store.Flush(true);
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "BiometricIDServiceImpl.Flush({0},{1})",
                    (store == null) ? "null" : store.GetType().ToString(), id);
                BiometricIDImplFault.Throw(id,
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "error saving object");
            }
        }

        /// <summary>
        /// Reads MaxPagePreviewSize from app settings on first use. If the key is missing,
        /// uint.Parse gets null and throws, and so does negative or non-numeric text; then 800 is
        /// used. Because the result is cached, the warning is logged at most once per process.
        /// </summary>
        private uint MaxPagePreviewSize
        {
            get
            {
                if (_maxPagePreviewSize == null)
                {
                    try
                    {
                        _maxPagePreviewSize = uint.Parse(ConfigurationManager.AppSettings["MaxPagePreviewSize"]);
                    }
                    catch (Exception ex)
                    {
                        Log.LogWarn("Failed to get/parse unsigned integer app.config value \"MaxPagePreviewSize\": {0}", ex.Message);
                        _maxPagePreviewSize = 800;
                    }
                }
                return (uint)_maxPagePreviewSize;
            }
        }

        /// <summary>
        /// Same pattern as MaxPagePreviewSize for the MinPagePreviewSize setting, with 100 as the
        /// fallback.
        /// </summary>
        private uint MinPagePreviewSize
        {
            get
            {
                if (_minPagePreviewSize == null)
                {
                    try
                    {
                        _minPagePreviewSize = uint.Parse(ConfigurationManager.AppSettings["MinPagePreviewSize"]);
                    }
                    catch (Exception ex)
                    {
                        Log.LogWarn("Failed to get/parse unsigned integer app.config value \"MinPagePreviewSize\": {0}", ex.Message);
                        _minPagePreviewSize = 100;
                    }
                }
                return (uint)_minPagePreviewSize;
            }
        }

        /// <summary>
        /// Not cached: the setting is parsed again on every read. A missing or non-integer value
        /// logs a warning and gives 1, which means the static constructor creates no extra render
        /// threads.
        /// </summary>
        private static int NumRenderThreads
        {
            get
            {
                try
                {
                    return int.Parse(ConfigurationManager.AppSettings["NumRenderThreads"]);
                }
                catch (Exception ex)
                {
                    Log.LogWarn("Failed to get/parse integer app.config value \"NumRenderThreads\": {0}", ex.Message);
                }
                return 1;
            }
        }

        /// <summary>
        /// Encodes the image as JPEG at quality 90 into a new MemoryStream, which the caller owns
        /// and must dispose. On any encoding error the stream is disposed before the exception is
        /// rethrown, so nothing is left behind on the failure path.
        /// </summary>
        private MemoryStream Image2Stream(Image img)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                // Quality is passed as a long because the JPEG quality encoder parameter is built
                // from a 64-bit value.
                EncoderParameter param = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)90);
                EncoderParameters eparams = new EncoderParameters(1);
                eparams.Param[0] = param;
                img.Save(stream, GetEncoder(ImageFormat.Jpeg), eparams);
            }
            catch (Exception ex)
            {
                try { stream.Dispose(); }
                catch { }
                throw ex;
            }
            return stream;
        }

        /// <summary>
        /// Returns the first codec whose FormatID equals the format's Guid, or null if no codec in
        /// the list matches.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the caller's variable before disposing, through the ref parameter, so a later
        /// call on the same variable sees null and does nothing. Exceptions from Dispose are
        /// swallowed.
        /// </summary>
        private void DisposeImage(ref Image img)
        {
            if (img != null)
            {
                Image tmp = img;
                img = null;
                try
                {
                    tmp.Dispose();
                }
                catch { }
            }
        }

        #endregion


        #region IBlankBiometricIDImplSvc members

        /// <summary>
        /// The call text holds the id so the Do log lines show which image was asked for.
        /// </summary>
        public BiometricIDServiceSchema.BiometricIDImage GetBiometricIDImage(string resourceId)
        {
            string callstr = string.Format("GetBiometricIDImage({0})", resourceId);
            return Do<BiometricIDServiceSchema.BiometricIDImage>(store => { return GetBiometricIDImage_impl(resourceId, store); }, callstr);
        }
        /// <summary>
        /// Checks the id, loads the object through GetRpBiometricIDImage, and converts it to the
        /// schema type, using the given id as the result's Id. Faults from the lookup pass through.
        /// Any other exception is logged with the store type and raised as an INTERNAL_ERROR fault.
        /// </summary>
        private BiometricIDServiceSchema.BiometricIDImage GetBiometricIDImage_impl(string biometricIDImageId, IObjectStore store)
        {
            if (string.IsNullOrEmpty(biometricIDImageId))
            {
                Log.LogConcern("Null or empty pageId");
                BiometricIDImplFault.Throw(biometricIDImageId,
                    BiometricIDErrorClass.BAD_INPUT,
                    BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                    "null or empty BiometricIDImage id");
            }
            BiometricIDServiceSchema.BiometricIDImage result = null;
            try
            {
                IBiometricIDImage bio =   GetRpBiometricIDImage(store, biometricIDImageId);
                if (bio == null)
                {
                    Log.LogConcern("ObJect returned by IObjectStore.Get({0}) does not implement IBiometricIDImage", biometricIDImageId);
                    BiometricIDImplFault.Throw(biometricIDImageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "{0} is not the id of a BiometricIDImage", biometricIDImageId);
                }
                result = ConvertIBiometricIDImage(bio,biometricIDImageId);
                return result;
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "RpBiometricIDServiceImpl.GetBiometricIDImage({0},{1})",
                    (store == null) ? "null" : store.GetType().ToString(), biometricIDImageId);
                BiometricIDImplFault.Throw(biometricIDImageId,
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "error retrieving BiometricIDImage");
            }
            return null;
        }

        /// <summary>
        /// Maps the analysis status onto the schema object. Acceptable is true only for BIO_OK, and
        /// then FailedAcceptanceCriteria is null. For BIO_IMAGE_FAILED_ACCEPTANCECRITERIA, the list
        /// gets one entry per failed grader's Identifier; two failed graders give two strings. For
        /// BIO_GENERIC_ERROR, it holds a single entry, the enum's numeric value as text. Any other
        /// status leaves the list unset here.
        /// </summary>
        private BiometricIDServiceSchema.BiometricIDImage ConvertIBiometricIDImage(IBiometricIDImage bio,string bioImageResourceId)
        {
            BiometricIDServiceSchema.BiometricIDImage result = new BiometricIDServiceSchema.BiometricIDImage();
            result.Acceptable = bio.AnalysisStatus == BiometricIDErrorType.BIO_OK;
            result.Id = bioImageResourceId;
            result.SourceImageResourceId = bio.ImageFilenameResourceID;
            if (BiometricIDErrorType.BIO_OK == bio.AnalysisStatus)
            {
                result.FailedAcceptanceCriteria = null;
            }
            else if (BiometricIDErrorType.BIO_IMAGE_FAILED_ACCEPTANCECRITERIA == bio.AnalysisStatus)
            {
                IFaceQualityGrader[] failedGraders = bio.FailedGraders;
                result.FailedAcceptanceCriteria = new FailedAcceptanceCriteria();
                foreach (var g in failedGraders)
                {
                    result.FailedAcceptanceCriteria.Add(g.Identifier.ToString());
                }                
            }
            else if (BiometricIDErrorType.BIO_GENERIC_ERROR == bio.AnalysisStatus)
            {
                result.FailedAcceptanceCriteria = new FailedAcceptanceCriteria();
                result.FailedAcceptanceCriteria.Add(((int)BiometricIDErrorType.BIO_GENERIC_ERROR).ToString());
            }
            return result;
        }

        /// <summary>
        /// Follows a chain from the stored object to a file name: store object, then ProductEdits,
        /// then its Source ImageEdits, then that Source as FileImageSource, then OriginalFileName.
        /// A null id, a missing object or any broken link raises a BAD_INPUT
        /// INVALID_BIOMETRICIDIMAGE_ID fault. Other exceptions become INTERNAL_ERROR faults.
        /// </summary>
        private string GetImageFileName(IObjectStore store, string imageId)
        {
            string imagefileName = null;

            // handle trivial null or empty pageId input
            if (string.IsNullOrEmpty(imageId))
            {
                Log.LogConcern("Null or empty pageId");
                BiometricIDImplFault.Throw(
                    imageId,
                    BiometricIDErrorClass.BAD_INPUT,
                    BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                    "null or empty image id");
            }
            try
            {
                // retrieve the image from the store.
                object objImage = store.Get(imageId);
                if (objImage == null)
                {
                    Log.LogConcern("IObjectStore.Get({0}) returned null", imageId);
                    BiometricIDImplFault.Throw(
                        imageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "image with id {0} not found",
                        imageId);
                }

                // type cast to ProductEdits
                ProductEdits proImgEdits = objImage as ProductEdits;
                if (proImgEdits == null)
                {
                    Log.LogConcern("Object returned by IObjectStore.Get({0}) is  not a ProductEdits type.", imageId);
                    BiometricIDImplFault.Throw(
                        imageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "{0} is not the id of a BiometricIDImage's source image.", imageId);
                }

                ImageEdits srcEdits = proImgEdits.Source;
                if (srcEdits == null)
                {
                    Log.LogErr("ProductEdits object returned by IObjectStore.Get({0}) does not have an ImageEdits source type.", imageId);
                    BiometricIDImplFault.Throw(
                        imageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "{0} is not the id of a BiometricIDImage's source image.", imageId);
                }

                FileImageSource fileSource = srcEdits.Source as FileImageSource;
                if (fileSource == null)
                {
                    Log.LogErr("ImageEdits object returned by IObjectStore.Get({0}) does not have a FileImageSource source type.", imageId);
                    BiometricIDImplFault.Throw(
                        imageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "{0} is not the id of a BiometricIDImage's source image.", imageId);
                }

                // we can now get to the filename
                imagefileName = fileSource.OriginalFileName;
                // This can still be null if the FileImageSource has no OriginalFileName;
                // Create_impl and Update_impl each check for that.
                return imagefileName;
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "RpBiometricIDServiceImpl.GetBiometricIDImage({0},{1})",
                    (store == null) ? "null" : store.GetType().ToString(), imageId);
                BiometricIDImplFault.Throw(imageId,
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "error retrieving image");
            }
            return null;

        }
       
        /// <summary>
        /// Converts an analysis error into a service error code. Only the three invalid-input
        /// errors and failed acceptance have their own codes. Every other value, BIO_OK included,
        /// maps to INTERNAL_ERROR.
        /// </summary>
        private BiometricIDImplError ConvertBiometricIDError(BiometricIDErrorType bidErr)
        {
            BiometricIDImplError impError = BiometricIDImplError.INTERNAL_ERROR;
            switch(bidErr)
            {
                case BiometricIDErrorType.BIO_INVALID_COUNTRYCODE:
                    impError = BiometricIDImplError.INVALID_COUNTRY_CODE;
                    break;
                case BiometricIDErrorType.BIO_INVALID_DOCUMENTTYPE:
                    impError = BiometricIDImplError.INVALID_DOCUMENT_TYPE;
                    break;
                case BiometricIDErrorType.BIO_INVALID_AGEBRACKETINDEX:
                    impError = BiometricIDImplError.INVALID_AGE_BRACKET_INDEX;
                    break;
                case BiometricIDErrorType.BIO_IMAGE_FAILED_ACCEPTANCECRITERIA:
                    impError = BiometricIDImplError.UNACCEPTABLE_BIOMETRICIDIMAGE;
                    break;
                default:
                    impError = BiometricIDImplError.INTERNAL_ERROR;
                    break;
            }
            return impError;
        }
        #endregion


        #region BIOIT BiometricIDImageHelper wrappers
        /// <summary>
        /// The public entry point; both arguments appear in the call text used by the Do log lines.
        /// </summary>
        public Dictionary<string, List<BiometricIDDocumentType>> AvailableDocumentTypes(string countryCode,string language)
        {
            string callstr = string.Format("AvailableDocumentTypes({0},{1})", countryCode,language);

            return Do<Dictionary<string, List<BiometricIDDocumentType>>>(store => { return AvailableDocumentTypes_impl(countryCode, language, store); }, callstr);

        }

        /// <summary>
        /// Picks the language, reads the full map of country code to document types for it, and
        /// trims the map to one entry if a country code is given. A null or empty countryCode
        /// returns the whole map. A code that is not a key raises a BAD_INPUT INVALID_COUNTRY_CODE
        /// fault.
        /// </summary>
        private Dictionary<string, List<BiometricIDDocumentType>> AvailableDocumentTypes_impl(string countryCode, string language, IObjectStore store)
        {

            Dictionary<string, List<BiometricIDDocumentType>> result = null;
            try
            {
                // The "de_DE" default is replaced in both branches below. When no language is
                // given, the DefaultLanguage app setting is used as it stands.
                string lang = "de_DE"; // default language German
                if (!string.IsNullOrEmpty(language))
                {
                    // it has been specified convert it to a language code
                    lang = LanguageHelper.ConvertToValidLCN(language, true);
                }
                else
                {   // no language code has been specified try the default pulled from the app config file...
                    lang = ConfigurationManager.AppSettings["DefaultLanguage"];
                }
                result = BiometricIDImageConfigHelper.GetAvailableDocumentTypes(lang);

                if (!string.IsNullOrEmpty(countryCode))
                {
                    if (result.ContainsKey(countryCode))
                    {
                        // Builds a new one-entry dictionary instead of removing keys from the map
                        // returned by the helper.
                        result = new Dictionary<string, List<BiometricIDDocumentType>>()
                        {
                           {countryCode, result[countryCode] }
                        };
                    }
                    else
                    {
                        BiometricIDImplFault.Throw(
                            BiometricIDErrorClass.BAD_INPUT,
                            BiometricIDImplError.INVALID_COUNTRY_CODE,
                            "invalid country code when accessing available document types.");
                    }
                }
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex);
                BiometricIDImplFault.Throw(
                       BiometricIDErrorClass.INTERNAL_ERROR,
                       BiometricIDImplError.INTERNAL_ERROR,
                       "error accessing available document types.");
            }
            return result;
        }
        #endregion

        #region BIOIT BiometricIDImage wrappers

        /// <summary>
        /// The public entry point for analysing a new image; the call text records all four
        /// arguments.
        /// </summary>
        public BiometricIDServiceSchema.BiometricIDImage Create(string documentType, string countryCode, 
            int ageBracketIndex, string resourceId)
        {
            string callstr = string.Format("Create({0},{1},{2},{3})", documentType, countryCode, ageBracketIndex, resourceId);
            return Do<BiometricIDServiceSchema.BiometricIDImage>(store => { return Create_impl(documentType, countryCode, ageBracketIndex, resourceId, store); }, callstr);
        }
        /// <summary>
        /// Resolves the source file path before creating anything, so a bad resourceId faults
        /// before any image object exists. If the path is null, nothing is created and null is
        /// returned. Otherwise a new IBiometricIDImage is created and passed to DoAnalyzeImage,
        /// which analyses, saves and converts it.
        /// </summary>
        private BiometricIDServiceSchema.BiometricIDImage Create_impl(string documentType, string countryCode, int ageBracketIndex,
            string resourceId, IObjectStore store)
        {
            IBiometricIDImage  bio = null;
            BiometricIDServiceSchema.BiometricIDImage retval = null;

            // make sure the filename exists
            string filePath = GetImageFileName(store, resourceId);
            if (filePath != null)
            {
                try
                {
                    // create the instance
                    bio = BiometricIDImageConfigHelper.CreateBiometricIDImage();
                    retval = DoAnalyzeImage(documentType, countryCode, ageBracketIndex, resourceId, store, bio, retval, filePath);
                }
                catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
                {
                    throw tex;
                }
                catch (Exception ex)
                {
                    Log.LogException(ex, "RpBiometricIDServiceImpl.CreateBiometricIDImage({0},{1},{2})",
                        (store == null) ? "null" : store.GetType().ToString(), ageBracketIndex, resourceId);
                    BiometricIDImplFault.Throw(
                        BiometricIDErrorClass.INTERNAL_ERROR,
                        BiometricIDImplError.INTERNAL_ERROR,
                        "error creating biometricimage");
                }
            }
            return retval;
        }

        /// <summary>
        /// Sets the analysis inputs on bio, runs AnalyzeImage and saves bio to the store under its
        /// StorageName with flush after save. It then builds the result from the id that Save
        /// returns. The object is saved and the results logged before the status is checked, so an
        /// invalid country code, document type or age bracket still leaves a saved object before
        /// the fault is raised. The incoming retval is only overwritten.
        /// </summary>
        private BiometricIDServiceSchema.BiometricIDImage DoAnalyzeImage(string documentType, string countryCode, int ageBracketIndex, string resourceId, IObjectStore store, IBiometricIDImage bio, BiometricIDServiceSchema.BiometricIDImage retval, string filePath)
        {   
            bio.AgeBracketIndex = ageBracketIndex;
            bio.CountryCode = countryCode;
            bio.DocumentType = documentType;
            bio.ImageFilename = filePath;
            bio.ImageFilenameResourceID = resourceId;

            // let's analyze...
            BiometricIDErrorType err = bio.AnalyzeImage();

            // create a new IObject and save the bio image
            var bioIface = ((IPersistentObject)bio).StorageName;
            var savedImageStoreLoc = store.Save(bioIface, bio, /*flushAfterSave*/ true);

            retval = ConvertIBiometricIDImage(bio, savedImageStoreLoc.Id);
            // log analysis results first
            LogAnalysisResults(err, bio);

            // OK, failed acceptance and generic error all return normally and show up through
            // Acceptable and FailedAcceptanceCriteria. Any other status becomes a BAD_INPUT fault
            // with the code from ConvertBiometricIDError.
            switch (err)
            {
                case BiometricIDErrorType.BIO_OK:
                case BiometricIDErrorType.BIO_IMAGE_FAILED_ACCEPTANCECRITERIA:
                case BiometricIDErrorType.BIO_GENERIC_ERROR:
                    // the result is reported back to the caller
                    break;
                default:
                    Log.LogConcern("BiometricIDImage analysis failed with error = {0}", err.ToString());
                    BiometricIDImplError bidError = ConvertBiometricIDError(err);
                    BiometricIDImplFault.Throw(
                            BiometricIDErrorClass.BAD_INPUT,
                            bidError,
                            "error creating biometricimage");
                    break;
            }
            return retval;
        }
        /// <summary>
        /// Writes one info line with the file name, the status and, unless the status is
        /// BIO_GENERIC_ERROR, each grader's name, grade and value. Each grader is cast to
        /// FaceQualityGrader to read Name, Grade and Value, so a grader of another type would throw
        /// from here.
        /// </summary>
        private void LogAnalysisResults(BiometricIDErrorType err, IBiometricIDImage bio)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("BiometricIDImage Analysis results for {0} => {1}; ", bio.ImageFilename, err.ToString()));
            if (BiometricIDErrorType.BIO_GENERIC_ERROR != err)
            {
                FaceQualityGrader gr;
                foreach (IFaceQualityGrader _gr in bio.Graders)
                {
                    gr = (FaceQualityGrader)_gr;
                    sb.Append(string.Format("{0}({1},{2}), ", gr.Name, gr.Grade.ToString(), gr.Value.ToString()));
                }
            }            
            Log.LogInfo(sb.ToString());
        }

        /// <summary>
        /// The public entry point for re-analysing an existing image; the call text records all
        /// five arguments.
        /// </summary>
        public BiometricIDServiceSchema.BiometricIDImage Update(string id,string documentType,string countryCode,int ageBracketIndex,string resourceId)
        {
            string callstr = string.Format("Update({0},{1},{2},{3},{4})", id, documentType, countryCode, ageBracketIndex, resourceId);
            return Do<BiometricIDServiceSchema.BiometricIDImage>(store => { return Update_impl(id, documentType, countryCode, ageBracketIndex, resourceId, store); }, callstr);
        }

        /// <summary>
        /// Re-analyses an existing stored image with new inputs and saves it again through
        /// DoAnalyzeImage. An empty id or resourceId raises a BAD_INPUT fault before the store is
        /// touched.
        /// </summary>
        private BiometricIDServiceSchema.BiometricIDImage Update_impl(
            string id, string documentType, string countryCode, int ageBracketIndex, string resourceId, IObjectStore store)
        {
            IBiometricIDImage bio = null;
            BiometricIDServiceSchema.BiometricIDImage retval = null;
            // verify inputs
            if(string.IsNullOrEmpty(id))
            {
                Log.LogConcern("Update({0}): null or empty BiometricIDImage id.", id);
                BiometricIDImplFault.Throw(
                    BiometricIDErrorClass.BAD_INPUT,
                    BiometricIDImplError.UNRECOGNIZED_BIOMETRICIDIMAGE_ID,
                    "Null or empty BiometricIDImage id.");
            }

            if (string.IsNullOrEmpty(resourceId))
            {
                Log.LogErr("Update({0}): invalid resource id.", id);
                BiometricIDImplFault.Throw(
                            BiometricIDErrorClass.BAD_INPUT,
                            BiometricIDImplError.INTERNAL_ERROR,
                            "invalid resource id");
            }
            try
            {
                // retrieve the bio img
                bio = (
                    IBiometricIDImage)
                    (store.Get(id));
                if (bio == null)
                {
                    Log.LogConcern("Update({0}): invalid BiometricIDImage id.", id);
                    BiometricIDImplFault.Throw(
                            BiometricIDErrorClass.BAD_INPUT,
                            BiometricIDImplError.UNRECOGNIZED_BIOMETRICIDIMAGE_ID,
                            "invalid BiometricIDImage id.");
                }
                // make sure the filename exists
                string filePath = GetImageFileName(store, resourceId);
                if (filePath != null)
                {
                    // The existing object is passed in, so its properties are overwritten with the
                    // new inputs before analysis runs again.
                    retval = DoAnalyzeImage(documentType, countryCode, ageBracketIndex, resourceId, store, bio, retval, filePath);
                }
                else
                {
                    Log.LogErr("Update({0}): invalid resource id.", id);
                    BiometricIDImplFault.Throw(
                                BiometricIDErrorClass.BAD_INPUT,
                                BiometricIDImplError.INTERNAL_ERROR,
                                "invalid resource id");
                }
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "RpBiometricIDServiceImpl.UpdateBiometricIDImage({0},{1},{2})",
                    (store == null) ? "null" : store.GetType().ToString(), ageBracketIndex, resourceId);
                BiometricIDImplFault.Throw(
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "error updating biometricimage");
            }
            return retval;
        }
        #endregion

        #region preview
        /// <summary>
        /// Request the preview bytes for a biometricid image
        /// </summary>
        /// <param name="id">ID of the BiometricIDImage</param>
        /// <param name="maxWidth">Maximum preview width</param>
        /// <param name="maxHeight">Maximum preview height</param>
        /// <returns>Newly allocated byte array of the JPEG bytes. Do not modify this data!</returns>
        public byte[] Preview(string id, uint maxWidth, uint maxHeight)
        {
            // The call text records the requested size so the Do log lines show it.
            string callstr = string.Format("Preview({0},{1},{2})", id, maxWidth, maxHeight);
            return Do<byte[]>(store => { return Preview_impl(id, maxWidth, maxHeight, store); }, callstr);
        }

        /// <summary>
        /// Loads the stored image, clamps the requested size, renders the image, encodes it as JPEG
        /// and returns a copy of the bytes. A null id or a missing object raises BAD_INPUT
        /// UNRECOGNIZED_BIOMETRICIDIMAGE_ID.
        /// </summary>
        private byte[] Preview_impl(string id, uint maxWidth, uint maxHeight, IObjectStore store)
        {
            // validate inputs first
            if (string.IsNullOrEmpty(id))
            {
                Log.LogConcern("GetPreview({0}): null or empty BiometricIDImage id.", id);
                BiometricIDImplFault.Throw(
                    BiometricIDErrorClass.BAD_INPUT,
                    BiometricIDImplError.UNRECOGNIZED_BIOMETRICIDIMAGE_ID,
                    "Null or empty BiometricIDImage id.");
            }

            try
            {
                // get the bio img instance...
                IBiometricIDImage bioImg = (IBiometricIDImage)(store.Get(id));
                if (bioImg == null)
                {
                    Log.LogConcern("GetPreview({0}): invalid BiometricIDImage id.", id);
                    BiometricIDImplFault.Throw(
                            BiometricIDErrorClass.BAD_INPUT,
                            BiometricIDImplError.UNRECOGNIZED_BIOMETRICIDIMAGE_ID,
                            "invalid BiometricIDImage id.");
                }

                uint maxPagePreviewSize = MaxPagePreviewSize;
                uint minPagePreviewSize = MinPagePreviewSize;
                // Zero means "no preference" and takes the maximum. Otherwise the request is
                // capped at the maximum and raised to the minimum. With the fallbacks of 800 and
                // 100, a request of 0 by 0 gives 800 by 800, and 1200 by 50 gives 800 by 100.
                maxWidth = (maxWidth > 0) ? Math.Min(maxPagePreviewSize, maxWidth) : maxPagePreviewSize;
                maxWidth = Math.Max(minPagePreviewSize, maxWidth);
                maxHeight = (maxHeight > 0) ? Math.Min(maxPagePreviewSize, maxHeight) : maxPagePreviewSize;
                maxHeight = Math.Max(minPagePreviewSize, maxHeight);

                Image img = null;
                try
                {
                    // The archival info that Render reports through its out parameter is not used
                    // afterward.
                    ArchivableProcessEditsImageInfo archivableInfo = new ArchivableProcessEditsImageInfo();
                    img = ImageHelper.Render((IRenderable)bioImg,
                        maxWidth, maxHeight, true, ArchivableProcessEditsMode.None, out archivableInfo);
                }
                catch
                {
                    // Render exceptions are caught without being logged and become an
                    // INTERNAL_ERROR fault that carries the id.
                    BiometricIDImplFault.Throw
                    (
                        id,
                        BiometricIDErrorClass.INTERNAL_ERROR,
                        BiometricIDImplError.INTERNAL_ERROR,
                        "Failed to create preview image"
                    );
                }

                // encode it in a memory stream
                try
                {
                    // ToArray copies the buffer, so the returned bytes stay valid after the using
                    // block disposes the stream.
                    using (MemoryStream stream = Image2Stream(img))
                    {
                        return stream.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    Log.LogException(ex, "Preview({0}): unexpected exception while writing ({1}x{2}) image to stream.",
                        id, img.Width, img.Height);
                    BiometricIDImplFault.Throw
                    (
                        id,
                        BiometricIDErrorClass.INTERNAL_ERROR,
                        BiometricIDImplError.INTERNAL_ERROR,
                        "Unexpected error while compressing the preview image, msg={0}.",
                                ex.Message
                    );
                }
                finally
                {
                    // The rendered image is disposed whether encoding succeeded or failed.
                    DisposeImage(ref img);
                }
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "Preview({0}): unexpected exception while processing request.", id);
                BiometricIDImplFault.Throw(
                        id,
                        BiometricIDErrorClass.INTERNAL_ERROR,
                        BiometricIDImplError.INTERNAL_ERROR,
                        "Unexpected error while processing page preview, msg={0}.",
                        ex.Message);
            }
            return null;
        }

        #endregion
        #region orders
        /// <summary>
        /// The public entry point for placing an order; the call text records all four arguments.
        /// </summary>
        public string OrderBiometricID(string Id,int quantity,bool doOverride, string claimId)
        {
            string callstr = string.Format("OrderBiometricID({0},{1},{2},{3})", Id, quantity, doOverride, claimId);
            return Do<string>(store => { return OrderBiometricID_impl(Id, quantity, doOverride, claimId, store); }, callstr);
        }
        /// <summary>
        /// Loads the image and refuses an image that failed acceptance unless doOverride is true; a
        /// BIO_GENERIC_ERROR status is not blocked here. It then decides where the order goes,
        /// fills in a claim id if none was given, places the order on the image and returns the
        /// claim id.
        /// </summary>
        private string OrderBiometricID_impl(string id, int quantity, bool doOverride, string claimId, IObjectStore store)
        {
            string retVal = null;
            try
            {
                // retrieve the bio img
                IBiometricIDImage bio = GetRpBiometricIDImage(store, id);
                if (bio == null)
                {
                    BiometricIDImplFault.Throw(
                        id,
                        BiometricIDErrorClass.RESOURCE_NOT_FOUND,
                        BiometricIDImplError.BIOMETRICIDIMAGE_NOT_FOUND,
                        "Could not find the specified biometric id resource {0}.", id);
                }
                if (bio.AnalysisStatus == BiometricIDErrorType.BIO_IMAGE_FAILED_ACCEPTANCECRITERIA
                    && !doOverride)
                {
                    BiometricIDImplFault.Throw(
                        id,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.UNACCEPTABLE_BIOMETRICIDIMAGE,
                        "The BiometricIDImage was unacceptable and doOverride != true");
                }
                // see if the caller wants the order submitted to the job ticket or the store
                bool doSubmitToStore = true;
                // A missing or empty setting keeps the default of true. Any other value counts as
                // true only if it equals "true" in any letter case, so "True" enables and "yes"
                // disables.
                string submitOrderEnabled = ConfigurationManager.AppSettings["SubmitOrderEnabled"];
                if (!string.IsNullOrEmpty(submitOrderEnabled))
                {
                    doSubmitToStore = (submitOrderEnabled.ToLower() == "true");
                }
                if (string.IsNullOrEmpty(claimId))
                {
                    // The generated claim id is local time as HHmmss, so 09:05:07 gives "090507".
                    // It repeats each day, and two orders in the same second get the same value.
                    DateTime now =  DateTime.Now;
                    // we didn't bring one in, make one...
                    claimId = 
                        string.Format("{0}{1}{2}"
                            ,now.Hour.ToString("D2")
                            ,now.Minute.ToString("D2")
                            ,now.Second.ToString("D2"));
                }
                
                Log.LogInfo("OrderBiometricID : claimId is {0}",claimId);
                bio.PlaceOrder(claimId ,quantity, doOverride, doSubmitToStore);
                
                
                retVal = claimId;
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "OrderBiometricID({0},{1},{2}): unexpected exception while processing request.",
                    id, quantity, doOverride);
                BiometricIDImplFault.Throw(
                        id,
                        BiometricIDErrorClass.INTERNAL_ERROR,
                        BiometricIDImplError.INTERNAL_ERROR,
                        "Unexpected error while processing order biometric id, msg={0}.",
                        ex.Message);
            }
            return retVal;
        }
        /// <summary>
        /// Shared lookup used by GetBiometricIDImage_impl and OrderBiometricID_impl. An empty id, a
        /// missing object, or an object that does not implement IBiometricIDImage each raise
        /// BAD_INPUT INVALID_BIOMETRICIDIMAGE_ID. Any other exception is logged and becomes an
        /// INTERNAL_ERROR fault that carries the id.
        /// </summary>
        private IBiometricIDImage GetRpBiometricIDImage(IObjectStore store, string biometricIDImageId)
        {
            // handle trivial null or empty pageId input
            if (string.IsNullOrEmpty(biometricIDImageId))
            {
                Log.LogErr("Null or empty pageId");
                BiometricIDImplFault.Throw(
                    biometricIDImageId,
                    BiometricIDErrorClass.BAD_INPUT,
                    BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                    "null or empty BiometricIDImage id");
            }

            try
            {
                // retrieve the object from the store.
                object ipage = store.Get(biometricIDImageId);
                if (ipage == null)
                {
                    Log.LogConcern("IObjectStore.Get({0}) returned null", biometricIDImageId);
                    BiometricIDImplFault.Throw(
                        biometricIDImageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "BiometricIDImage with id {0} not found",
                        biometricIDImageId);
                }

                // type cast to IBiometricIDImage
                IBiometricIDImage bio = ipage as IBiometricIDImage;
                // The "as" cast returns null for an object of the wrong type, so that case gets
                // its own BAD_INPUT fault instead of an InvalidCastException.
                if (bio == null)
                {
                    Log.LogErr("ObJect returned by IObjectStore.Get({0}) does not implement IBiometricIDImage", biometricIDImageId);
                    BiometricIDImplFault.Throw(
                        biometricIDImageId,
                        BiometricIDErrorClass.BAD_INPUT,
                        BiometricIDImplError.INVALID_BIOMETRICIDIMAGE_ID,
                        "{0} is not the id of a BiometricIDImage", biometricIDImageId);
                }

                return bio;
            }
            catch (System.ServiceModel.FaultException<BiometricIDImplFault> tex)
            {
                throw tex;
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "RpBiometricIDServiceImpl.GetBiometricIDImage({0},{1})",
                    (store == null) ? "null" : store.GetType().ToString(), biometricIDImageId);
                BiometricIDImplFault.Throw(biometricIDImageId,
                    BiometricIDErrorClass.INTERNAL_ERROR,
                    BiometricIDImplError.INTERNAL_ERROR,
                    "error retrieving BiometricIDImage");
            }
            return null;
        }
        #endregion
    }
}
