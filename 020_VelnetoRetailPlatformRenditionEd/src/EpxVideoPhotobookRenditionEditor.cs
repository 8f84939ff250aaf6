using System;
using System.Runtime.InteropServices;
using COSDATALib;
using EPXNETWORKOUTPUTRENDITIONLib;
using EKCGENERICINFOLib;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.PerformanceLogging;
using Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.RetailPlatform.RenditionEditors
{
    /// <summary>
    /// This GUID must stay identical to ClassID, because COM clients find this editor through it.
    /// </summary>
    [Guid("551B6E9F-0144-4D54-ACA0-3394FC489331")] // Added in to keep the same GUID through version updates.
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class EpxVideoPhotobookRenditionEditor
        : EpxBaseNetworkOutputRenditionEditor, IRPRenditionEditor
    {
        /// <summary>
        /// The class ID value.
        /// </summary>
        public const string ClassID = "551B6E9F-0144-4D54-ACA0-3394FC489331";
        /// <summary>
        /// HRESULT codes returned to COM callers. The unchecked casts keep the negative 32-bit
        /// values of the failure codes.
        /// </summary>
        private const int S_OK = 0;
        private const int E_POINTER = unchecked((int)0x80004003);
        private const int E_FAIL = unchecked((int)0x80004005);
        /// <summary>
        /// These three fields are overwritten on every EditRendition call and then read back when
        /// the generic info is filled. One instance therefore carries the values of the order it
        /// handled last.
        /// </summary>
        private string mTemplateID;
        private string mFormats;
        private string mGuestIDs;

        public EpxVideoPhotobookRenditionEditor()
        {
            m_log = new LoggingHelper("EpxVideoPhotobookRenditionEditor");
            m_strCLSID = ClassID;
            m_performanceLog = new PerformanceLogger("EpxVideoPhotobookRenditionEditor");
        }
        #region IRPRenditionEditor Methods and Properties

        /// <summary>
        /// Returns one cloned rendition whatever the order quantity, so a multi-copy order yields a
        /// single output job. On success pvarRenditions holds an object array of length 1. On
        /// failure it stays null and an HRESULT comes back instead.
        /// </summary>
        public override int EditMultipleRenditions(
            object pRendition,
            out object pvarRenditions)
        {
            /**
             * Make sure our [out] parameter is set to NULL so we don't cause the upstream
             * code to crash because it wasn't initialized.
             **/
            pvarRenditions = null;

            //
            // Verify that our pRendition parameter is not NULL.
            //
            if (pRendition == null)
            {
                m_log.LogErr(
                    "A null pointer was passed to EditMultipleRenditions() for the rendition.");

                return E_POINTER;
            }

            //
            // Get the rendition to edit.
            //
            IEpxNetworkOutputOrderRendition rendition = null;
            int nHResult = GetRendition(pRendition, out rendition);
            if (nHResult != S_OK)
            {
                // The error has already been logged by GetRendition()
                return nHResult;
            }

            // We only want to produce one rendition for video photobooks even if we have
            // gotten orders with multiple quantities.

            object[] renditions = new object[1];

            //
            // Clone the rendition
            //
            IEpxNetworkOutputOrderRendition clonedRendition = CloneNewRendition(pRendition);

            if (clonedRendition == null)
            {
                m_log.LogErr("Clone new rendition failed!");

                return E_FAIL;
            }
            else
            {
                // The caller only sees the array once the clone is known to be non-null, so it
                // never gets an array holding a null entry.
                renditions[0] = clonedRendition;
                pvarRenditions = renditions;
            }

            return S_OK;

        }

        public override int EditRendition(object pRendition)
        {
            //
            // Verify that our pRendition parameter is not NULL.
            //
            if (pRendition == null)
            {
                m_log.LogErr(
                    "A null pointer was passed to EditRendition() for the rendition.");

                return E_POINTER;
            }

            //
            // Get the rendition to edit.
            //
            IEpxNetworkOutputOrderRendition rendition = null;
            int nHResult = GetRendition(pRendition, out rendition);
            if (nHResult != S_OK)
            {
                // The error has already been logged by GetRendition()
                return nHResult;
            }

            //
            // Cast the rendition to a IEKCGenericOutputRendition2 interface so we can
            // attach our generic info structure to it.
            //
            IEKCGenericOutputRendition2 genericRendition = null;

            try
            {
                genericRendition = (IEKCGenericOutputRendition2)rendition;
            }
            catch (Exception ex)
            {
                m_log.LogErr(
                    "Couldn't get the IEKCGenericOutputRendition2 interface on the rendition. {0}",
                    ex.ToString());
                return E_FAIL;
            }

            //
            // Obtain the order ID and product ID from the rendition.
            //

            // ORDERID is for performance logging
            int nORDERID = 0;
            try
            {
                // Any failure here aborts the edit. The order ID is used for performance logging,
                // for the OrderId info value and for the product attribute lookup.
                nORDERID = rendition.OrderId;
            }
            catch (Exception ex)
            {
                m_log.LogErr(
                    "An error occurred while getting the order ID from the rendition. {0}",
                    ex.ToString());
                return E_FAIL;
            }

            try
            {
                System.Array pvarProduct = rendition.SuccessfulProductIDs as System.Array;
                if (pvarProduct != null && pvarProduct.Length > 0)
                {
                    int temp = (int)pvarProduct.GetValue(0);
                }
            }
            catch (Exception ex)
            {
                m_log.LogErr(
                    "An error occurred while getting the Product ID from the rendition. {0}",
                    ex.ToString());
                return E_FAIL;
            }

            // START is logged once the order ID is known. END is logged only on the success path,
            // so a failed edit leaves a START with no matching END.
            m_performanceLog.LogEvent(
                PerformanceEvent.START,
                nORDERID,
                "Edit Rendition");

            // For video photobook editor, let's gather product attribute information needed
            if (!GetRelatedProductAttributes(rendition, nORDERID, out mTemplateID, out mFormats, out mGuestIDs))
            {
                return E_FAIL;
            }

            //
            // Create the COSOrder that we will hang from our generic info structure. At
            // the same time this will create a filenames array for the rendition, which
            // we will then hand to the rendition when we attach the generic info
            // structure.
            //
            COSOrderClass cosOrder = null;
            string[] sFilenames = null;
            string strExtendedOrderType = "Application";
            int nTotalSize = 1000;
            bool bDoNotGeneratePrintTicket = false;


            // Builds the COSOrder and the filenames array together. Both are attached to the
            // rendition only after the generic info is fully populated.
            nHResult = CreateCOSData(
                rendition,
                strExtendedOrderType,
                nTotalSize,
                out sFilenames,
                out cosOrder,
                bDoNotGeneratePrintTicket);

            if (nHResult != S_OK)
            {
                // The error will already have been logged, so just return.
                return nHResult;
            }

            /**
             * Create the EKCGenericInfo structure that we will attach to the rendition.
             **/
            EKCGenericInfoClass genericInfo = null;

            try
            {
                genericInfo = new EKCGenericInfoClass();
                if (genericInfo == null)
                {
                    m_log.LogErr("Couldn't create the generic info object.");
                    return E_FAIL;
                }

                /*
                 * Start setting up the generic info structure, using version 1.1 of
                 * the structure.
                 */

                genericInfo.SetValue("Version", "1.1");
                genericInfo.SetValue("OutputType", OutputType);

                // Local time at minute precision as 12 digits, year first, for example 2 + 0 + ...
                // giving a string of the form yyyyMMddHHmm.
                string dateString = DateTime.Now.ToString("yyyyMMddHHmm");
                genericInfo.SetValue("SubmittedDate", dateString);
                genericInfo.SetValue("OrderId", nORDERID.ToString());

                // Set up our generic V1.1 info structure.
                genericInfo.SetValue("VideoPhotobookTemplateID", mTemplateID);
                genericInfo.SetValue("VideoPhotobookFormats", mFormats);
                genericInfo.SetValue("VideoPhotobookGuestIDs", mGuestIDs);


                // The common V1.1 values are added after the video photobook values and before the
                // COSOrder is attached.
                AddV11Info(rendition, genericInfo);



                genericInfo.SetValue("COSOrder", cosOrder);

                genericRendition = (IEKCGenericOutputRendition2)rendition;
                // The info structure and the filenames are set last, inside the try. An exception
                // before this point leaves the rendition without output info and returns E_FAIL.
                genericRendition.OutputInfo = genericInfo;
                rendition.Filenames = sFilenames;

                m_performanceLog.LogEvent(
                    PerformanceEvent.END,
                    nORDERID,
                    "Edit Rendition");
            }
            catch (Exception ex)
            {
                m_log.LogErr(
                    "An error occurred while creating and populating the generic info object. {0}",
                    ex.ToString());
                return E_FAIL;
            }

            return S_OK;
        }

        #endregion IRPRenditionEditor Methods and Properties


        #region Internal Helpers
        /// <summary>
        /// Get product attributes needed by this editor.
        /// Note: Since this is an internal method, it is assumed that the
        /// order ID and product ID have been validated upstream.
        /// </summary>
        /// <param name="nOrderID">The order ID provided by the task request order.</param>
        /// <param name="rendition">The IEpxNetworkOutputOrderRendition containing the product IDs</param>
        /// <param name="sTemplateID">The VideoPhotobookTemplateID associated with this order</param>
        /// <param name="sFormats">A pipe delimited list of formats to include in this video photobook</param>
        /// <param name="sGuestIDs">A pipe delimited list of guest IDs describing the people to include in this album</param>
        /// <returns>true if we found all attribute data needed, false otherwise</returns>
        private bool GetRelatedProductAttributes(
            IEpxNetworkOutputOrderRendition rendition,
            int nOrderID,
            out string sTemplateID,
            out string sFormats,
            out string sGuestIDs)
        {

            // The out values start as empty strings, so callers never receive null from a failure
            // that returns early.
            bool bResult = false;
            sGuestIDs = "";
            sFormats = "";
            sTemplateID = "";

            try
            {
                // get the current product ID
                int nProductID = 0;

                try
                {
                    System.Array pvarProduct = rendition.SuccessfulProductIDs as System.Array;
                    if (pvarProduct != null && pvarProduct.Length > 0)
                    {
                        // Only the first successful product ID is used. If the array is null or
                        // empty, nProductID stays 0 and the product lookup below has to reject it.
                        nProductID = (int)pvarProduct.GetValue(0);
                    }
                }
                catch (Exception ex)
                {
                    m_log.LogErr(
                        "An error occurred while getting the Product ID from the rendition. {0}",
                        ex.ToString());
                    return bResult;
                }

                // get the order and product rows via the order helper
                RpBOOrderHelper orderHelper = null;
                IRow orderRow = null;

                try
                {
                    orderHelper = new RpBOOrderHelper();
                    if (orderHelper == null)
                    {
                        m_log.LogErr(
                            "Failed to create order helper object, order id = {0}.",
                            nOrderID);
                        return false;
                    }

                    // Init loads the order by ID. A false result is treated as a hard failure and
                    // no product lookup is attempted.
                    if (!orderHelper.Init(nOrderID))
                    {
                        m_log.LogErr(
                            "Failed to init order helper object, order id = {0}.",
                            nOrderID);
                        return false;
                    }

                    orderRow = orderHelper.Order; //via BO Interface

                    if (orderRow == null)
                    {
                        m_log.LogErr(
                            "Couldn't get the order business object from the BOFactory, order id = {0}.",
                            nOrderID);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    m_log.LogErr(
                       "An error occurred while creating order helper object and order object. {0}",
                       ex.ToString());
                    return false;
                }

                // This call sits outside the inner try. An exception here falls to the outer
                // catch, which logs it and returns false.
                IRow productRow = orderHelper.GetProduct(nProductID);
                if (productRow == null)
                {
                    m_log.LogErr(
                        "Couldn't get Product data from business object. ProductId:{0}.",
                        nProductID);
                    return false;
                }

                // get this product's attribute(s)
                IRowCollection productAttributeRows =
                    productRow.GetChild("ProductAttributeCollection") as IRowCollection;

                // With no attribute collection, or an empty one, bResult stays false, so the order
                // is rejected.
                if (productAttributeRows != null && productAttributeRows.RowCount > 0)
                {
                    // Attribute names are matched exactly through a filter expression. If several
                    // rows match, only the first one's value is used.
                    IRow[] rows = productAttributeRows.FindRows("attributeName = 'Purchased'");
                    if (rows != null && rows.Length > 0)
                    {
                        // The "as string" cast turns a non-string value into null. It is logged
                        // only when non-empty but still returned.
                        sGuestIDs = rows[0]["attributeValue"] as string;
                        if (!string.IsNullOrEmpty(sGuestIDs))
                        {
                            m_log.LogInfo("GuestIds found: {0}", sGuestIDs);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Note the capital B in VideoPhotoBook here, while the info keys written in
                    // EditRendition use VideoPhotobook.
                    rows = productAttributeRows.FindRows("attributeName = 'VideoPhotoBookTemplateID'");
                    if (rows != null && rows.Length > 0)
                    {
                        sTemplateID = rows[0]["attributeValue"] as string;
                        if (!string.IsNullOrEmpty(sTemplateID))
                        {
                            m_log.LogInfo("VideoPhotoBookTemplateID found: {0}", sTemplateID);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    rows = productAttributeRows.FindRows("attributeName = 'VideoPhotoBookFormats'");
                    if (rows != null && rows.Length > 0)
                    {
                        sFormats = rows[0]["attributeValue"] as string;
                        if (!string.IsNullOrEmpty(sFormats))
                        {
                            m_log.LogInfo("VideoPhotoBookFormats found: {0}", sFormats);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // Success requires all three attribute rows to be present, checked in the
                    // order Purchased, template, formats. The first missing one returns false.
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                m_log.LogErr(
                    "An error occurred looking for product attributes:\n{0}", ex.ToString());
            }
            return bResult;
        }
        #endregion Internal Helpers

        #region IRPRenditionEditor Members

        /// <summary>
        /// The explicit interface members forward to the base class members, so COM callers and
        /// managed callers see the same values.
        /// </summary>
        string IRPRenditionEditor.Language
        {
            get
            {
                return Language;
            }

            set
            {
                Language = value;
            }
        }

        string IRPRenditionEditor.Destination
        {
            get
            {
                return Destination;
            }
        }

        string IRPRenditionEditor.OutputType
        {
            get
            {
                return OutputType;
            }
        }
        #endregion// IRPRenditionEditor Members

    }
}
