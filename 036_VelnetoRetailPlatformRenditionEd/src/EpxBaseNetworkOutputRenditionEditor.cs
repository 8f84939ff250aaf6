/*
 * Turns a rendered order into what a network output destination needs: a COS order structure, the
 * list of rendered image files in print order, and a generic info object with order totals. Init
 * looks up this editor's destination, output type and resolution in the product-destination
 * business objects and checks the registry for the kind of JPEG writer. EditRendition then checks
 * the rendition's destination, reads limits from the config store, calls CreateCOSData and
 * attaches the results to the rendition. CreateCOSData stores the successful product IDs in a
 * field that AddV11Info and AddProductCodes read afterwards, so it must run first. The Split
 * helpers and CloneNewRendition build new renditions for the same order through
 * CreateNewRendition, grouping products by page size, multipage group, or running copy and image
 * totals.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Runtime;
using System.Runtime.InteropServices;
using EPXCONFIGLib;
using EPXNETWORKOUTPUTRENDITIONLib;
using EPXEXPORTRENDITIONSLib;
using COSDATALib;
using EKCGENERICINFOLib;

using Microsoft.Win32;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.PerformanceLogging;
using Velneto.RetailPlatform.BusinessObjects.CCLCOMDefs;

namespace Velneto.RetailPlatform.RenditionEditors
{
    /// <summary>
    /// Base class for network output rendition editors.
    /// </summary>
    public abstract class EpxBaseNetworkOutputRenditionEditor
    {
        #region "constants and variables"

        // Constants used to indicate the success or failure of an operation
        protected const int S_OK_HRESULT = 0;
        /// <summary>
        /// GetRendition returns S_FALSE when a rendition belongs to another destination, and
        /// EditRendition passes it on unchanged. A caller therefore gets 1, not a negative error
        /// code, for a rendition this editor does not handle.
        /// </summary>
        protected const int S_FALSE_HRESULT = 1;
        /// <summary>
        /// unchecked is needed because these HRESULT bit patterns exceed int.MaxValue and must wrap
        /// to negative int values; the int-returning methods here report failure with them.
        /// </summary>
        protected const int E_FAIL_HRESULT = unchecked((int)0x80004005);
        protected const int E_POINTER_HRESULT = unchecked((int)0x80004003);
        // Path to database components configuration
        protected string m_strConfigPath = "";
        /// <summary>
        /// Property name that Init matches, together with m_strCLSID as the property value, to find
        /// this editor's destination row. A different value set before Init makes the lookup use a
        /// different property.
        /// </summary>
        protected string m_DestinationPropertyName = "CLSID";
        /// <summary>
        /// Used throughout without a null check, so it must be assigned before Init or any other
        /// method runs.
        /// </summary>
        protected ILoggingHelper m_log = null;
        /// <summary>
        /// Receives the StartOperation and EndOperation events of EditRendition, keyed by order ID;
        /// it must be assigned before EditRendition is called.
        /// </summary>
        protected PerformanceLogger m_performanceLog;
        /// <summary>
        /// Only stored and returned through Language.
        /// </summary>
        private string m_strLanguage = "English - US";
        /// <summary>
        /// Matched against PropertyValue in Init. CreateNewRendition wraps it in braces for
        /// PostRenderingEditorCLSID, so a value X becomes {X}.
        /// </summary>
        protected string m_strCLSID;
        /// <summary>
        /// Only CreateCOSData fills this, from the rendition's SuccessfulProductIDs.
        /// SortProductsIntoProdGroupMap, AddV11Info and AddProductCodes read it, so they depend on
        /// CreateCOSData having run for the same rendition first.
        /// </summary>
        protected Array m_successfulProductIds;  // products that could be printed
        /// <summary>
        /// Set by Init and copied into every rendition that CreateNewRendition builds.
        /// </summary>
        private string m_strComponentName = "";
        /// <summary>
        /// Destination this editor handles. Init fills it only when it is empty, so a value set
        /// before Init skips the database lookup. GetRendition compares incoming renditions against
        /// it.
        /// </summary>
        protected string m_strMyDestination = "";
        /// <summary>
        /// Init sets it to the same value as the destination when it looks the destination up.
        /// EditRendition writes it into the generic info, and new renditions carry it.
        /// </summary>
        protected string m_strMyOutputType = "";
        /// <summary>
        /// Kept as text. Init sets it from the Resolution property row, or to "300" when no such
        /// row exists, and AddProductToCOSOrder converts it to an integer DigitizedResolution for
        /// each image.
        /// </summary>
        private string m_strResolution = "";
        /// <summary>
        /// Chooses EXIF or JFIF JPEG format in COS image data. Init sets it to false when the first
        /// registry path exists and to true when only the second exists. When neither exists it
        /// keeps its current value.
        /// </summary>
        private bool m_bExifJpeg = true;
        /// <summary>
        /// Tier added to outgoing-map queries for premium products when IncludeMediaAndTier is
        /// true; a null or empty value leaves the query without a tier clause. No method of this
        /// class assigns it.
        /// </summary>
        protected string m_strPremiumTier;
        /// <summary>
        /// Tier that IsMatteTier compares against with case-sensitive equality; when it is null or
        /// empty, every tier counts as non-matte.
        /// </summary>
        protected string m_strMatteTier;

        /// <summary>
        /// Backing field of the BOFactory property, created on first access.
        /// </summary>
        protected IBOFactory mBOFactory = null;
        #endregion    // "constants and variables"

        #region "constructor and destructor"
        public EpxBaseNetworkOutputRenditionEditor()
        {

        }
        #endregion    // "constructor and destructor"

        #region ICpxRenderingEditor Interface Methods
        /// <summary>
        /// Subclasses supply this. CloneNewRendition and the Split helpers are protected building
        /// blocks for producing the output renditions.
        /// </summary>
        public abstract int EditMultipleRenditions(object pRendition, out object pvarRenditions);

        /// <summary>
        /// A rendition editor must implement the ICpxRenderingEditor interface to support
        /// three methods. The methods are described here.
        /// </summary>
        /// <param name = "pInterfaceCollection">[in] The In-Context APIs
        /// </param>
        /// <param name="bstrComponentName">[in] The name of this component.
        /// </param>
        /// <param name="bstrInitString">[in] An initialization string to
        /// identify the configuration. The initialization string will always contain the DSNString
        /// followed by the SerialNumberString ("Dsn=<dsn name>;ser=<system serial number>")
        /// </param>
        public virtual int Init(System.Object pInterfaceCollection, String bstrComponentName, String bstrInitString)
        {
            // Both values are kept so that CreateNewRendition can copy them into new renditions.
            // EditRendition also uses the init string as the EpxConfig root.
            m_strComponentName = bstrComponentName; 
            m_strConfigPath = bstrInitString;

            // Get the rendition destination and output type from the business objects
            try
            {
                // Get a reference to the business object
                IBOFactory oBOFactory = BOFactory;
                if ( oBOFactory == null )
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }

                // One collection serves both lookups below: the destination row found through this
                // editor's identifier, and the Resolution row for that destination.
                IRowCollection BOProductDestinationROW = (IRowCollection)oBOFactory.GetBO("ProductDestinationPropertyCollection", true);
                if ( BOProductDestinationROW == null )
                {
                    m_log.LogErr("Couldn't get the product destination property collection.");
                    return E_FAIL_HRESULT;
                }

                // see if we have already been configured by the centralized spooling engine.
                // if so then we don't need to look up our destination and product 
                if (m_strMyDestination == null || m_strMyDestination.Length == 0)
                {
                    // Example: with m_DestinationPropertyName "CLSID" and m_strCLSID "ABC", the
                    // filter becomes PropertyName = 'CLSID' AND PropertyValue = 'ABC'. The
                    // arguments are given in the opposite order to the placeholders, so {1} is the
                    // name and {0} the value. EscapeFilterValue doubles any quotes, and only the
                    // first matching row is used.
                    IRow[] rows = BOProductDestinationROW.FindRows(
                        string.Format("PropertyName = '{1}' AND PropertyValue = '{0}'", EscapeFilterValue(m_strCLSID), EscapeFilterValue(m_DestinationPropertyName)));
                    // No matching row means no destination is configured for this editor, and Init
                    // fails before the resolution and registry steps.
                    if ( rows.Length == 0 )
                    {
                        m_log.LogErr("Couldn't get the array of destination property objects for {1} = {0}", m_strCLSID, m_DestinationPropertyName);
                        return E_FAIL_HRESULT;
                    }
                    IRow boRow = rows[0];
                    if ( boRow == null )
                    {
                        m_log.LogErr("Couldn't get the destination property objects for {1} = {0}", m_strCLSID, m_DestinationPropertyName);
                        return E_FAIL_HRESULT;
                    }
                    else
                    {
                        // When the lookup runs, output type gets the same text as destination.
                        // When the destination was already set, output type keeps whatever value
                        // it had.
                        m_strMyDestination = (string)boRow["Destination"];
                        m_strMyOutputType = m_strMyDestination;
                    }
                }


                // The resolution lookup runs even when the destination was already set. A missing
                // row is not an error: resolution falls back to "300" with a warning.
                IRow[] arrResRows = BOProductDestinationROW.GetRows(true,
                    string.Format("PropertyName = 'Resolution' AND Destination = '{0}'", EscapeFilterValue(m_strMyDestination)));
                if ( arrResRows.Length == 0 )
                {
                    // Not all destinations require a Resolution in the IncomingProductDestinationProperty table.
                    m_log.LogWarn("Couldn't get the array of destination property objects for Destination = {0} and PropertyName = 'Resolution' (will assume 300)", m_strMyDestination);
                    m_strResolution = "300";
                }
                else
                {
                    IRow boRow = arrResRows[0];
                    if ( boRow == null )
                    {
                        m_log.LogErr("Couldn't get the destination property objects for Destination = {0}", m_strMyDestination);
                        return E_FAIL_HRESULT;
                    }
                    // The string cast requires a text column. AddProductToCOSOrder parses this
                    // later, and a value that is not a number only leaves DigitizedResolution
                    // unset.
                    m_strResolution = (string)boRow["PropertyValue"];
                }
           
            }
            catch(Exception e)
            {
                // Any exception from the factory, the queries or the string casts ends Init with
                // E_FAIL before the registry probe runs.
                m_log.LogErr("An error occurred while getting the destination for this rendition editor from the business objects. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // Determine the type of JPEG file writer that is registered
            RegistryKey keyImplCatsExif = null;
            try
            {
                // The two registry paths are checked in order, and the result only chooses between
                // EXIF and JFIF in AddProductToCOSOrder. If the first path exists, the flag
                // becomes false. If only the second exists, it becomes true.
                keyImplCatsExif = Registry.ClassesRoot.OpenSubKey(
                    "CLSID\\{427ACE01-A08D-11D0-BE0D-00609753E52B}\\Implemented Categories\\{04586007-7FC8-11D2-8036-006008AEC83C}");
                if ( keyImplCatsExif == null )
                {
                    keyImplCatsExif = Registry.ClassesRoot.OpenSubKey(
                        "CLSID\\{67FFD025-2E33-11D2-8549-00600803A312}\\Implemented Categories\\{04586007-7FC8-11D2-8036-006008AEC83C}");
                    // When neither path exists, the flag keeps its current value, which is its
                    // initial true unless an earlier Init set it to false.
                    if ( keyImplCatsExif == null )
                        m_log.LogInfo("No CIA JPEG file writer is registered.");
                    else
                        m_bExifJpeg = true;
                }
                else
                    m_bExifJpeg = false;

                // The key is opened only to test that it exists, so it is closed at once on both
                // the normal path and the exception path.
                if ( keyImplCatsExif != null )
                    keyImplCatsExif.Close();
            }
            catch ( Exception e )
            {
                if ( keyImplCatsExif != null )
                    keyImplCatsExif.Close();
                m_log.LogErr("An error occurred while determining the type of JPEG file writer that is registered. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // At this point destination, output type and resolution are set. EditRendition,
            // CreateNewRendition and the Split helpers rely on them.
            return S_OK_HRESULT;
        }

        // Method "EditRendition" is called to when an asset is added to the "Order for Request" queue,
        // to check for a server asset or settings that need to be changed.
        public virtual int EditRendition(System.Object pRendition) 
        {
            String[] arrFilenames = null;

            // The parameter only contains a pointer to the rendition. We must cast
            // it to an IEpxNetworkOutputOrderRendition object before we use it.
            if ( pRendition == null )
            {
                // A null rendition is reported as E_POINTER, the only place that code is returned;
                // every other input problem gives E_FAIL or S_FALSE.
                m_log.LogErr("A null pointer was passed to EditRendition() for the rendition.");
                return E_POINTER_HRESULT;
            }
            
            // Get a reference to the rendition object that reflects the IEpxNetworkOutputOrderRendition interface
            IEpxNetworkOutputOrderRendition rendition = null;
            // A non-zero code here means either a wrong destination (S_FALSE, 1) or a failure
            // (E_FAIL), and both are passed back unchanged.
            int nRetCode = GetRendition(pRendition, out rendition);

            // If we couldn't get a reference to the current network rendition object
            // that implements the IEpxNetworkOutputOrderRendition interface or
            // the rendition destination does not match this editor's destination, then return this code.
            // It will exit immediately.
            if ( nRetCode != 0 )
                return nRetCode;

            IEKCGenericOutputRendition2 iVelnetoRendition = null;
            try
            {
                // The same COM object must also expose IEKCGenericOutputRendition2, because
                // OutputInfo is set through that interface at the end. A failed cast stops the
                // edit before any order work.
                iVelnetoRendition = (IEKCGenericOutputRendition2)rendition;
            }
            catch ( Exception e )
            {
                m_log.LogErr("Couldn't get the IEKCGenericOutputRendition2 interface on the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // Get the Order ID
            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }
            // The start event is logged as soon as the order ID is known. EndOperation is logged
            // only inside the final block, after every earlier step has succeeded.
            m_performanceLog.LogEvent(PerformanceEvent.StartOperation, nOrderID, "Edit Rendition");

            // Get the COS Application identifier for this server from the config store
            String strCOSAppString = "";
            int nMaxCopiesPerProduct = 0;
            EpxConfig epxConfig = null;
            try
            {
                // MaxCopiesPerProduct and COSApplicationString are required: a missing value, or a
                // value whose type does not match the cast, throws and fails the edit. The two
                // photobook settings that follow are optional and default to true.
                epxConfig = new EpxConfigClass();
                epxConfig.Root = m_strConfigPath;
                nMaxCopiesPerProduct = (int)epxConfig.GetValue("MaxCopiesPerProduct");
                strCOSAppString = (string)epxConfig.GetValue("COSApplicationString");
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting config data from the RP ConfigStore. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // Get the reverse printorder for photobook from config store
            bool bReversePhotoBookPrintOrder = true;
            try
            {
                // A missing or non-bool value keeps the default true and only logs a warning. The
                // flag reaches SortProductsIntoProdGroupMap, which then inserts each photobook
                // page at the front of its group list.
                bReversePhotoBookPrintOrder = (bool)epxConfig.GetValue("ReversePhotoBookPrintOrder");
            }
            catch (Exception expConfig)
            {
                m_log.LogWarn("Can not find setting ReversePhotoBookPrintOrder from the RP ConfigStore. {0}", expConfig.ToString());
            }

            // Get the setting that whether explode Photobook products by copy count
            bool bPhotoBookExplodeByCopyCount = true;
            try
            {
                // When true, each photobook copy becomes its own group and each page is sent as
                // one copy. When false, photobook pages go through the single-product group with
                // their own copy counts.
                bPhotoBookExplodeByCopyCount = (bool)epxConfig.GetValue("PhotoBookExplodeByCopyCount");
            }
            catch (Exception expConfig)
            {
                m_log.LogWarn("Can not find setting PhotoBookExplodeByCopyCount from the RP ConfigStore. {0}", expConfig.ToString());
            }

            // Create a new COS order based on the details in the export rendition.
            // Also create COS file data and add file names to the output rendition
            COSDATALib.COSOrderClass cCOSOrder = null;
            // CreateCOSData also fills m_successfulProductIds, which AddV11Info reads below, so
            // this call must come before the generic info is built.
            nRetCode = CreateCOSData(rendition, strCOSAppString, nMaxCopiesPerProduct, out arrFilenames, out cCOSOrder, bReversePhotoBookPrintOrder, bPhotoBookExplodeByCopyCount);
            // On failure the method returns before any generic info is attached, so this call sets
            // neither OutputInfo nor Filenames on the rendition.
            if ( nRetCode != 0 ) 
                return nRetCode;

            // For EPX Lab Server the order in which file names appear in the OS sequence 
            // file will be the order in which they are printed. The EPX Lab Server renames
            // the files in the order in which they appear in the OS sequence file.
            // We want the renamed files to start with "ORD0001_1_". That is the default
            // for the Lab Server.

            // Create the genericInfo object and get the MAD filenames array
            EKCGenericInfoClass genericInfo = null;
            try
            {
                genericInfo = new EKCGenericInfoClass();
                if ( genericInfo == null )
                {
                    m_log.LogErr("Couldn't create the generic info object.");
                    return E_FAIL_HRESULT;
                }

                // Version "1.1" is written together with the extra fields that AddV11Info adds
                // just below.
                genericInfo.SetValue("Version", "1.1");
                genericInfo.SetValue("OutputType", OutputType);
                // Local time in year, month, day, hour and minute order, 24-hour clock, with no
                // separators.
                genericInfo.SetValue("SubmittedDate", System.DateTime.Now.ToString("yyyyMMddHHmm"));

                //Adding version 1.1 info to generic OutputInfo.  Used by emailSender component to fill in asynchronous template.
                AddV11Info(rendition, genericInfo);
                
                // Add the new COS order to the Generic Information as an object
                genericInfo.SetValue("COSOrder", cCOSOrder);

                //need to set the config setting here
                genericInfo.SetValue("PhotoBookExplodeByCopyCount", bPhotoBookExplodeByCopyCount);

                // Set the generic information for the rendition
                iVelnetoRendition = (IEKCGenericOutputRendition2)rendition;
                // OutputInfo carries the COS order and the photobook setting to later components.
                // Filenames then receive the rendered files in the order CreateCOSData collected
                // them, which is the print order.
                iVelnetoRendition.OutputInfo = genericInfo;

                // Make the filenames available to the neighbors of this rendition editor
                rendition.Filenames = arrFilenames;

                m_performanceLog.LogEvent(PerformanceEvent.EndOperation, nOrderID, "Edit Rendition");
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while creating and populating the generic info object. {0}", e.ToString());
                // An exception at any point while the generic info is built fails the edit, even
                // though the COS order already exists. If it happens after OutputInfo is assigned,
                // that assignment stays on the rendition.
                return E_FAIL_HRESULT;
            }

            // Success is reported as 0, the same value as S_OK_HRESULT.
            return 0;
        }

        #endregion      // ICpxRenderingEditor Interface Methods

        #region Properties
        // Return a reference to the destination for this rendition editor
        public string Destination
        {
            // GetRendition uses this to accept or reject renditions, and AddProductCodes and
            // AddProductToCOSOrder use it as the destination for outgoing product map lookups.
            get {return m_strMyDestination;}
        }

        // Return a reference to the output type for this rendition editor
        public string OutputType
        {
            // EditRendition writes this into the generic info as OutputType.
            get {return m_strMyOutputType;}
        }

        // Return a reference to the language for this rendition editor
        public string Language
        {
            // No other method here reads the language; it is only kept for whoever sets it.
            get {return m_strLanguage;}
            set {m_strLanguage = value;}
        }
        #endregion    // Properties

        #region Methods

        /***************************** Core Functional Methods *****************************/
        protected IEpxNetworkOutputOrderRendition CreateNewRendition(int nOrderID)
        {
            // Creates an empty rendition for the order, naming this editor as its post-rendering
            // editor with the braced CLSID, component name and init string. Callers add the
            // products. On an exception it logs the error, and every caller checks the result for
            // null before using it.
            EpxNetworkOutputOrderRenditionClass newRendition = null;
            try
            {
                newRendition = new EpxNetworkOutputOrderRenditionClass();
                newRendition.OrderId = nOrderID;
                newRendition.Destination = m_strMyDestination;
                newRendition.OutputType = m_strMyOutputType;
                newRendition.PostRenderingEditorCLSID = "{"+m_strCLSID+"}";
                newRendition.PostRenderingEditorComponentName = m_strComponentName;
                newRendition.PostRenderingEditorInitString = m_strConfigPath;
            }
            catch (Exception e)
            {
                m_log.LogErr("An error occurred while creating a new rendition object. {0}", e.ToString());
            }

            return newRendition;
        }
        /// <summary>
        /// Builds a fresh rendition for the same order as pRendition and copies its product IDs
        /// into it. It returns null when GetRendition rejects the input, which includes a
        /// destination mismatch. When the product list cannot be read or is empty, the new
        /// rendition is still returned, just without products.
        /// </summary>
        protected IEpxNetworkOutputOrderRendition CloneNewRendition(System.Object pRendition)
        {
            IEpxNetworkOutputOrderRendition newRendition = null;
            IEpxNetworkOutputOrderRendition existingRendition = null;

            int nRetCode = GetRendition(pRendition, out existingRendition);
            if (nRetCode != 0)
                return newRendition;


            int nOrderID = existingRendition.OrderId;
            newRendition = CreateNewRendition(nOrderID);

            if (newRendition != null)
            {
                Array prodIds = null;
                try
                {
                    prodIds = (Array)existingRendition.ProductIDs;
                }
                catch(Exception e)
                {
                    m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                    return newRendition;
                }

                if ( prodIds == null || prodIds.GetLength(0) == 0 )
                {
                    m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                    return newRendition;
                }

                // foreach with an int loop variable unboxes each element, so ProductIDs must hold
                // int values.
                foreach ( int i in prodIds )
                    newRendition.AddProduct(i);
            }
            else
                m_log.LogErr("Create new rendition failed!");

            return newRendition;
        }
        /// <summary>
        /// Casts the COM object to IEpxNetworkOutputOrderRendition and compares its destination
        /// with this editor's using ordinal, case-sensitive string equality. It returns 0 when the
        /// rendition can be used, S_FALSE (1) when it is for another destination, and E_FAIL when
        /// the cast or the destination read throws.
        /// </summary>
        protected int GetRendition(System.Object pRendition, out IEpxNetworkOutputOrderRendition rendition)
        {
            rendition = null;

            // The parameter only contains a pointer to the rendition. We must cast
            // it to an IEpxNetworkOutputOrderRendition object before we use it.
            try
            {
                // An explicit cast throws instead of yielding null, so the null check below
                // catches only a null input.
                rendition = (IEpxNetworkOutputOrderRendition)pRendition;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the IEpxNetworkOutputOrderRendition interface on the rendition. (0)", e.ToString());
                return E_FAIL_HRESULT;
            }
            if ( rendition == null )
            {
                m_log.LogErr("The rendition does not implement the IEpxNetworkOutputOrderRendition interface.");
                return E_FAIL_HRESULT;
            }

            // See if the destination of the rendition matches this rendition editor's destination
            try
            {
                if ( Destination != rendition.Destination )
                {
                    m_log.LogInfo("Destination of rendition received is {0}.  Can only edit renditions with destination {1}.", rendition.Destination, Destination);
                        return S_FALSE_HRESULT;
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while verifying the destination of the rendition. Destination for this editor is {0}. {1}", m_strMyDestination, e.ToString());
                return E_FAIL_HRESULT;
            }

            return 0;
        }
        /// <summary>
        /// Finds the product row by ID, takes its fulfilledproductidentifier and reads PageHeight
        /// and PageWidth from the first matching product info row. The values come back through the
        /// ref parameters. It returns true only when both were read. On false, one or both may
        /// still hold the caller's initial values.
        /// </summary>
        protected bool GetProductPageHeightAndWidth(int nOrderID, int nProductID, IRowCollection BOProductColl, IRowCollection BOProductInfoColl, ref double dPageHeight, ref double dPageWidth)
        {
            bool bRetCode = false;
            if ( BOProductColl == null )
            {
                m_log.LogErr("null product collection business object for order id = {0}.", nOrderID);
                return bRetCode;
            } 
            if ( BOProductInfoColl == null )
            {
                m_log.LogErr("null the product info collection business object.");
                return bRetCode;
            }

            IRow boProduct = null;
            try
            {
                // The ID goes into the filter unquoted because productid is compared as a number.
                // An empty match array throws on indexing, and the catch turns that into false.
                IRow[] arrBOProduct = BOProductColl.FindRows(string.Format("productid = {0}", nProductID));
                if ( arrBOProduct == null )
                {
                    m_log.LogErr("Couldn't get the array of product BOs. productid = {0} orderid = {1}", nProductID, nOrderID);
                    return bRetCode;
                }
                boProduct = arrBOProduct[0];
                if ( boProduct == null )
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}, orderid = {1}", nProductID, nOrderID);
                    return bRetCode;
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("Couldn't find the product with productID = {0} in the product collection for the order with order ID = {1}.  {2}", 
                    nProductID, nOrderID, e.ToString());
                return bRetCode;
            }

            string strFulfilledProductID = "";
            try
            {
                strFulfilledProductID = (string)boProduct["fulfilledproductidentifier"];
            }
            catch (Exception e)
            {
                m_log.LogErr("No fulfilled product identifier.  Can't get product information. {1}", e.ToString());
                return bRetCode;
            }

            IRow[] arrProductInfo;
            try
            {
                // Product info is keyed by the identifier text, not by the numeric product ID, so
                // products that share an identifier also share one page size.
                arrProductInfo = BOProductInfoColl.GetRows(true, string.Format("ProductIdentifier = '{0}'", EscapeFilterValue(strFulfilledProductID)));
                if ( arrProductInfo == null )
                {
                    m_log.LogErr("Couldn't get the array of product info objects for the fulfilled productid = {0}", nProductID);
                    return bRetCode;
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("An error occurred while getting the array of product info objects for the fulfilled productid = {0}.  {1}", nProductID, e.ToString());
                return bRetCode;
            }

            try
            {
                // Both columns must hold boxed doubles. An integer or null value fails the
                // unboxing cast, and the method returns false.
                dPageHeight = (double)arrProductInfo[0]["PageHeight"];
                dPageWidth = (double)arrProductInfo[0]["PageWidth"];
            }
            catch (Exception e)
            {
                m_log.LogErr("An error occurred while getting the PageHeight and PageWidth for the fulfilled productid = {0}.  {1}", nProductID, e.ToString());
                return bRetCode;
            }

            return true;
        }
        /// <summary>
        /// Splits the rendition's products into new renditions for the same order, one per distinct
        /// page size. Sizes must match exactly, and orientation is not normalized, so 4x6 and 6x4
        /// form separate groups. Example: products 10 (4x6), 11 (5x7) and 12 (4x6) give two
        /// renditions, {10, 12} and {11}, listed in order of first appearance. A product whose size
        /// cannot be read fails the whole split. arrRenditions is a fresh list even when the method
        /// fails.
        /// </summary>
        protected int SplitRenditionByPageSize(IEpxNetworkOutputOrderRendition rendition, out ArrayList arrRenditions)
        {
            arrRenditions = new ArrayList();

            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            Array prodIds = null;
            try
            {
                prodIds = (Array)rendition.ProductIDs;
            }
            catch(Exception e)
            {
                m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            // An empty product list fails the split instead of producing zero renditions.
            if ( prodIds == null || prodIds.GetLength(0) == 0 )
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }

            // Get the list of ordered products from the order business object
            IBOFactory boFactory = null;
            IRow boOrder = null;
            IRowCollection boProductColl = null;
            IRowCollection boProductInfoColl = null;
            try
            {
                boFactory = new BOFactory();
                if ( boFactory == null )
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }
                // GetBO with the order ID loads one order. Its ProductCollection child supplies
                // the product rows, and ProductInfoCollection is loaded separately to supply page
                // sizes.
                boOrder = (IRow)boFactory.GetBO("Order", nOrderID, true);
                if ( boOrder == null )
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductColl = (IRowCollection)boOrder.GetChild("ProductCollection");
                if ( boProductColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product collection business object for order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductInfoColl = (IRowCollection)boFactory.GetBO("ProductInfoCollection", true);
                if ( boProductInfoColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product info business object.");
                    return E_FAIL_HRESULT;
                }
            }
            catch(Exception e)
            {
                if ( boOrder != null )
                    boOrder.Dispose();
                if ( boProductInfoColl != null )
                    boProductInfoColl.Dispose();
                m_log.LogErr("An error occurred while getting the business objects. exception = {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // Create a new output file rendition for each page size ordered
            ArrayList arrProdSizeInfo = new ArrayList();
            foreach ( int i in prodIds )
            {
                // Get page size for this product
                double dProdHeight = 0d;
                double dProdWidth = 0d;
                bool bRetCode = GetProductPageHeightAndWidth(nOrderID, i, boProductColl, boProductInfoColl, ref dProdHeight, ref dProdWidth);
                if ( !bRetCode )
                {
                    boOrder.Dispose();
                    boProductInfoColl.Dispose();
                    m_log.LogErr("Couldn't get page size for product ID = {0}. ", i);
                    return E_FAIL_HRESULT;
                }

                // See if this product's media area will fit on a page of another ordered product
                // and add to renditions if so
                try
                {
                    // Linear search over the groups found so far. A product joins the group whose
                    // height and width are exactly equal as doubles; there is no tolerance for
                    // rounding.
                    bool bFound = false;
                    for ( int index = 0; index < arrProdSizeInfo.Count; index++ )
                    {
                        if ( dProdHeight == ((ProductSizeInfo)arrProdSizeInfo[index]).m_dHeight && 
                            dProdWidth == ((ProductSizeInfo)arrProdSizeInfo[index]).m_dWidth )    
                        {
                            bFound = true;
                            ((ProductSizeInfo)arrProdSizeInfo[index]).m_Rendition.AddProduct(i);    // take advantage of reference to each output rendition
                        }
                    }

                    if ( !bFound )
                    {
                        // No group matched, so this product starts a new rendition and its size
                        // becomes that group's key.
                        IEpxNetworkOutputOrderRendition newRendition = CreateNewRendition(nOrderID);
                        if ( newRendition == null )
                        {
                            boOrder.Dispose();
                            boProductInfoColl.Dispose();
                            return E_FAIL_HRESULT;
                        }

                        newRendition.AddProduct(i);
                        // Height comes before width, matching the parameter order of the
                        // constructor.
                        ProductSizeInfo info = new ProductSizeInfo(newRendition, dProdHeight, dProdWidth);
                        arrProdSizeInfo.Add(info);
                    }
                }
                catch(Exception e)
                {
                    boOrder.Dispose();
                    boProductInfoColl.Dispose();
                    m_log.LogErr("An error occurred while adding the productid = {0} to the rendition.", i, e.ToString());
                    return E_FAIL_HRESULT;
                }
            }

            // The output keeps the order in which sizes were first met in prodIds.
            for ( int index = 0; index < arrProdSizeInfo.Count; index++ )
                arrRenditions.Add (((ProductSizeInfo)arrProdSizeInfo[index]).m_Rendition);

            boOrder.Dispose();
            boProductInfoColl.Dispose();
            return S_OK_HRESULT;
        }
        /// <summary>
        /// Packs the rendition's products, in their current order, into consecutive new renditions,
        /// using nMaxProducts as the running limit on COS products counted by GetTotalForProduct.
        /// Only the newest rendition is filled: a product that does not fit starts a new one, and
        /// earlier renditions are not revisited. Example with limit 5 and per-product totals 2, 3,
        /// 4: the first rendition takes the first two (total 5), and the third product starts a
        /// second rendition at 4. New renditions are appended to the caller's list, which is not
        /// cleared.
        /// </summary>
        protected int SplitRenditionByTotalProducts(int nMaxProducts, int nMaxCopies, IEpxNetworkOutputOrderRendition rendition, ref ArrayList arrNewRenditions)
        {
            if ( arrNewRenditions == null || rendition == null )
                return E_FAIL_HRESULT;

            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            Array prodIds = null;
            try
            {
                prodIds = (Array)rendition.ProductIDs;
            }
            catch(Exception e)
            {
                m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            if ( prodIds == null || prodIds.GetLength(0) == 0 )
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }

            // Get the list of ordered products from the order business object
            IBOFactory boFactory = null;
            IRow boOrder = null;
            IRowCollection boProductColl = null;
            IRowCollection boProductInfoColl = null;
            try
            {
                boFactory = new BOFactory();
                if ( boFactory == null )
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }
                boOrder = (IRow)boFactory.GetBO("Order", nOrderID, true);
                if ( boOrder == null )
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductColl = (IRowCollection)boOrder.GetChild("ProductCollection");
                if ( boProductColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product collection business object for order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductInfoColl = (IRowCollection)boFactory.GetBO("ProductInfoCollection", true);
                if ( boProductInfoColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product info business object.");
                    return E_FAIL_HRESULT;
                }
            }
            catch(Exception e)
            {
                if ( boOrder != null )
                    boOrder.Dispose();
                if ( boProductInfoColl != null )
                    boProductInfoColl.Dispose();
                m_log.LogErr("An error occurred while getting the business objects. exception = {0}", e.ToString());
                return E_FAIL_HRESULT;
            }
 
            // See if we need to create more renditions for this order
            try
            {
                // The first rendition is created and added before the loop, so the caller's list
                // gains at least one rendition whenever execution gets this far.
                IEpxNetworkOutputOrderRendition newRendition = CreateNewRendition(nOrderID);
                if ( newRendition == null )
                {
                    boOrder.Dispose();
                    boProductInfoColl.Dispose();
                    return E_FAIL_HRESULT;
                }

                arrNewRenditions.Add(newRendition);
                int nCurrOrderTotal = 0;
                foreach ( int i in prodIds )
                {
                    // The weight of a product is the number of COS products it will become after
                    // its copies are split by nMaxCopies, not its raw copy count.
                    int nForThisProduct = GetTotalForProduct(nMaxCopies, rendition, i, boProductColl, boProductInfoColl);
                    // Trace with limit 5: a running total of 3 plus a product worth 2 stays in
                    // place (total 5). A following product worth 3 would make 8, and since 3 is
                    // within the limit it opens a new rendition whose total starts at 3.
                    if ( (nCurrOrderTotal + nForThisProduct) <= nMaxProducts )
                        nCurrOrderTotal += nForThisProduct;
                    else if ( nForThisProduct <= nMaxProducts )
                    {
                        newRendition = CreateNewRendition(nOrderID);
                        if ( newRendition == null )
                        {
                            boOrder.Dispose();
                            boProductInfoColl.Dispose();
                            return E_FAIL_HRESULT;
                        }
                        arrNewRenditions.Add(newRendition);

                        nCurrOrderTotal = nForThisProduct;
                    }
                    else
                    {
                        m_log.LogErr("The number of products required to fulfill the product with ID = {0} in order with ID = {1} is greater than the allowed maximum number of products per order.  This product can not be fulfilled.  Check the system's configuration settings.", i, nOrderID);
                    }

                    // The product goes into whichever rendition is current after the checks above.
                    newRendition.AddProduct(i);
                }
            }
            catch(Exception e)
            {
                boOrder.Dispose();
                boProductInfoColl.Dispose();
                m_log.LogErr("an error occurred while splitting a rendition based on the number of total products allowed in an order. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            boOrder.Dispose();
            boProductInfoColl.Dispose();
            return S_OK_HRESULT;
        }
        /// <summary>
        /// Splits products into new renditions by photobook group. Products whose factoryid is
        /// MultiPageProductPart (case-insensitive) are grouped by MultiPageGroupNumber. Every other
        /// product, and any page whose group number cannot be read, goes under the key "None".
        /// Example: print A, pages B and C of group 2, and page D of group 5 give renditions for
        /// "None" {A}, "2" {B, C} and "5" {D}. They are appended in Hashtable enumeration order,
        /// which is not guaranteed to follow insertion order.
        /// </summary>
        protected int SplitRenditionByMultiPageGroup(IEpxNetworkOutputOrderRendition rendition, ref ArrayList arrRenditions)
        {
            if ( arrRenditions == null || rendition == null )
                return E_FAIL_HRESULT;

            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            Array prodIds = null;
            try
            {
                prodIds = (Array)rendition.ProductIDs;
            }
            catch(Exception e)
            {
                m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            if ( prodIds == null || prodIds.GetLength(0) == 0 )
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }

            // get order helper
            bool bRet = false;
            RpBOOrderHelper orderHelper = null;
            IRow boOrder = null;
            try
            {
                // The order helper loads the order once by ID; GetProduct then serves each product
                // row from it inside the loop.
                orderHelper = new RpBOOrderHelper();
                if (orderHelper == null)
                {
                    m_log.LogErr("Failed to create order helper object, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                bRet = orderHelper.Init(nOrderID);
                if (bRet == false)
                {
                    m_log.LogErr("Failed to init order helper object, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boOrder = orderHelper.Order;
                if ( boOrder == null )
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }
            }
            catch (Exception ee)
            {
                m_log.LogErr("An error occurred while creating order helper object and order object. {0}", ee.ToString());
                return E_FAIL_HRESULT;
            }

            Hashtable renditionMap = new Hashtable();
            // Products are visited in rendition order, so product order is kept within each group.
            foreach ( int i in prodIds )
            {
                string strKey = "";
                IRow boProd = orderHelper.GetProduct(i);
                if (boProd == null)
                {
                    m_log.LogErr("Couldn't get Product data from business object. ProductId:{0}.", i);
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                // factoryid decides photobook membership, and SortProductsIntoProdGroupMap and
                // AddProductToCOSOrder repeat the same test.
                string factoryID = (string)boProd["factoryid"];
                bool bIsPhotobookPage = false;
                if ( string.Compare(factoryID, "MultiPageProductPart", true) == 0 )
                    bIsPhotobookPage = true;

                if (!bIsPhotobookPage)
                {
                    strKey = "None";
                }
                else
                {
                    try
                    {
                        // The group number is unboxed as int. A null or non-int value throws, and
                        // after logging the page falls back to the "None" group.
                        int nMultiPageGroupID = (int)boProd["MultiPageGroupNumber"];
                        strKey = nMultiPageGroupID.ToString();
                    }
                    catch (Exception e)
                    {
                        m_log.LogErr("Couldn't get MultiPageGroupNumber from product table. This product will not belong to any MultiPageGroup. ProductId:(0). {1}", i, e.ToString());
                        strKey = "None";
                    }
                }

                // AddProductToRenditionMap creates the group's rendition the first time a key
                // appears and adds to it afterwards.
                bRet = AddProductToRenditionMap(ref renditionMap,  strKey, i, nOrderID);
                if ( !bRet )
                {
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }
            }

            orderHelper.Dispose();

            // Each map value is a rendition that already holds its products, so only the values
            // are handed to the caller.
            foreach ( DictionaryEntry de in renditionMap )
                arrRenditions.Add(de.Value);

            return S_OK_HRESULT;
        }

        /// <summary>
        /// Returns how many COS product entries one ordered product needs when its copies are split
        /// into chunks of at most nMaxCopies. This is the ceiling of numberofcopies divided by
        /// nMaxCopies, with a minimum of 1, which mirrors the chunking loop in
        /// AddProductToCOSOrder. A product row that cannot be found or read gives 0.
        /// </summary>
        protected int GetTotalForProduct(int nMaxCopies, IEpxNetworkOutputOrderRendition rendition, int nProductID, IRowCollection BOProductColl, IRowCollection BOProductInfoColl)
        {
            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            if ( BOProductColl == null )
            {
                m_log.LogErr("null product collection business object for order id = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            } 
            if ( BOProductInfoColl == null )
            {
                m_log.LogErr("null the product info collection business object.");
                return E_FAIL_HRESULT;
            }

            IRow boProduct = null;
            try
            {
                IRow[] arrBOProduct = BOProductColl.FindRows(string.Format("productid = {0}", nProductID));
                if ( arrBOProduct == null )
                {
                    m_log.LogErr("Couldn't get the array of product BOs. productid = {0}, order ID = {1}", nProductID, nOrderID);
                    return 0;
                }
                boProduct = arrBOProduct[0];
                if ( boProduct == null )
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}, order ID = {1}", nProductID, nOrderID);
                    return 0;
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the business objects. exception = {0}", e.ToString());
                return 0;
            }

            // Get the number of copies
            try
            {
                int iNumCopies = (int)boProduct["numberofcopies"];
                // Trace: 7 copies with nMaxCopies 3 give 7 / 3 = 2, plus 1 for the remainder 1, so
                // 3. Three copies give 1, and 0 copies also give 1. With nMaxCopies 0 and any
                // positive copy count the division throws, and the catch returns 0.
                if ( iNumCopies > nMaxCopies )
                    return (iNumCopies / nMaxCopies) + (((iNumCopies % nMaxCopies) > 0) ? 1 : 0);
                else
                    return 1;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while checking the number of copies for ordered products.  Order ID = {0} {1}", nOrderID, e.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Uses the same packing as SplitRenditionByTotalProducts, but a product's weight is its
        /// image count from GetTotalForImages and the limit is nMaxImages. Example with limit 10
        /// and image counts 4, 5, 3: the first rendition takes 4 + 5 = 9, and the third product
        /// would make 12, so it opens a second rendition starting at 3. Renditions are appended to
        /// the caller's list.
        /// </summary>
        protected int SplitRenditionByTotalImages(int nMaxImages, IEpxNetworkOutputOrderRendition rendition, ref ArrayList arrNewRenditions)
        {
            if ( arrNewRenditions == null || rendition == null )
                return E_FAIL_HRESULT;

            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            Array prodIds = null;
            try
            {
                prodIds = (Array)rendition.ProductIDs;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            // As in the other splitters, an empty product list fails instead of producing an empty
            // result.
            if ( prodIds == null || prodIds.GetLength(0) == 0 )
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }

            // Get the list of ordered products from the order business object
            IBOFactory boFactory = null;
            IRow boOrder = null;
            IRowCollection boProductColl = null;
            IRowCollection boProductInfoColl = null;
            try
            {
                boFactory = new BOFactory();
                if ( boFactory == null )
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }
                boOrder = (IRow)boFactory.GetBO("Order", nOrderID, true);
                if ( boOrder == null )
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductColl = (IRowCollection)boOrder.GetChild("ProductCollection");
                if ( boProductColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product collection business object for order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductInfoColl = (IRowCollection)boFactory.GetBO("ProductInfoCollection", true);
                if ( boProductInfoColl == null )
                {
                    boOrder.Dispose();
                    m_log.LogErr("Couldn't get the product info business object.");
                    return E_FAIL_HRESULT;
                }
            }
            catch(Exception e)
            {
                if ( boOrder != null )
                    boOrder.Dispose();
                if ( boProductInfoColl != null )
                    boProductInfoColl.Dispose();
                m_log.LogErr("An error occurred while getting the business objects. exception = {0}", e.ToString());
                return E_FAIL_HRESULT;
            }

            // See if this order is over the maximum number of images limit and create new renditions if so
            try
            {
                IEpxNetworkOutputOrderRendition newRendition = CreateNewRendition(nOrderID);
                if ( newRendition == null )
                    return E_FAIL_HRESULT;

                arrNewRenditions.Add(newRendition);
                int nImageTotal = 0;
                foreach ( int i in prodIds )
                {
                    // The image count is the row count of the product's ImageNodeCollection, so a
                    // product with several copies still counts its images once.
                    int nForThisProduct = GetTotalForImages(nOrderID, i, boProductColl, boProductInfoColl);
                    if (nImageTotal + nForThisProduct <= nMaxImages)
                        nImageTotal += nForThisProduct;
                    else if ( nForThisProduct <= nMaxImages )
                    {
                        newRendition = CreateNewRendition(nOrderID);
                        if ( newRendition == null )
                            return E_FAIL_HRESULT;
                        arrNewRenditions.Add(newRendition);
                        nImageTotal = nForThisProduct;
                    }
                    else
                    {
                        m_log.LogErr("The number of images required to fulfill the product with ID = {0} in order with ID = {1} is greater than the allowed maximum number of images per order.  This product can not be fulfilled.  Check the system's configuration settings.", i, nOrderID);
                    }

                    newRendition.AddProduct(i);
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while splitting a rendition based on the number of total images allowed in an order. Order ID = {0} {1}", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            return S_OK_HRESULT;
        }
        /// <summary>
        /// Returns the number of rows in the product's ImageNodeCollection. A missing product row
        /// or collection, or any exception, gives 0, so the caller counts that product as taking no
        /// room.
        /// </summary>
        protected int GetTotalForImages(int nOrderID, int nProductID, IRowCollection BOProductColl, IRowCollection BOProductInfoColl)
        {
            if ( BOProductColl == null )
            {
                m_log.LogErr("null product collection business object for order id = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            } 
            if ( BOProductInfoColl == null )
            {
                m_log.LogErr("null the product info collection business object.");
                return E_FAIL_HRESULT;
            }

            IRow boProduct = null;
            IProductInputCollection boImageCollection = null;
            try
            {
                IRow[] arrBOProduct = BOProductColl.FindRows(string.Format("productid = {0}", nProductID));
                if ( arrBOProduct == null )
                {
                    m_log.LogErr("Couldn't get the array of product BOs. productid = {0}, order ID = {1}", nProductID, nOrderID);
                    return 0;
                }
                boProduct = arrBOProduct[0];
                if ( boProduct == null )
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}, order ID = {1}", nProductID, nOrderID);
                    return 0;
                }

                // The image nodes hang off the product row as a child collection, and its RowCount
                // is the result.
                boImageCollection = (IProductInputCollection)boProduct.GetChild("ImageNodeCollection");
                if ( boImageCollection == null )
                {
                    m_log.LogErr("Couldn't get the image collection from the business objects for order ID = {0}, product ID = {1}.", nOrderID, nProductID);
                    return 0;
                }

                return boImageCollection.RowCount;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the business objects. exception = {0}", e.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Overload that keeps photobook copy explosion switched on.
        /// </summary>
        protected int CreateCOSData(IEpxNetworkOutputOrderRendition rendition, string strApplication, int nMaxCopies, out String[] arrFilenames, out COSOrderClass cCOSOrder, bool bReversePhotoBookPrintOrder)
        {
            return CreateCOSData(rendition, strApplication, nMaxCopies, out arrFilenames, out cCOSOrder, bReversePhotoBookPrintOrder, true);
        }

        /// <summary>
        /// Create a new COS order based on the details in the export rendition.
        /// Also create COS file data and add file names to the output rendition
        /// The PhotoBook post-process requires that the COSorder.Filenames be ordered by COSProduct.SequnceNumber
        /// </summary>
        /// <param name="rendition"></param>
        /// <param name="strApplication"></param>
        /// <param name="nMaxCopies"></param>
        /// <param name="arrFilenames"></param>
        /// <param name="cCOSOrder"></param>
        /// <returns></returns>
        protected int CreateCOSData(IEpxNetworkOutputOrderRendition rendition, string strApplication, int nMaxCopies, out String[] arrFilenames, out COSOrderClass cCOSOrder, bool bReversePhotoBookPrintOrder, bool bPhotoBookExplodeByCopyCount)
        {
            // Both outputs are cleared first, so a caller that hits an early return sees null file
            // names.
            arrFilenames = null;
            cCOSOrder = null;

            int nOrderID = 0;
            try
            {
                nOrderID = rendition.OrderId;
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while getting the order ID from the rendition. {0}",  e.ToString());
                return E_FAIL_HRESULT;
            }

            // get order helper
            bool bRet = false;
            RpBOOrderHelper orderHelper = null;
            try
            {
                // The order helper loads the order and serves product, product info, customer and
                // outgoing map rows to the helpers below, which read all their rows through it.
                orderHelper = new RpBOOrderHelper();
                if (orderHelper == null)
                {
                    m_log.LogErr("Failed to create order helper object, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                bRet = orderHelper.Init(nOrderID);
                if (bRet == false)
                {
                    m_log.LogErr("Failed to init order helper object, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while creating order helper object and order object. {0}", e.ToString());
                return E_FAIL_HRESULT;
            }


            // Create the COS Order structure and populate it from the BO's
            COSFileInfo cosFileInfo = null;
            COSFileMod cosFileMod = null;
            COSConsumerInfo cosConsumerInfo = null;
            COSVendorInfo cosVendorInfo = null;
            try
            {
                cCOSOrder = new COSOrderClass();
                if ( cCOSOrder == null )
                {
                    m_log.LogErr("Couldn't create the COS order object.");
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                cosFileInfo = cCOSOrder.FileInfo;
                if ( cosFileInfo == null )
                {
                    m_log.LogErr("Couldn't create the COS file info object.");
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                cosFileMod = cosFileInfo.GetFileMod(1);    // 1=PRINT! (Unpacker)
                if ( cosFileMod == null )
                {
                    m_log.LogErr("Couldn't get the COS file mod object.");
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                cosConsumerInfo = cCOSOrder.ConsumerInfo;
                if ( cosConsumerInfo == null )
                {
                    m_log.LogErr("Couldn't get the COS consumer info object.");
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                cosVendorInfo = cCOSOrder.VendorInfo;
                if ( cosVendorInfo == null )
                {
                    m_log.LogErr("Couldn't get the COS vendor info object.");
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while creating the COS data structure. {0}", e.ToString());
                orderHelper.Dispose();
                return E_FAIL_HRESULT;
            }


            // Populate the order structures
            try
            {
                try
                {
                    // Receives the COSApplicationString value that EditRendition read from the
                    // config store.
                    cosFileMod.Application = strApplication;
                }
                catch (Exception e)
                {
                    m_log.LogErr("An error occurred while getting the configuration setting for \"COSApplicationString\". {0}", e.ToString());
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                try
                {
                    // populate consumer information
                    bRet = PopulateConsumerInfo(ref cosConsumerInfo, orderHelper);
                    // PopulateConsumerInfo only ever returns true. An exception thrown inside it
                    // is caught below and logged at info level, so missing or mistyped customer
                    // data does not stop the COS order.
                    if (bRet == false)
                    {
                        m_log.LogErr("Failed to populate cunsumer info. order id = {0}.", nOrderID);
                        return E_FAIL_HRESULT;
                    }
                }
                catch (Exception ex)
                {
                    m_log.LogInfo("Couldn't get consumer information. order id = {0}. Exception is {1}", nOrderID, ex.ToString());
                }

                // Order number can come from the rendition or the database
                try
                {
                    // LabOrderId is optional: if reading it throws, VendorOrderNumber is left
                    // unset and processing continues.
                    cosVendorInfo.VendorOrderNumber = rendition.LabOrderId;
                }
                catch ( Exception e )
                {
                    m_log.LogInfo("No order number for order ID = {0}. {1}", nOrderID, e.ToString());
                }

                // Add the list of products for a particular order to the COS order information
                try
                {
                    // SuccessfulProductIDs, not ProductIDs, drives the COS order. The value is
                    // kept in m_successfulProductIds for SortProductsIntoProdGroupMap here and for
                    // AddV11Info and AddProductCodes later.
                    m_successfulProductIds = (Array)rendition.SuccessfulProductIDs;
                }
                catch(Exception e)
                {
                    m_log.LogErr("An error occurred while getting the products for orderID = {0}. {1}.", nOrderID, e.ToString());
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                try
                {
                    if ( m_successfulProductIds == null || m_successfulProductIds.GetLength(0) == 0 )
                    {
                        m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                        orderHelper.Dispose();
                        return E_FAIL_HRESULT;
                    }
                }
                catch(Exception e)
                {
                    m_log.LogErr("An error occurred while checking the products count for orderID = {0}. Exception:{1}.", nOrderID, e.ToString());
                }

                IEpxExportOrderRendition2 exportRendition2 = null;
                try
                {
                    // The export rendition supplies the rendered file name of each product image
                    // through get_FileName.
                    exportRendition2 = (IEpxExportOrderRendition2) rendition.ExportOrderRendition;
                    if ( exportRendition2 == null )
                    {
                        m_log.LogErr("Couldn't get the IEpxExportOrderRendition2 interface on the export rendition.");
                        orderHelper.Dispose();
                        return E_FAIL_HRESULT;
                    }
                }
                catch ( Exception e )
                {
                    m_log.LogErr("Couldn't get the IEpxExportOrderRendition2 interface on the export rendition. {0}", e.ToString());
                    orderHelper.Dispose();
                    return E_FAIL_HRESULT;
                }

                int nProductNumber = 1;     // if use default value = 0, then the order number will be 0 when transmit order to network.
                ArrayList arrFilenameList = new ArrayList();
                Hashtable  prodGroupMap = new Hashtable();
                ArrayList keyList = new ArrayList();
                // Fills prodGroupMap with a list of product IDs per key, and keyList with the keys
                // in first-seen order. The loop walks keyList rather than the Hashtable, so that
                // order is kept. Example: a print R followed by pages of group 2 ordered twice
                // gives keys "None", "2_1", "2_2", so R becomes product0001 and the two book
                // copies follow.
                SortProductsIntoProdGroupMap(ref prodGroupMap, ref keyList, orderHelper, bReversePhotoBookPrintOrder, bPhotoBookExplodeByCopyCount);

                foreach ( String key in keyList)
                {
                    ArrayList nProdList = (ArrayList)prodGroupMap[key];
                    int nCount = nProdList.Count;
                    for ( int i = 0; i < nCount; i++ )
                    {
                        int productid = (int)nProdList[i];

                        try
                        {
                            // nProductNumber and arrFilenameList are shared by reference across
                            // all products, so COS product names and image numbers run on without
                            // a break over the whole order.
                            bRet = AddProductToCOSOrder(nOrderID, productid, orderHelper, ref cCOSOrder, ref arrFilenameList, ref nProductNumber, exportRendition2, nMaxCopies, bPhotoBookExplodeByCopyCount);
                            if ( !bRet )
                            {
                                m_log.LogErr("Failed to add product to COSOrder. productid = {0}, order ID = {1}", productid, nOrderID);
                                orderHelper.Dispose();
                                return E_FAIL_HRESULT;
                            }
                        }
                        catch (Exception ee)
                        {
                            m_log.LogErr("Failed to add product to COSOrder. ProductID:{0}. Exception: {1}", productid.ToString(), ee.ToString());
                            orderHelper.Dispose();
                            return E_FAIL_HRESULT;
                        }
                    }
                }


                // The file name list keeps the order in which images were added, which is the
                // print order that EditRendition hands on.
                arrFilenames = (String[])arrFilenameList.ToArray(typeof(System.String));
            }
            catch ( Exception e )
            {
                m_log.LogErr("An error occurred while populating the COS data structure. order ID = {0}, exception = {1}", nOrderID, e.ToString());
                orderHelper.Dispose();
                return E_FAIL_HRESULT;
            }

            orderHelper.Dispose();
            return 0;
        }
        /// <summary>
        /// Adds one generic info entry per successful product, keyed by its
        /// fulfilledproductidentifier, with the outgoing product code for this editor's destination
        /// as the value. When no map row exists, the code falls back to the identifier itself. It
        /// reads m_successfulProductIds, so CreateCOSData must have run for this rendition first;
        /// with no IDs it returns E_FAIL.
        /// </summary>
        protected int AddProductCodes(IEpxNetworkOutputOrderRendition rendition, EKCGenericInfoClass genericInfo)
        {
            IBOFactory oBOFactory = null;
            IRow boOrder = null;
            IRowCollection boProductColl = null;
            IRowCollection boOutgoingPMC = null;
            int nOrderID = 0;

            // Get the list of ordered products from the order business object
            try
            {
                nOrderID = rendition.OrderId;
                oBOFactory = new BOFactory();
                if ( oBOFactory == null )
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }
                boOrder = (IRow)oBOFactory.GetBO("Order", nOrderID, true);
                if ( boOrder == null )
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boProductColl = (IRowCollection)boOrder.GetChild("ProductCollection");
                if ( boProductColl == null )
                {
                    m_log.LogErr("Couldn't get the product collection business object for order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                boOutgoingPMC = (IRowCollection)oBOFactory.GetBO("OutgoingProductMapCollection", true);
                if ( boOutgoingPMC == null )
                {
                    m_log.LogErr("Couldn't get the OutgoingProductMap Collection.");
                    return E_FAIL_HRESULT;
                }
            }
            catch(Exception e)
            {
                m_log.LogErr("An error occurred while getting the business objects for order ID = {0}, exception = {1}", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }

            if ( m_successfulProductIds == null || m_successfulProductIds.GetLength(0) == 0 )
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }

            foreach ( int i in m_successfulProductIds )
            {
                // A missing product row ends the whole method with E_FAIL, and the entries already
                // added for earlier products stay in the generic info.
                IRow[] arrBOProduct = boProductColl.FindRows(string.Format("productid = {0}", i));
                if ( arrBOProduct == null )
                {
                    m_log.LogErr("Couldn't get the array of product BOs. productid = {0}, order ID = {1}", i, nOrderID);
                    return E_FAIL_HRESULT;
                }
                IRow boProduct = arrBOProduct[0];
                if ( boProduct == null )
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}, order ID = {1}", i, nOrderID);
                    return E_FAIL_HRESULT;
                }

                string strProductIdentifier;
                try
                {
                    strProductIdentifier = (string)boProduct["fulfilledproductidentifier"];
                }
                catch
                {
                    m_log.LogErr("Couldn't get the fulfilledproductidentifier for product ID = {0}", i);
                    return E_FAIL_HRESULT;
                }

                // Passing true makes a missing map row log a warning. The identifier itself is
                // returned in that case, so a value is still written.
                string strProdCode = GetOutgoingMapForProduct(boOutgoingPMC, boProduct, strProductIdentifier, Destination, true);

                try
                {
                    genericInfo.SetValue(strProductIdentifier, strProdCode);
                }
                catch
                {
                    m_log.LogErr("Couldn't add productcode info to generic info");
                    return E_FAIL_HRESULT;
                }
            }

            return 0;
        }
        /// <summary>
        /// Adds the version 1.1 fields to the generic info: TotalOrderPrice from the order's
        /// revenue, TotalPrints as the sum of numberofcopies, and OrderContents as the shared
        /// product identifier or the mixed-products marker. It reads m_successfulProductIds and
        /// returns E_FAIL when that list is empty.
        /// </summary>
        protected int AddV11Info(IEpxNetworkOutputOrderRendition rendition, EKCGenericInfoClass genericInfo)
        {
            IBOFactory oBOFactory = null;
            IRow boOrder = null;
            IRowCollection boProductColl = null;
            int nOrderID = 0;
            // Marker written to OrderContents when products differ. It is used as the literal
            // value and is not resolved here.
            string constMixedProducts = "FormOmOrderQueueBase.MixedProducts";
            // Get the list of ordered products from the order business object
            try
            {
                nOrderID = rendition.OrderId;
                oBOFactory = new BOFactory();
                if (oBOFactory == null)
                {
                    m_log.LogErr("Couldn't create the BO factory!");
                    return E_FAIL_HRESULT;
                }
                boOrder = (IRow)oBOFactory.GetBO("Order", nOrderID, true);
                if (boOrder == null)
                {
                    m_log.LogErr("Couldn't get the order business object from the BOFactory, order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }

                //Set TotalOrderPrice
                //Needed for generation of asynchronous template with complete cardOrder output variables.
                double revenue = 0;
                try
                {
                    decimal decRevenue = new Decimal(0);
                    // revenue must be a boxed decimal holding cents; for example, 2599 becomes
                    // 25.99 through AdjustDecimal. A null value, or one of another type, leaves
                    // TotalOrderPrice at 0, because the empty catch swallows the cast failure.
                    Object valueRevenue = boOrder["revenue"];
                    if (valueRevenue != null)
                    {
                        decRevenue = (decimal)valueRevenue;
                        revenue = AdjustDecimal((double)decRevenue);
                    }
                }
                catch (Exception) {}

                // TotalOrderPrice is written before the product collection is fetched, so it is
                // present even if the method fails later.
                genericInfo.SetValue("TotalOrderPrice", revenue);

                boProductColl = (IRowCollection)boOrder.GetChild("ProductCollection");
                if (boProductColl == null)
                {
                    m_log.LogErr("Couldn't get the product collection business object for order id = {0}.", nOrderID);
                    return E_FAIL_HRESULT;
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("An error occurred while getting the business objects for order ID = {0}, exception = {1}", nOrderID, e.ToString());
                return E_FAIL_HRESULT;
            }
            //insert code that accumulates numprints and determines OrderContents
            string productIdentifierDerivedFromAllProducts = "";
            int totalPrints = 0;

            // Both this method and AddProductCodes depend on the list CreateCOSData stored, not on
            // the rendition passed in.
            if (m_successfulProductIds == null || m_successfulProductIds.GetLength(0) == 0)
            {
                m_log.LogErr("No product IDs were found in the rendition for order ID = {0}.", nOrderID);
                return E_FAIL_HRESULT;
            }


            foreach (int prodId in m_successfulProductIds)
            {
                IRow[] arrBOProduct = boProductColl.FindRows(string.Format("productid = {0}", prodId));
                if (arrBOProduct == null)
                {
                    m_log.LogErr("Couldn't get the array of product BOs. productid = {0}, order ID = {1}", prodId, nOrderID);
                    return E_FAIL_HRESULT;
                }

                IRow boProduct = arrBOProduct[0];
                if (boProduct == null)
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}, order ID = {1}", prodId, nOrderID);
                    return E_FAIL_HRESULT;
                }
                //Accumulate numPrints from all product.numberofcopies
                try
                {
                    // A null copy count adds 0. A non-int value fails the unboxing, and the method
                    // returns E_FAIL before TotalPrints and OrderContents are written.
                    int numCopies=0; 
                    Object valueCopies = boProduct["numberofcopies"];
                    if (valueCopies != null)
                    {
                        numCopies = (int)valueCopies;
                    }
                    totalPrints += numCopies;
                }
                catch (Exception e)
                {
                    m_log.LogErr("Couldn't get the numberofcipies for product ID = {0}, exception = {1}", prodId, e.ToString());
                    return E_FAIL_HRESULT;
                }

                try
                {
                    string fulfilledproductidentifier="";
                    Object values = boProduct["fulfilledproductidentifier"];
                    if (values != null)
                    {
                        fulfilledproductidentifier = (string)values;
                    }
                    // Trace: identifiers "4x6", "4x6" leave "4x6". "4x6" followed by "5x7"
                    // switches to the marker, which then stays. An empty string counts as unset,
                    // so a product with no identifier followed by "4x6" gives "4x6".
                    if (productIdentifierDerivedFromAllProducts == "")
                    {
                        productIdentifierDerivedFromAllProducts = fulfilledproductidentifier;
                    }
                    else if (productIdentifierDerivedFromAllProducts != constMixedProducts &&
                        productIdentifierDerivedFromAllProducts != fulfilledproductidentifier)
                    {
                        productIdentifierDerivedFromAllProducts = constMixedProducts;
                    }
                }
                catch (Exception e)
                {
                    m_log.LogErr("Couldn't get the fufilledproductidentifier for product ID = {0}, exception = {1}", prodId, e.ToString());
                    return E_FAIL_HRESULT;
                }
            }
            // TotalPrints is written as text, while TotalOrderPrice above is a double.
            genericInfo.SetValue("TotalPrints", totalPrints.ToString());
            genericInfo.SetValue("OrderContents", productIdentifierDerivedFromAllProducts);

            return 0;
        }
        #endregion  // "core functional methods"

        /***************************** Helper methods *****************************/

        #region "helper methods"
        protected virtual bool IsProductPremium(IRow boProd)
        {
            // A product is premium when its ModifierCollection has a row with modifieritemname
            // 'Processing-KPT Premium', or its ProductAttributeCollection has IsPremium set to
            // 'true'. The attribute check runs only when the modifier check found nothing.
            bool bPrem = false; // don't assume premium
            try
            {
                IRowCollectionBase boModCol = (IRowCollectionBase)boProd.GetChild("ModifierCollection");
                // The modifier name is matched as a literal in the filter, so any difference in
                // spelling or spacing means not premium.
                IRow[] boMods = boModCol.FindRows("modifieritemname='Processing-KPT Premium'");
                if (boMods.Length > 0)
                {
                    bPrem = true;
                }
                if (!bPrem)
                {
                    boModCol = (IRowCollectionBase)boProd.GetChild("ProductAttributeCollection");
                    boMods = boModCol.GetRows(true, "attributeName = 'IsPremium' AND attributeValue = 'true'");
                    if (boMods.Length > 0)
                    {
                        bPrem = true;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a missing child collection, makes the product count as
                // not premium.
                bPrem = false;
            }
            return bPrem;
        }
        /// <summary>
        /// This is a utility method subclasses can use to get the media surface off
        /// of the boProduct IRow.  This is not necessary to call for incoming products.  Utilize ProductMediaSurface()
        /// in QueryOutgoingProductMap.cs for outgoing products to determin MEADIA and TIER.  Order of preference is
        /// 1) Product, 2) Outgoing mapping that overrides 1, 3) Raw Media surface internal id.
        /// </summary>
        /// <param name="boProd"></param>
        /// <returns></returns>
        public virtual MediaSurface ProductMediaSurface(IRow boProd)
        {
            // Starts from default(MediaSurface), the enum's zero value. That value is returned
            // when the column is null or DBNull, or cannot be unboxed as MediaSurface.
            MediaSurface surface = default(MediaSurface); //default.

            try
            {
                object oBoMediaSurface = boProd["mediasurface"];
                if (oBoMediaSurface != null && !Convert.IsDBNull(oBoMediaSurface))
                {
                    surface = (MediaSurface)oBoMediaSurface;
                }
            }
            catch(Exception e)
            {
                m_log.LogInfo("Media surface threw an error." + e.Message + e.StackTrace);
            }
            return surface;
        }


        protected virtual bool IsMatteTier(string opmTier)
        {
            bool isMatte = false;

            try
            {
                // Ordinal, case-sensitive comparison. An empty opmTier or an unset m_strMatteTier
                // always gives false.
                if (!String.IsNullOrEmpty(m_strMatteTier) && !(String.IsNullOrEmpty(opmTier)))
                {
                    isMatte = m_strMatteTier.Equals(opmTier);
                }
            }
            catch(Exception)
            {

            }

            return isMatte;

        }

        protected virtual bool IncludeMediaAndTier
        {
            // Off by default. When a subclass returns true, GetOutgoingMapForProduct adds
            // m_strPremiumTier to the query for premium products.
            get { return false; }
        }

        /// <summary>
        /// Go through the OutgoingProductMap Business Collection and look for transformed names geared to publishers.
        /// If it doesn't find it then just pass back the same incoming product identifier.
        /// </summary>
        /// <param name="outgoingProductMap"></param>
        /// <param name="productRow"> You need a product in order to determine is a product is premium
        /// This is for the new fulfillment changes where matte paper needs to "masquerade" as glossy
        /// Publishers then have to think it is glossy and therefore submit based on the master externalProductName.
        /// Lab's then look at the actual column in the product, which can now be "matte or gloss" paper.
        /// </param>
        /// <param name="productIdentifier"></param>
        /// <param name="destination"></param>
        /// <param name="logWarningIfNotFound"></param>
        /// <returns></returns>
        public virtual string GetOutgoingMapForProduct(IRowCollectionBase outgoingProductMap, IRow productRow, string productIdentifier, string destination, bool logWarningIfNotFound)
        {
            // A null map or an empty identifier returns an empty string, unlike the not-found case
            // below, which returns the identifier. AddProductToCOSOrder treats an empty result as
            // no mapping.
            if (outgoingProductMap == null)
            {
                return "";
            }

            if ( string.IsNullOrEmpty(productIdentifier) )
            {
                return "";
            }

            // Query the outgoing product map business object collection doesn't try to fetch any data back
            string queryFilter = "Destination='" + EscapeFilterValue(destination) + "' AND ProductIdentifier='" + EscapeFilterValue(productIdentifier) + "'";

            // Example: destination 'LabA' and identifier 'Print4x6' give Destination='LabA' AND
            // ProductIdentifier='Print4x6'. For a premium product with IncludeMediaAndTier true
            // and m_strPremiumTier 'P1', AND tier='P1' is appended.
            if (IncludeMediaAndTier && productRow != null)
            {
                //First determine if the product is premium.  If it is particular tier id is needed for query.
                if (IsProductPremium(productRow))
                {
                    if (!String.IsNullOrEmpty(m_strPremiumTier))
                    {
                        //We have a tier but no media because we are already assuming premium.
                        queryFilter += " AND tier='" + m_strPremiumTier + "'";
                    }
                }
            }

            m_log.LogInfo("Using query " + queryFilter + " on outgoing product map table.");

            // The default result is the unmapped identifier, returned when no row matches.
            string strRetVal = productIdentifier;
            IRow[] boOutgoingProductColl = outgoingProductMap.GetRows(true, queryFilter);
            if (boOutgoingProductColl.Length < 1)
            {
                if (logWarningIfNotFound)
                {
                    m_log.LogWarn("Couldn't find outgoing product map entry for productIdentifier = \"{0}\" and destination = \"{1}\" (ProductId = {2})",
                        productIdentifier, destination, productRow.Id);
                }
            }
            else
            {
                // With a single matching row, its externalProductName is the answer. The loop
                // below only refines the choice when several rows match and a product row is
                // given.
                strRetVal = (string)boOutgoingProductColl[0]["externalProductName"];

                //Select Matte or Gloss Mapping if needed.
                try
                {
                    // Only rows whose tier is the matte tier or empty are considered; other tiers
                    // are skipped. A SemiGloss product takes the first matte row, and any other
                    // surface takes the first row with an empty tier. If no row qualifies, the
                    // first row's name stays. Example with rows (tier P, A), (no tier, B) and
                    // (matte tier, C): SemiGloss gives C, and any other surface gives B.
                    if (boOutgoingProductColl.Length > 1 && productRow != null)
                    {
                        MediaSurface mediaType = ProductMediaSurface(productRow);
                        foreach (IRow row in boOutgoingProductColl)
                        {
                            string tier = (string)row["tier"];
                            bool isMatte = IsMatteTier(tier);
                            if (isMatte || String.IsNullOrEmpty(tier))
                            {
                                string elementName = (string)row["externalProductName"];
                                //Product is judged to be matte or gloss paper so go through incoming products (outgoing product maps) looking for match
                                //Continue through map until we find either generic (null tier) or matte tier
                                if (mediaType == MediaSurface.SemiGloss)
                                {
                                    if (!isMatte)
                                    {
                                        continue;   //skip for semigloss.  skip until we find a null.  presumes generic null tiered match is for semigloss
                                    }
                                    else
                                    {
                                        strRetVal = elementName;
                                        break;  //we want a matte match.  We are done.
                                    }
                                }
                                else
                                {
                                    if(!isMatte)
                                    {
                                        strRetVal = elementName;    //we just need any match.  
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    // A failure during the scan keeps the first row's name, and the method still
                    // returns normally.
                    m_log.LogErr("problem trying to determine matte vs glossy. Using ExternalProductName \"{0}\"",strRetVal);
                }
            }
            m_log.LogInfo("productIdentifier = \"{0}\" and destination = \"{1}\" used to look up ExternalProductName = \"{2}\"",
                productIdentifier, destination, strRetVal);
            return strRetVal;
        }
        /// <summary>
        /// Our web service returns all currency data as cents.  We need to normalize to dollar amounts.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        protected double AdjustDecimal(double amount )
        {
            // Divides by 100, so 1250 becomes 12.5. AddV11Info uses this for the order total,
            // while AddProductToCOSOrder divides product revenue inline.
            return (double)(amount / 100.00);
        }

        protected IBOFactory BOFactory
        {
            get
            {
                // Created on first access and reused afterwards. Only Init uses this cached
                // instance; the other methods create a factory of their own.
                if (mBOFactory == null)
                {
                    mBOFactory = new BOFactory();
                }
                return mBOFactory;
            }
        }

        // Doubles single quotes so a value can be placed inside a quoted filter literal
        protected static string EscapeFilterValue(string value)
        {
            // Null becomes an empty string, so a missing value matches only empty fields. For
            // example, it's becomes it''s.
            return (value ?? "").Replace("'", "''");
        }
        #endregion    // "helper methods"


        #region "private helper methods"

        /// <summary>
        /// Finds the rendition for strKey, creating it with CreateNewRendition the first time, and
        /// adds the product to it. Returns false only when a new rendition cannot be created or the
        /// stored entry is null.
        /// </summary>
        private bool AddProductToRenditionMap(ref Hashtable renditionMap, string strKey, int nProductID, int nOrderID)
        {
            if ( renditionMap.Contains (strKey) )
            {
                IEpxNetworkOutputOrderRendition rendition = (IEpxNetworkOutputOrderRendition)renditionMap[strKey];
                if ( rendition == null )
                    return false;

                rendition.AddProduct(nProductID);
            }
            else
            {
                IEpxNetworkOutputOrderRendition newRendition = CreateNewRendition(nOrderID);
                if (newRendition == null)
                    return false;

                newRendition.AddProduct(nProductID);
                renditionMap[strKey] = newRendition;
            }

            return true;
        }
        /// <summary>
        /// Adds a product ID to the list for strKey. A new key gets a one-element list and is
        /// appended to keyList, which keeps keys in first-seen order. For an existing key the ID is
        /// appended, or inserted at the front when bReverseProdOrder is true, so pages arriving as
        /// 1, 2, 3 end up as 3, 2, 1.
        /// </summary>
        private bool AddProductToProductGroupMap(ref Hashtable prodGroupMap, ref ArrayList keyList, string strKey, int nProductID, bool bReverseProdOrder)
        {
            if (prodGroupMap.Contains(strKey))
            {
                ArrayList nProdList = (ArrayList)prodGroupMap[strKey];
                if (nProdList == null)
                    return false;

                if ( bReverseProdOrder )
                    nProdList.Insert(0, nProductID);
                else
                    nProdList.Add(nProductID);
            }
            else
            {
                ArrayList nProdList = new ArrayList();
                if (nProdList == null)
                    return false;

                nProdList.Add(nProductID);
                prodGroupMap[strKey] = nProdList;
                keyList.Add(strKey);
            }

            return true;
        }
        /// <summary>
        /// Adds one ordered product to the COS order as one or more COS products, each carrying up
        /// to nMaxCopies copies. For each of them it adds image records and appends the rendered
        /// file names to filenameList. It resolves the lab-facing product description through the
        /// outgoing product map, then sets class, price, back print, premium flag, dimensions,
        /// border, surface, quantity, file format and resolution. A false result makes
        /// CreateCOSData fail the whole order.
        /// </summary>
        private bool AddProductToCOSOrder(int nOrderID, int nProductID, RpBOOrderHelper orderHelper, ref COSOrderClass cCOSOrder, ref ArrayList filenameList, ref int nProductNumber, IEpxExportOrderRendition2 exportRendition2, int nMaxCopies, bool bPhotoBookExplodeByCopyCount)
        {
            // Get business objects
            IRow boProd = null;
            try
            {
                // A failure in GetProduct is logged and leaves boProd null, which the next check
                // turns into false.
                boProd = orderHelper.GetProduct(nProductID);
            }
            catch ( Exception ee )
            {
                m_log.LogErr("Couldn't get the product from for OrderHelper. ProductID:{0}. Exception: {1}", nProductID.ToString(),ee.ToString());
            }

            if ( boProd == null )
            {
                m_log.LogErr("Couldn't get the product BO. productid = {0}, order ID = {1}", nProductID, nOrderID);
                return false;
            }

            IRow boProductInfo = null;
            try
            {
                boProductInfo = orderHelper.GetProductInfo(nProductID);
            }
            catch ( Exception ee )
            {
                m_log.LogErr("Couldn't get the ProductInfo from for OrderHelper. ProductID:{0}. Exception: {1}", nProductID.ToString(), ee.ToString());
            }

            if ( boProductInfo == null )
            {
                m_log.LogErr("Couldn't get the product info object for the ordered product. productid = {0}, order ID = {1}", nProductID, nOrderID);
                return false;
            }

            // We need two identifiers here.  The first is the "real" one.  The
            // second one is the one that actually gets sent to the lab.
            string strProductIdentifier = "";
            string strLabProductIdentifier = "";

            try
            {
                strProductIdentifier = (string)boProd["fulfilledproductidentifier"];
            }
            catch(Exception e)
            {
                m_log.LogErr("Could not get Product Identifier for order ID = {0}.  Can't get product information. {1}", nOrderID, e.ToString());
                return false;
            }

            IRowCollection boOutgoingProductMapCollection = null;
            // Try to get the "short" name.
            try
            {
                boOutgoingProductMapCollection = orderHelper.OutgoingProductMapColl;
            }
            catch (Exception e)
            {
                m_log.LogErr("Exception when getting OutgoingProductMapCollection from orderHelper. {0}", e.ToString());
            }
     
            if (boOutgoingProductMapCollection != null)
            {
                // Refreshes the current rows shown in the table using the query info that was included when the table was created.
                try
                {
                    boOutgoingProductMapCollection.GetRows(true);
                }
                catch (Exception e)
                {
                    m_log.LogErr("Exception when GetRows call to OutgoingProductMapCollection. {0}", e.ToString());
                }
            }
            else
                m_log.LogWarn("OutgoingProductMapCollection is empty.");

            try
            {
                // Mapping runs in two steps. First the identifier is mapped through the
                // 'InternalLab' destination, falling back to the identifier itself. Then that
                // result is mapped for this editor's Destination, and a non-empty result replaces
                // it. Example: 'Print4x6' mapped to 'P46' for InternalLab, and 'P46' mapped to
                // 'LAB-46' here, gives 'LAB-46'. With an empty map collection the lab identifier
                // stays empty.
                if (boOutgoingProductMapCollection != null && boOutgoingProductMapCollection.RowCount > 0)
                {
                    // Query the outgoing product map business object collection doesn't try to fetch any data back
                    IRow[] boOutgoingProdRow = boOutgoingProductMapCollection.GetRows(true, string.Format("Destination = 'InternalLab' AND ProductIdentifier = '{0}'", EscapeFilterValue(strProductIdentifier)));
                    string strInternalLabIdentifier;
                    if (boOutgoingProdRow.Length > 0)
                    {
                        strInternalLabIdentifier = (string)boOutgoingProdRow[0]["ExternalProductName"];
                    }
                    else
                    {
                        strInternalLabIdentifier = strProductIdentifier;
                    }
                    strLabProductIdentifier = strInternalLabIdentifier;

                    // Passing false keeps a missing destination mapping silent.
                    // GetOutgoingMapForProduct then returns its input, so the InternalLab name is
                    // used.
                    string strMappedIdentifier = GetOutgoingMapForProduct(boOutgoingProductMapCollection, boProd, strInternalLabIdentifier, Destination, false);
                    if (strMappedIdentifier.Length > 0)
                        strLabProductIdentifier = strMappedIdentifier;
                }
            }
            catch(Exception e)
            {
                m_log.LogErr("Could not get map of product {0} for order ID = {1}.  Can't get product information. {2}", strProductIdentifier, nOrderID, e.ToString());
            }
            
            int nTotalCopies = 1;
            try
            {
                // A photobook page with copy explosion on counts as one copy here, because
                // SortProductsIntoProdGroupMap already placed it once per copy under keys such as
                // "2_1" and "2_2". Every other product uses its numberofcopies.
                string factoryID = (string)boProd["factoryid"];
                if ((string.Compare(factoryID, "MultiPageProductPart", true) == 0) && (bPhotoBookExplodeByCopyCount != false))
                    nTotalCopies = 1;
                else
                    nTotalCopies = (int)boProd["numberofcopies"];
            }
            catch(Exception e)
            {
                // Default to one copy.
                m_log.LogInfo("Couldn't get a number of copies from the business objects for for productid = {0}, order ID = {1}. Setting quantity to 1.  {2}", nProductID, nOrderID, e.ToString());
                nTotalCopies = 1;
            }

            // create multiple copies of this product in COS data
            while ( nTotalCopies > 0 )
            {
                // Need to be over max copies for product?
                int nCopies = 1;
                // Trace with 7 copies and nMaxCopies 3: chunks of 3, 3 and 1, each becoming its
                // own COS product with the next number. With 0 copies the loop does not run, no
                // COS product is added, and the method still returns true.
                if ( nTotalCopies > nMaxCopies )
                {
                    nCopies = nMaxCopies;
                    nTotalCopies -= nMaxCopies;
                }
                else
                {
                    nCopies = nTotalCopies;
                    nTotalCopies = 0;
                }

                // Create the product COS structures
                string strProdname = "product" + string.Format("{0:0000}", nProductNumber++);
                COSProduct cosProduct = null;
                try
                {
                    // Names are "product" plus a four-digit counter, such as product0001 and
                    // product0002. The counter is shared across the whole order through the ref
                    // parameter.
                    cosProduct = cCOSOrder.AddNewProduct(strProdname);
                }
                catch ( Exception e )
                {
                    m_log.LogErr("Exception when AddNewProduct is called with product name of (0}. Exception: {1}", strProdname, e.ToString()) ;                
                }

                if ( cosProduct == null )
                {
                    m_log.LogErr("Couldn't create a COS product data structure. order ID = {0}", nOrderID);
                    return false;
                }
                // The lab identifier is used whenever mapping produced one; otherwise the raw
                // fulfilled identifier is sent.
                if (strLabProductIdentifier != "")
                {
                    cosProduct.ProductDescription = strLabProductIdentifier;
                }
                else
                {
                    cosProduct.ProductDescription = strProductIdentifier;
                }

                // The BOFactoryID of the product info row selects the COS product class. The
                // print-type classes also set th600ProductClassCheck, which later fixes the image
                // count at one.
                string productClass = (string)boProductInfo["BOFactoryID"];
                bool th600ProductClassCheck = false;

                // "trick" to get around multiple if statements
                try
                {
                    switch (productClass)
                    {
                        case "PrintSpec":
                        case "SummaryPrintSpec":
                        case "MultiPageProductPart":
                        case "PartialPrintSpec":
                        case "TemplatePrintSpec":
                        case "CDIndexPrintSpec":
                            cosProduct.ProductClass = PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_PRINTS;
                            th600ProductClassCheck = true;
                            break;

                        case "IndexPrintSpec":
                            cosProduct.ProductClass = PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_INDEX_PRINTS;
                            th600ProductClassCheck = true;
                            break;

                        case "ExportSpec":
                            cosProduct.ProductClass = PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_OTHER_MEDIA;
                            break;

                        case "ForeignSpec":
                        case "CatalogProdSpec":
                            cosProduct.ProductClass = PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_UNKNOWN;
                            break;

                        default:
                            m_log.LogWarn("Factory ID = {0} for order ID = {1} product ID = {2} is not known. Is it new?", boProductInfo["BOFactoryID"], nOrderID, nProductID );
                            cosProduct.ProductClass = PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_UNKNOWN;
                            break;
                    }
                }
                catch(Exception e)
                {
                    // If the switch throws, ProductClass is not set and th600ProductClassCheck
                    // stays false, so the image count comes from the image node collection.
                    m_log.LogInfo("No BO Factory ID for order ID = {0}, product ID = {1}. {2}", nOrderID, nProductID, e.ToString());
                }

                COSPrice cosPrice = cosProduct.Price;
                object price = boProd["revenue"];
                // revenue is stored in cents, so 1299 becomes 12.99; null or DBNull gives 0.
                double dPrice = (price == null || Convert.IsDBNull(price)) ? 0d : (double.Parse(price.ToString()) / 100.00);  // Move Decimal Point
                cosPrice.Price = dPrice;  

                COSPrintInfo cosPrintInfo = cosProduct.PrintInfo;
                if ( cosPrintInfo == null )
                {
                    m_log.LogErr("Couldn't get the print info structure from the COS product object.");
                    return false;
                }

                IRowCollection boBPrintCollection = null;
                try
                {
                    boBPrintCollection = (IRowCollection)boProd.GetChild("BackPrintLineCollection");
                }
                catch (Exception e)
                {
                    m_log.LogWarn("Couldn't get BackPrintLineCollection from product. Exception:{0}.", e.ToString());
                }
                if ( boBPrintCollection == null )
                {
                    m_log.LogInfo("Couldn't get the back order print collection.  productid = {0}, order ID = {1}", nProductID, nOrderID);
                }
                else
                {
                    try
                    {
                        // Only the first back print line is used. An empty collection throws on
                        // indexing, and that is logged as no message.
                        IRow boBPrintLine = boBPrintCollection[0];  
                        cosPrintInfo.BackprintMessage = (string)boBPrintLine["Line"];
                    }
                    catch(Exception e)
                    {
                        m_log.LogInfo("No back print message for order ID = {0}, product ID = {1}. {2}", nOrderID, nProductID, e.ToString());
                    }
                }

                // Uses the same premium test that GetOutgoingMapForProduct uses to choose a tier.
                cosPrintInfo.PremiumPrintsRequested = IsProductPremium(boProd);

                // dimensions
                try
                {
                    // Both page sizes must be stored as doubles. Height 4 and width 6 give long 6
                    // and short 4, and equal sides put the height into LongDimension. A failure
                    // here fails the product.
                    double dProfHeight = (double)boProductInfo["PageHeight"];
                    double dProfWidth = (double)boProductInfo["PageWidth"];
                    if ( dProfWidth > dProfHeight ) // assume long should be Width
                    {
                        cosPrintInfo.LongDimension = (float)dProfWidth;
                        cosPrintInfo.ShortDimension = (float)dProfHeight;
                    }
                    else
                    {
                        cosPrintInfo.LongDimension = (float)dProfHeight;
                        cosPrintInfo.ShortDimension = (float)dProfWidth;
                    }
                }
                catch(Exception e)
                {
                    m_log.LogErr("Couldn't get page size for order ID = {0}, product ID = {1}. {2}", nOrderID, nProductID, e.ToString());
                    return false;
                }

                try
                {
                    cosPrintInfo.SizeUnit = PRINT_SIZE_UNIT.VELNETO_PRINT_SIZE_UNIT_INCHES;
                }
                catch ( Exception e )
                {
                    m_log.LogErr("Exception setting SizeUnit. ID = {0}, productID {1}. {2}", nOrderID, nProductID, e.ToString());
                }
                
                try
                {
                    object oBorder = boProd["hasBorder"];
                    // A missing hasBorder value means no white border.
                    cosPrintInfo.WhiteBorderEnabled = oBorder != null ? (bool)oBorder : false;
                }
                catch(Exception e)
                {
                    m_log.LogWarn("Couldn't determine if product has a border - default to no, ID = {0}, productID {1}. {2}", nOrderID, nProductID, e.ToString());
                    cosPrintInfo.WhiteBorderEnabled = false;       
                }

                // Surface
                MediaSurface mediaSurface = MediaSurface.SurfaceNotPresent;
                try
                {
                     // The MediaSurface column is unboxed to the enum. Surfaces not listed here,
                     // and a missing value, both end as high gloss. MatteBorderless and Metallic
                     // are sent as not specified.
                     mediaSurface = (MediaSurface)(boProd["MediaSurface"]);
                     switch ( mediaSurface )
                     {
                         case MediaSurface.LowGloss:
                         case MediaSurface.UltraGloss:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_HIGH_GLOSS;
                             break;
                         case MediaSurface.Matte:
                         case MediaSurface.MatteB1_3R:
                         case MediaSurface.MatteB2_5R:
                         case MediaSurface.MatteB3_4R:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_MATTE;
                             break;
                         case MediaSurface.LUSTER_ARCHIVA:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_LUSTER;
                             break;
                         case MediaSurface.SemiGloss:
                         case MediaSurface.SemiGlossBorderless:
                         case MediaSurface.Silk:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_SEMIGLOSS;
                             break;
                         case MediaSurface.MatteBorderless:
                         case MediaSurface.Metallic:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_NOT_SPECIFIED;
                             break;
                         default:
                             cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_HIGH_GLOSS;
                             break;
                     }
                }
                catch ( Exception e )
                {
                    m_log.LogInfo("No media surface information for order ID = {0}, product ID = {1}. {2}", nOrderID, nProductID, e.ToString());
                    cosPrintInfo.MediaSurface = PRINT_MEDIA_SURFACE.VELNETO_PRINT_MEDIA_SURFACE_HIGH_GLOSS;
                }

                // Get the finishing information structure
                COSFinishingInfo cosFinishingInfo = cosProduct.FinishingInfo;
                if ( cosFinishingInfo == null )
                {
                    m_log.LogErr("Couldn't get the finishing info structure from the COS product.");
                    return false;
                }
                try
                {
                    // Quantity is the copy count of this chunk, not the product's total.
                    cosFinishingInfo.Quantity = nCopies;
                }
                catch ( Exception e )
                {
                    m_log.LogErr("Couldn't set the number of copies for order ID = {0}, product ID = {1}.  {2}", nOrderID, nProductID, e.ToString());
                    return false;
                }

                int nImageTotal = 0;
                // Print-type classes contribute one image per COS product, and other classes use
                // the row count of ImageNodeCollection. A count of zero returns true with the COS
                // product added but without images.
                if ( th600ProductClassCheck )
                    nImageTotal = 1;
                else
                {
                    IProductInputCollection boImageCollection = null;
                    try
                    {
                        boImageCollection = (IProductInputCollection)boProd.GetChild("ImageNodeCollection");
                    }
                    catch ( Exception e )
                    {
                        m_log.LogErr("Couldn't get the image collection from the business objects for order ID = {0}, product ID = {1}. {2}", nOrderID, nProductID, e.ToString());
                        return false;
                    }
                    if ( boImageCollection == null )
                    {
                        m_log.LogErr("Couldn't get the image collection from the business objects for order ID = {0}, product ID = {1}.", nOrderID, nProductID );
                        return false;
                    }

                    nImageTotal = boImageCollection.RowCount;
                }

                if ( nImageTotal <= 0 )
                    return true;

                for ( int i = 0; i < nImageTotal; i++ )
                {
                    COSImageDetail cosImageDetail = null;
                    COSImage cosImage = null;
                    COSDigitalInfo cosDigitalInfo = null;
                    // Create the image COS structures
                    int nImageNumber = filenameList.Count;
                    // The image number is the count of file names already collected, so images are
                    // numbered 0, 1, 2 and so on across the whole order. Each AddNewImage name
                    // matches the index its file will get in filenameList.
                    try
                    {
                        // Each image needs three linked COS objects: an image detail referenced by
                        // the product, an image named by its number and referenced by the detail,
                        // and the detail's digital info, which later receives format and
                        // resolution.
                        cosImageDetail = cCOSOrder.AddNewImageDetail();
                        if ( cosImageDetail == null )
                        {
                            m_log.LogErr("Couldn't create the COS image detail structure for image number = (2}, product = {0}, order = {1}.",  nOrderID, nProductID, nImageNumber );
                            return false;
                        }
                        cosProduct.AddImageDetailRef(cosImageDetail);
 
                        cosImage = cCOSOrder.AddNewImage(nImageNumber.ToString());
                        if ( cosImage == null )
                        {
                            m_log.LogErr("Couldn't create the COS image structure for image number = (2}, product = {0}, order = {1}.",  nOrderID, nProductID, nImageNumber );
                            return false;
                        }
                        cosImageDetail.AddImageRef(cosImage);

                        cosDigitalInfo = cosImageDetail.DigitalInfo;
                        if ( cosDigitalInfo == null )
                        {
                            m_log.LogErr("Couldn't get the COS Digital Info structure for image number = (2}, product = {0}, order = {1}.", nOrderID, nProductID, nImageNumber );
                            return false;
                        }
                    }
                    catch ( Exception e )
                    {
                        m_log.LogErr("An error occurred while creating the COS image objects for product = {0} of order = {1}.  {2}", nOrderID, nProductID, e.ToString());
                        return false;
                    }

                    // Get the filename
                    string strFilename = "";
                    try
                    {
                        // File names are requested by product ID and a one-based image index.
                        // Every chunk of the same product asks for the same indices, so its files
                        // appear once per chunk in the list.
                        strFilename = exportRendition2.get_FileName(nProductID, i + 1);
                    }
                    catch ( Exception e )
                    {
                        m_log.LogErr("Couldn't get the filename of the rendered image file for image number {0} of product {1} in order {2}. {3}", i, nProductID, nOrderID, e.ToString());
                        return false;
                    }
                    // An empty name fails the product, because the COS image would have no file.
                    if ( strFilename.Length <= 0 )
                    {
                        m_log.LogErr("Couldn't get the filename of the rendered image file for image number {0} of product {1} in order {2}.",i, nProductID, nOrderID);
                        return false;
                    }

                    // Add the filename to the filename list
                    try
                    {
                        filenameList.Add(strFilename);
                        m_log.LogInfo("File:{0} is added to the list for image number {1} of product {2} in order {3}.", strFilename, nImageNumber, nProductID, nOrderID);

                        // Populate the image COS structures
                        cosImageDetail.ImageType = IMAGE_TYPE.VELNETO_IMAGE_TYPE_COLOR;
                        cosImageDetail.Rotation = 0.0f;
                        cosImageDetail.SetRegionOfInterest(0, 0, 100, 100);
                        cosDigitalInfo.FileColorSpace = DIGITAL_FILE_COLORSPACE.VELNETO_DIGITAL_FILE_COLORSPACE_NOT_SPECIED;
                    }
                    catch(Exception e)
                    {
                        // Failures while setting these fixed values are only logged, and the image
                        // stays in the order.
                        m_log.LogErr("An error occurred while setting values for the product with ID = {0} in order with ID = {1}. {2}", nProductID, nOrderID, e.ToString());
                    }

                    // Get the file format for the image from the business objects
                    String strFileFormat = "";
                    try
                    {
                        // A missing or non-text ExportFileFormat fails the product.
                        strFileFormat = (string)boProductInfo["ExportFileFormat"];
                    }
                    catch(Exception ee)
                    {
                        m_log.LogErr("An error occurred while getting the file format of the product with ID = {0} in order with ID = {1}. {2}", nProductID, nOrderID, ee.ToString());
                        return false;
                    }

                    // Set the file format
                    try
                    {
                        // The format is matched case-insensitively. bmp, jpg, tif or tiff, pcd and
                        // fpx are recognized, and anything else is sent as not specified.
                        if ( string.Compare(strFileFormat, "bmp", true) == 0 )
                            cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_BMP;
                        else if ( string.Compare(strFileFormat, "jpg", true) == 0 )
                        {
                            // For jpg, the choice between EXIF and JFIF comes from the registry
                            // check in Init.
                            if ( m_bExifJpeg )
                                cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_JPEG_EXIF;
                            else
                                cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_JPEG_JFIFF;
                        }
                        else if ( string.Compare(strFileFormat, "tif", true) == 0 || string.Compare(strFileFormat, "tiff", true) == 0 )
                            cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_TIFF;
                        else if ( string.Compare(strFileFormat, "pcd", true) == 0 )
                            cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_PCD;
                        else if ( string.Compare(strFileFormat, "fpx", true) == 0 )
                            cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_FPX;
                        else
                            cosDigitalInfo.FileFormat = DIGITAL_FILE_FORMAT.VELNETO_DIGITAL_FILE_FORMAT_NOT_SPECIFIED;
                    }
                    catch ( Exception e )
                    {
                        m_log.LogWarn("determine which of the COS defined file formats matches the type of file that has been rendered. For product = {0}, order = {1}. {2}", nProductID, nOrderID, e.ToString());
                    }

                    // Set the resolution for the image
                    try
                    {
                        // Convert.ToInt64 parses the resolution text from Init, so "300" gives
                        // 300. A value that cannot be parsed is only logged and leaves
                        // DigitizedResolution unset.
                        cosDigitalInfo.DigitizedResolution = (int)Convert.ToInt64(m_strResolution);
                    }
                    catch ( Exception e )
                    {
                        m_log.LogInfo("Couldn't set resolution for product = {0}, order = {1}. {2}", nProductID, nOrderID, e.ToString());
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Assigns the successful products to print groups. Non-photobook products, pages without a
        /// group number, and all pages when copy explosion is off go to "None" in their original
        /// order. With explosion on, a page of group G with N copies is added under keys G_1 to
        /// G_N, so each copy of the book gets its own group. Example: pages P1, P2, P3 of group 2
        /// with 2 copies and reversal on give "2_1" and "2_2", each holding P3, P2, P1.
        /// </summary>
        private void SortProductsIntoProdGroupMap(ref Hashtable prodGroupMap, ref ArrayList keyList, RpBOOrderHelper orderHelper, bool bReversePhotoBookPrintOrder, bool bPhotoBookExplodeByCopyCount)
        {
            foreach ( int productid in m_successfulProductIds )
            {
                IRow boProd = null;
                // Get business objects
                try
                {
                    boProd = orderHelper.GetProduct(productid);
                }
                catch ( Exception ee )
                {
                    m_log.LogErr("Couldn't get the product from for OrderHelper. ProductID:{0}. Exception: {1}", productid.ToString(), ee.ToString());
                }

                if ( boProd == null )
                {
                    m_log.LogErr("Couldn't get the product BO. productid = {0}", productid);
                    // The product is still placed in the single product group, so CreateCOSData
                    // fails when it cannot add it, and the remaining products are still sorted.
                    AddProductToProductGroupMap(ref prodGroupMap, ref keyList, "None", productid, false);
                    continue;
                }

                // factoryid is read without a try here, so a null or non-text value ends the sort
                // with an exception, which the outer catch in CreateCOSData turns into E_FAIL.
                string factoryID = (string)boProd["factoryid"];
                bool bIsPhotobookPage = false;
                if ( string.Compare(factoryID, "MultiPageProductPart", true) == 0 )
                    bIsPhotobookPage = true;

                // Copy explosion applies only to photobook pages, and only when the setting is on.
                // Every other case goes to "None" with its own copy count used later.
                if (bIsPhotobookPage && (bPhotoBookExplodeByCopyCount != false))
                {
                    // get copy number first
                    int nCopies = (int)boProd["numberofcopies"];

                    // then get multipagegroupnumber
                    int nMultpageGroupID = -999;
                    try
                    {
                        nMultpageGroupID = (int)boProd["MultiPageGroupNumber"];
                    }
                    catch (Exception e)
                    {
                        m_log.LogErr("Couldn't get MultiPageGroupNumber from product table. This product will not belong to any MultiPageGroup. ProductId:(0). {1}", productid, e.ToString());
                    }

                    // -999 marks a page whose group number could not be read. Such a page goes to
                    // "None" once, and its copy count is then applied in AddProductToCOSOrder.
                    if (nMultpageGroupID == -999)
                    {
                        AddProductToProductGroupMap(ref prodGroupMap, ref keyList, "None", productid, false);
                    }
                    else
                    {
                        // nCopies = 3, multipgrgroupnumber = 2
                        // "2_1"
                        // "2_2"
                        // "2_3"
                        for (int i = 1; i <= nCopies; i++)
                        {
                            // The key joins group and copy number, as in "2_3". A page with zero
                            // copies adds no key, and so produces no COS product.
                            string strKey = nMultpageGroupID.ToString() + "_" + i.ToString();
                            AddProductToProductGroupMap(ref prodGroupMap, ref keyList, strKey, productid, bReversePhotoBookPrintOrder);
                        }
                    }
                }
                else
                {
                    AddProductToProductGroupMap(ref prodGroupMap, ref keyList, "None", productid, false);    // single product group
                }
            }
        }
        private bool PopulateConsumerInfo(ref COSConsumerInfo cCOSConsumerInfo, RpBOOrderHelper orderHelper)
        {
            // Better the COS records are filled out however COS doesn't really do anything
            // with the information. A major portion of it is thrown away, so it really doesn't matter.
            IRow boCust = orderHelper.Customer;
            // A missing customer row is only logged; the COS consumer info stays empty and true is
            // still returned.
            if ( boCust == null )
            {
                m_log.LogInfo("Couldn't get customer business object for customer");
            }
            else
            {
                // populate consumer information
                object fieldValue;

                // Each field is copied only when it is non-null. The string casts throw for DBNull
                // or non-text values, and that exception reaches CreateCOSData, which logs it and
                // keeps the fields set so far.
                fieldValue = boCust["customerid"];
                if (fieldValue != null)
                {
                    cCOSConsumerInfo.ConsumerID = (string)fieldValue;
                }

                COSAddressInfo cCOSAddressInfo = cCOSConsumerInfo.AddressInfo;

                fieldValue = boCust["phone1"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.DayPhone = (string)fieldValue;
                }

                fieldValue = boCust["phone2"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.NightPhone = (string)fieldValue;
                }

                fieldValue = boCust["email"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.EmailAddress = (string)fieldValue;
                }

                fieldValue = boCust["address1"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.SetAddressLine(0, (string)fieldValue);
                }

                fieldValue = boCust["address2"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.SetAddressLine(1, (string)fieldValue);
                }

                fieldValue = boCust["firstName"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.SetName(0, (string)fieldValue);      // kDEVTypePFDFirstName
                }

                fieldValue = boCust["lastName"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.SetName(1, (string)fieldValue);      // kDEVTypePFDLastName
                }

                fieldValue = boCust["postalCode"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.PostalCode = (string)fieldValue;
                }

                fieldValue = boCust["city"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.CityName = (string)fieldValue;
                }

                fieldValue = boCust["stateProvince"];
                if (fieldValue != null)
                {
                    cCOSAddressInfo.StateName = (string)fieldValue;
                }
            }

            return true;
        }
        #endregion    // "private helper methods"

        /***************************** Interior Types/Classes *****************************/
        #region "interior types/classes"

        // Media Size helps in splitting an order according to page size
        private struct ProductSizeInfo
        {
            /// <summary>
            /// The struct is stored boxed in an ArrayList, and reading an element copies it.
            /// m_Rendition still refers to the same rendition, so AddProduct through a copy reaches
            /// the shared object.
            /// </summary>
            public IEpxNetworkOutputOrderRendition m_Rendition;
            public double m_dWidth;
            public double m_dHeight;
            /// <summary>
            /// Takes height before width, the reverse of the order in which the fields are
            /// declared.
            /// </summary>
            public ProductSizeInfo(IEpxNetworkOutputOrderRendition rendition,  double height, double width)
            {
                m_Rendition = rendition;
                m_dWidth = width;
                m_dHeight = height;
            }
        }
        #endregion    // "interior types/classes"
    }
}
