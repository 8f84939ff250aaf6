/*
 * Writes a plain-text activity report to a file, one labelled value per line, built from counts
 * fetched through a business-object factory. generate opens the file and then calls the show
 * helpers in a fixed order: summary, output totals, input totals, Picture CD input details, edit
 * totals, hardware printer counts, and output by barcode. Each show helper calls a matching get
 * helper, which looks up one keyed row or collection and turns a missing row, a null column or an
 * exception into 0 or into nothing printed. The helpers share the writer field and a factory that
 * is created lazily, so they only work while generate is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Globalization;

using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.DestinationSupport;
using Velneto.RetailPlatform.GenericPrinter;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.PM.ActivityReport;
using Velneto.PM.EnablerManagement;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Fills in the base activity-report generator by supplying generate. The labels, dividers,
    /// column layout and translation all come from base members.
    /// </summary>
    public class ReportGeneratorAPEX : Velneto.PM.ActivityReport.ReportGeneratorBase
    {
        /// <summary>
        /// Sets the inherited configHelper's VersionPath before any report is generated.
        /// </summary>
        public ReportGeneratorAPEX()
            : base()
        {
            configHelper.VersionPath = "V1";
        }
        /// <summary>
        /// Category whose item names make up the list of edit types; getValidEditTypes reads it
        /// once and caches it in _edits.
        /// </summary>
        const string Edit_Category = "RPT_APEX_EDITOP";

        /// <summary>
        /// Shared output writer. generate sets it, and showInputDetails, showEditDetails and
        /// displayCollectionOfBarcodeInfo write to it without taking it as a parameter, so those
        /// helpers must only run after the file has been opened.
        /// </summary>
        private TextWriter tw = null;
        /// <summary>
        /// Cache of the edit-type names. It stays null while the category lookup returns null, so
        /// in that case the lookup runs again on every call.
        /// </summary>
        string[] _edits = null;
        /// <summary>
        /// Five-space indent placed in front of the detail lines under an input category.
        /// </summary>
        const string SPACER = "     ";

        /// <summary>
        /// The tag and title fields are keys passed to base.getTitleString, which supplies the
        /// printed text; the literal values are never printed directly.
        /// </summary>
        string _OUTPUT_TOTALS = "OUTPUT TOTALS";

        string _LARGE_SHEET_TOTAL_TAG = "LARGE_SHEET_TOTAL";
        string _4x8_LARGE_SHEET_TOTAL_TAG = "4x8_LARGE_SHEET_TOTAL";
        string _4x6_SHEET_TOTAL_TAG = "4x6_SHEET_TOTAL";
        string _5x7_SHEET_TOTAL_TAG = "5x7_SHEET_TOTAL";
        string _6x8_SHEET_TOTAL_TAG = "6x8_SHEET_TOTAL";
        string _LAB_OUTPUT_TOTAL_TAG = "LAB_OUTPUT_TOTAL";
        string _PICTURE_CD_OUTPUT_TOTAL_TAG = "PICTURE_CD_OUTPUT_TOTAL";
        string _POSTER_SHEET_TOTAL_TAG = "POSTER_SHEET_TOTAL";
        string _DUPLEX_SHEET_TOTAL_TAG = "DUPLEX_SHEET_TOTAL";
        string _EXPORT_TOTAL_TAG = "EXPORT_TOTAL";
        string _INPUT_TOTALS = "INPUT TOTALS";
        string _CAMERA_CARD_INPUT_TOTAL = "CAMERA_CARD_USB_INPUT_TOTAL";
        string _PICTURE_CD_INPUT_TOTAL = "PICTURE_CD_INPUT_TOTAL";
        string _ONLINE_SERVICE_INPUT_TOTAL = "ONLINE_SERVICE_INPUT_TOTAL";
        string _HARD_DISK_INPUT_TOTAL = "HARD_DISK_INPUT_TOTAL";
        string _LAB_INPUT_TOTAL = "LAB_INPUT_TOTAL";
        string _FILM_SCANNER_INPUT_TOTAL = "FILM_SCANNER_INPUT_TOTAL";
        string _DOCUMENT_SCANNER_INPUT_TOTAL = "DOCUMENT_SCANNER_INPUT_TOTAL";
        string _PRINT_SCAN_INPUT_TOTAL = "PRINT_SCAN_INPUT_TOTAL";
        string _DIGILABS_INPUT_TOTAL = "DIGILABS_INPUT_TOTAL";
        string _EDIT_TOTALS = "EDIT TOTALS";
        string _EDIT_BRIGHTNESS_TOTAL = "EDIT_BRIGHTNESS_TOTAL";
        string _EDIT_COLOR_BALANCE_TOTAL = "EDIT_COLOR_BALANCE_TOTAL";
        string _EDIT_ZOOM_CROP_TOTAL = "EDIT_ZOOM_CROP_TOTAL";

        string _TITLE_HARDWARE_PRINTER_PRINT_COUNTS = "TITLE_HARDWARE_PRINTER_PRINT_COUNTS";
        string _TITLE_SUMMARY = "TITLE_SUMMARY";
        string _TITLE_LOG_CLEARED = "TITLE_LOG_CLEARED";
        string _TITLE_LOG_LAST_ENTRY = "TITLE_LOG_LAST_ENTRY";
        string _TITLE_TODAYS_DATE = "TITLE_TODAYS_DATE";
        string _TITLE_OUTPUT_TOTAL_BY_BARCODE = "TITLE_OUTPUT_TOTAL_BY_BARCODE";
        string _DELETED_PRODUCTS_EXIST = "DELETED_PRODUCTS_EXIST";

        IBOFactory ifactory = null;

        #region ModuleBase

        /// <summary>
        /// Opens the report file, overwriting any existing one, and writes every section in order.
        /// It returns false if the file cannot be opened or any section throws.
        /// </summary>
        public override bool generate(string fullFileName)
        {
            try
            {
                _log.LogInfo("Creating activity report :" + fullFileName);
                //create the BO Factory.
                getBOFactory();         

                try
                {
                    // Passing false to the StreamWriter constructor overwrites an existing file
                    // rather than appending. If the open fails, the method logs the error and
                    // returns before anything is written.
                    tw = new System.IO.StreamWriter(fullFileName, false);
                }
                catch (Exception e)
                {
                    _log.LogErr("Exception trying to create activity report :" + fullFileName + " :" + e.ToString());
                    return false;
                }

                base.printSectionDivider(tw, base.getTitleString(_TITLE_SUMMARY));
                tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_TITLE_LOG_CLEARED), configHelper.getLastActivityClearedTimeStamp()));
                // getLastUpdateTimeStamp already returns a string, so ToString here does not
                // change the text.
                tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_TITLE_LOG_LAST_ENTRY), getLastUpdateTimeStamp().ToString()));
                DateTime now = System.DateTime.Now;
                // The "G" format with invariant culture gives month/day/year with 24-hour time
                // whatever the machine locale, which matches the format getLastUpdateTimeStamp
                // uses.
                string sNow = now.ToString("G", DateTimeFormatInfo.InvariantInfo);
                tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_TITLE_TODAYS_DATE), sNow));

                tw.WriteLine("");                
                printSectionSeperator(tw);
                tw.WriteLine(base.getTitleString(_OUTPUT_TOTALS));
                printSectionSeperator(tw);

                showSheetTotals(tw);
                showOutputTotals(tw);               

                tw.WriteLine("");

                printSectionSeperator(tw);
                tw.WriteLine(base.getTitleString(_INPUT_TOTALS));
                printSectionSeperator(tw);                

                //for just device totals, call:
                showInputTotals(tw, false);
                //and for Picture CD details, call:
                printSectionSeperator(tw);                   
                // Writes the Picture CD breakdown separately here, because showInputTotals was
                // called without details.
                showInputDetails(_PICTURE_CD_INPUT_TOTAL);                
                
                tw.WriteLine("");
                
                printSectionSeperator(tw);
                tw.WriteLine(base.getTitleString(_EDIT_TOTALS));
                printSectionSeperator(tw);
                showEditTotals(tw);

                tw.WriteLine("");

                // Print the barcode type's total within the main report instead of a linked report
                showHardwarePrinterPrintCounts(tw);

                tw.WriteLine("");                

                showOutputByBarcode(tw);

                tw.WriteLine("");
           }
            catch (Exception e)
            {
                // Any exception from a section is written into the report itself before the method
                // returns false, so a partial file shows where generation stopped.
                if (tw != null)
                {
                    tw.WriteLine("Exception creating report : " + e.ToString());
                    tw.Close();
                }
                return false;
            }
            finally
            {
                // remove the BO factory.
                ifactory = null;
                //close file
                if (tw != null)
                    tw.Close();
            }
            return true;
        }

        #endregion
        
        #region Report helper methods

        /// <summary>
        /// Writes a full-width line of dashes built by the base class.
        /// </summary>
        void printSectionSeperator(TextWriter tw)
        {
            tw.WriteLine(base.printDivider('-'));
        }

        /// <summary>
        /// Returns the completion time of the most recently completed order, formatted like the
        /// report's current date.
        /// </summary>
        string getLastUpdateTimeStamp()
        {
            IBOFactory factory = getBOFactory();

            IRowCollection collection;
            collection = (IRowCollection)factory.GetBO("OrderCollection", true);

            // Limits the rows to orders whose status equals the integer value of eStsComplete.
            string filter = "[Order].status=" + (int)Velneto.RetailPlatform.BusinessObjects.eStatus.eStsComplete;
            // Sorts by completion time, newest first, so the first row holds the latest
            // completion.
            IRow[] rows = collection.GetRows(true, filter, " completiontime DESC");

            // If there is no completed order, or the newest one has a null completion time, the
            // method falls through to the all-zero text below.
            if (rows.Length > 0 &&
                rows[0]["completiontime"] != null)
                return ((DateTime)rows[0]["completiontime"]).ToString("G", DateTimeFormatInfo.InvariantInfo);

            return "00/00/0000 00:00:00";
        }

        /// <summary>
        /// Fetches the edit-type names on first use and reuses them afterwards. It can return null
        /// when the category has no items.
        /// </summary>
        string[] getValidEditTypes()
        {
            if (_edits == null)
                _edits = getValidItemsFromCategory(Edit_Category);

            return _edits;
        }

        /// <summary>
        /// Creates the factory on first use. Every helper gets the factory through this method, so
        /// they all share one instance within a report.
        /// </summary>
        IBOFactory getBOFactory()
        {
            if (ifactory == null)
                ifactory = new BOFactory();
            return ifactory;
        }

        /// <summary>
        /// Returns the item names linked to a category, in the order the rows are returned. When no
        /// rows match it returns null rather than an empty array, so callers must check for null.
        /// </summary>
        string[] getValidItemsFromCategory(string category)
        {
            StringCollection scol = new StringCollection();

            IBOFactory factory = getBOFactory();
            IRowCollection itemCollection = (IRowCollection)factory.GetBO("CategoryItemXRefCollection", true);
            // Doubles each single quote so the category can sit inside the quoted filter literal;
            // for example a'b becomes a''b.
            string safeCategory = category == null ? null : category.Replace("'", "''");
            string filter = "CategoryName='" + safeCategory + "'";
            IRow[] rows = itemCollection.GetRows(true, filter);

            if (rows.Length > 0)
            {
                foreach (IRow r in rows)
                {
                    scol.Add((string)r["itemname"]);
                }
            }
            else return null;

            string[] list = new String[scol.Count];
            scol.CopyTo(list, 0);
            return list;
        }

        /// <summary>
        /// Writes five sheet-count lines. Each line uses a thermal printer type and a max/min page
        /// width and height that pick out one stored count.
        /// </summary>
        void showSheetTotals(TextWriter tw)
        {
            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_LARGE_SHEET_TOTAL_TAG),
                getSheetCounts(eThermalPrinterType.eThermalPrinterType816.ToString(), 16, 20, 8, 10)));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_4x8_LARGE_SHEET_TOTAL_TAG),
                getSheetCounts(eThermalPrinterType.eThermalPrinterType816.ToString(), 4, 8, 4, 8)));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_4x6_SHEET_TOTAL_TAG),
                getSheetCounts(eThermalPrinterType.eThermalPrinterType461.ToString(), 6, 4, 6, 4)));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_5x7_SHEET_TOTAL_TAG),
                getSheetCounts(eThermalPrinterType.eThermalPrinterType461.ToString(), 5, 7, 5, 7)));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_6x8_SHEET_TOTAL_TAG),
                getSheetCounts(eThermalPrinterType.eThermalPrinterType461.ToString(), 6, 8, 6, 8)));
         
        }

        /// <summary>
        /// Looks up the stored sheet count for one printer type and size range. It returns 0 when
        /// the row is missing, the column is null, or the lookup throws, so the report cannot tell
        /// a zero count from a failed query.
        /// </summary>
        int getSheetCounts(
            string thermalPrinterType,
            int maxPageWidth, int maxPageHeight,
            int minPageWidth, int minPageHeight)
        {
            int sheetCount = 0;
            try
            {
                // The key field names and the key values are matched by position, so the two
                // arrays must stay in the same order.
                string[] keyFields = new string[]{"thermalTypeValue", "maxPageWidth", "maxPageHeight",
            "minPageWidth", "minPageHeight"};
                object[] key = new object[] { thermalPrinterType, maxPageWidth, maxPageHeight,
            minPageWidth, minPageHeight};

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_SheetCount",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["sheetCount"] == null) 
                        return 0;
                    
                    // A direct cast: if the column holds a value that is not a boxed int, it
                    // throws and the catch returns 0.
                    sheetCount = (int)row["sheetCount"];
                }

                return sheetCount;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting sheet counts with 'BRALAREN_SheetCount': {0} {1} {2} {3} {4}: Ex:{5}",
                    thermalPrinterType, maxPageWidth, maxPageHeight, minPageWidth, minPageHeight,
                    e.ToString());

                return 0;
            }
        }

        /// <summary>
        /// Writes one total line for each of five media types. Each type's enum name is used as the
        /// lookup key.
        /// </summary>
        void showOutputTotals(TextWriter tw)
        {
            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_POSTER_SHEET_TOTAL_TAG), 
                getOutputTotals(eMediaType.ePoster.ToString())));    

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_DUPLEX_SHEET_TOTAL_TAG),
                getOutputTotals(eMediaType.eDuplex.ToString())));
         
            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_LAB_OUTPUT_TOTAL_TAG),
                getOutputTotals(eMediaType.eLab.ToString())));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_PICTURE_CD_OUTPUT_TOTAL_TAG),
                getOutputTotals(eMediaType.ePictureCD.ToString())));

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_EXPORT_TOTAL_TAG),
                getOutputTotals(eMediaType.eExport.ToString())));

        }

        /// <summary>
        /// Returns the stored output total for one media type, or 0 when the row is missing, the
        /// column is null, or the lookup fails.
        /// </summary>
        int getOutputTotals(string mediaTypeValue)
        {
            int sheetCount = 0;
            try
            {
                string[] keyFields = new string[]{"mediaTypeValue"};
                object[] key = new object[] { mediaTypeValue };

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_OutputTotals",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["outputTotal"] == null) 
                        return 0;
                    
                    sheetCount = (int)row["outputTotal"];
                }

                return sheetCount;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting output totals using 'getOutputTotals': {0} : Ex:{1}",
                    mediaTypeValue, e.ToString());

                return 0;
            }
        }
           

        /// <summary>
        /// Returns the stored input total for one device category, using the same
        /// 0-on-missing-or-error rule as the other getters.
        /// </summary>
        int getInputTotal(string inputSourceDeviceCategory)
        {
            int inputTotal = 0;
            try
            {
                string[] keyFields = new string[]{"inputSourceDeviceCategory"};
                object[] key = new object[] {inputSourceDeviceCategory};

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_InputTotals",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["inputTotal"] == null) 
                        return 0;
                    
                    inputTotal = (int)row["inputTotal"];
                }
                                
                return inputTotal;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting input totals using 'getInputTotals': {0} : Ex:{1}",
                    inputSourceDeviceCategory, e.ToString());
                
                return 0;
            }
        }
         

        /// <summary>
        /// Writes one total line per input device category. When showDetails is true, each category
        /// also gets a separator, its item breakdown where one is defined, and its per-edit counts.
        /// </summary>
        void showInputTotals(TextWriter tw, bool showDetails)
        {
            if (showDetails)
                printSectionSeperator(tw);

            int inputTotal = getInputTotal("RPT_DIGITALCAMERAINPUTDEVICE");
            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_CAMERA_CARD_INPUT_TOTAL), inputTotal));
            if (showDetails)
            {
                // The camera card breakdown is printed only when that category has at least one
                // input; the other categories print their details even when the total is 0.
                if(inputTotal > 0) 
                    showInputDetails(_CAMERA_CARD_INPUT_TOTAL);
                
                showEditDetails(_CAMERA_CARD_INPUT_TOTAL, "RPT_DIGITALCAMERAINPUTDEVICE");
            }        

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_ONLINE_SERVICE_INPUT_TOTAL), 
                getInputTotal("RPT_ONLINEINPUTDEVICE")));
            if (showDetails)
            {
                showEditDetails(_ONLINE_SERVICE_INPUT_TOTAL, "RPT_ONLINEINPUTDEVICE");
            }

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_HARD_DISK_INPUT_TOTAL), 
                getInputTotal("RPT_PICTUREEXCHANGEINPUTDEVICE")));
            if (showDetails)
            {
                showEditDetails(_HARD_DISK_INPUT_TOTAL, "RPT_PICTUREEXCHANGEINPUTDEVICE");
            }

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_FILM_SCANNER_INPUT_TOTAL), 
                getInputTotal("RPT_FILMSCANNERINPUTDEVICE")));
            if (showDetails)
            {
                showEditDetails(_FILM_SCANNER_INPUT_TOTAL, "RPT_FILMSCANNERINPUTDEVICE");                
            }

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_DOCUMENT_SCANNER_INPUT_TOTAL), 
                getInputTotal("RPT_DOCSCANNERINPUTDEVICE")));
            if (showDetails)
            {
                showEditDetails(_DOCUMENT_SCANNER_INPUT_TOTAL, "RPT_DOCSCANNERINPUTDEVICE");
            }

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_PRINT_SCAN_INPUT_TOTAL), 
                getInputTotal("RPT_PHOTOINPUTDEVICE")));
            if (showDetails)
            {
                showInputDetails(_PRINT_SCAN_INPUT_TOTAL);

                showEditDetails(_PRINT_SCAN_INPUT_TOTAL, "RPT_PHOTOINPUTDEVICE");
            }            

            if (showDetails)
                printSectionSeperator(tw);

            tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_PICTURE_CD_INPUT_TOTAL), 
                getInputTotal("RPT_CDINPUTDEVICE")));
            if (showDetails)
            {
                showInputDetails(_PICTURE_CD_INPUT_TOTAL);

                showEditDetails(_PICTURE_CD_INPUT_TOTAL, "RPT_CDINPUTDEVICE");
            }


            // The DigiLabs line appears only while EnablerManager reports that device as enabled,
            // so how many lines this method writes varies with that setting.
            if ((EnablerManager.IsDeviceEnabled("DigiLabs")))
            {
                if (showDetails)
                    printSectionSeperator(tw);

                tw.WriteLine(base.AssembleLine2Col(base.getTitleString(_DIGILABS_INPUT_TOTAL),
                    getInputTotal("RPT_DIGILABS_DEVICE")));

                if (showDetails)
                {
                    showInputDetails(_DIGILABS_INPUT_TOTAL);
                    showEditDetails(_DIGILABS_INPUT_TOTAL, "RPT_DIGILABS_DEVICE");
                }
            }

        }

        /// <summary>
        /// Prints the item breakdown for one input category, chosen by comparing the category
        /// against the tag fields. A tag with no branch here, such as the DigiLabs or online tags,
        /// writes nothing.
        /// </summary>
        void showInputDetails(string inputCategory)
        {
            if (inputCategory.Equals(_CAMERA_CARD_INPUT_TOTAL))
            {
                tw.WriteLine("Camera Card Details:");
                string[] validItems = getValidItemsFromCategory("RPT_DIGITALCAMERACARDINPUTTYPE");
                int inputTypeTotal;
                // foreach needs a non-null array; getValidItemsFromCategory returns null when the
                // category has no items.
                foreach (string item in validItems)
                {
                    inputTypeTotal = getInputTypeTotal("RPT_DIGITALCAMERACARDINPUTTYPE", item);
                    // Only items with a positive count are listed, so a camera card type with no
                    // inputs does not appear.
                    if (inputTypeTotal > 0)
                        tw.WriteLine(base.AssembleLine2Col(SPACER + base.translate(configHelper.GetLabelFor(item)), inputTypeTotal));
                }
                // Adds a line for the Unknown_PhysicalDrive type from the general RPT_INPUTTYPE
                // category, because that type is not among the camera card items.
                inputTypeTotal = getInputTypeTotal("RPT_INPUTTYPE", "Unknown_PhysicalDrive");
                if (inputTypeTotal > 0)
                    tw.WriteLine(base.AssembleLine2Col(SPACER + base.translate(configHelper.GetLabelFor("Unknown_PhysicalDrive")), inputTypeTotal));
            }
            else if (inputCategory.Equals(_PICTURE_CD_INPUT_TOTAL))
            {
                tw.WriteLine("CD INPUT DETAILS:");
                string[] validItems = getValidItemsFromCategory("RPT_CDINPUTTYPE");
                // When the CD category has no items, only the heading is written. Otherwise every
                // item is listed, including items whose count is 0.
                if (validItems != null)
                foreach (string item in validItems)
                    tw.WriteLine(base.AssembleLine2Col(SPACER + base.translate(configHelper.GetLabelFor(item)), getInputTypeTotal("RPT_CDINPUTTYPE", item)));
            }
            else if (inputCategory.Equals(_PRINT_SCAN_INPUT_TOTAL))
            {
                tw.WriteLine("Print Scan Input Details:");
                string[] validItems = getValidItemsFromCategory("RPT_PHOTOINPUTTYPE");
                foreach (string item in validItems)
                    tw.WriteLine(base.AssembleLine2Col(SPACER + base.translate(configHelper.GetLabelFor(item)), getScanInputTypeTotal("RPT_PHOTOINPUTDEVICE", item)));
            }
            else if (inputCategory.Equals(_FILM_SCANNER_INPUT_TOTAL))
            {
                tw.WriteLine("Film Types:");
                string[] validItems = getValidItemsFromCategory("RPT_FILMSCANNERINPUTDEVICE");
                foreach (string item in validItems)
                    tw.WriteLine(base.AssembleLine2Col(SPACER + base.translate(configHelper.GetLabelFor(item)), getFilmScanInputTypeTotal("RPT_FILMSCANNERINPUTDEVICE", item)));
            }
                
        }

        /// <summary>
        /// Returns the number of scanned inputs for a device category in the RGB color space. The
        /// input type only picks the business object: ICE_BW_INPUT_TYPE reads the BW total, and any
        /// other value reads the color total. So every item other than the BW one reports the same
        /// color count.
        /// </summary>
        int getScanInputTypeTotal(string inputTypeCategory, string inputType)
        {
            int inputTotal = 0;
            try
            {
                string[] keyFields = new string[] { "inputSourceDeviceCategory", "colorSpace" };
                object[] key = new object[] { inputTypeCategory, (int)eColorSpace.eRGB };

                IBOFactory factory = getBOFactory();
                IRow row;

                if (inputType.Equals("ICE_BW_INPUT_TYPE"))
                {
                    row = (IRow)factory.GetBO("BRALAREN_ScanInputTypeBW",
                        keyFields, key, true);
                }
                else
                {
                    row = (IRow)factory.GetBO("BRALAREN_ScanInputTypeColor",
                        keyFields, key, true);
                }

                if (row != null)
                {
                    if (row["numberOfInputs"] == null) 
                        return 0;
                   
                    inputTotal = (int)row["numberOfInputs"];
                }

                return inputTotal;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting scan input type details for color/bw({0}{1})' : Ex:{2}",
                    inputTypeCategory, inputType, e.ToString());

                return 0;
            }
        }
        /// <summary>
        /// Runs the same lookups as getScanInputTypeTotal, with the same BW-or-color choice and the
        /// same key. It is used for the film scanner items.
        /// </summary>
        int getFilmScanInputTypeTotal(string inputTypeCategory, string inputType)
        {
            int inputTotal = 0;
            try
            {
                string[] keyFields = new string[] { "inputSourceDeviceCategory", "colorSpace" };
                object[] key = new object[] { inputTypeCategory, (int)eColorSpace.eRGB };

                IBOFactory factory = getBOFactory();
                IRow row;

                if (inputType.Equals("ICE_BW_INPUT_TYPE"))
                {
                    row = (IRow)factory.GetBO("BRALAREN_ScanInputTypeBW",
                        keyFields, key, true);
                }
                else
                {
                    row = (IRow)factory.GetBO("BRALAREN_ScanInputTypeColor",
                        keyFields, key, true);
                }

                if (row != null)
                {
                    if (row["numberOfInputs"] == null)
                        return 0;

                    inputTotal = (int)row["numberOfInputs"];
                }

                return inputTotal;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting scan input type details for color/bw({0}{1})' : Ex:{2}",
                    inputTypeCategory, inputType, e.ToString());

                return 0;
            }
        }

        /// <summary>
        /// Returns the stored count for one input type within a type category, keyed by both names;
        /// it returns 0 when the row is missing, the column is null, or the lookup fails.
        /// </summary>
        int getInputTypeTotal(string inputTypeCategory, string inputType)
        {
            int inputTotal = 0;
            try
            {
                string[] keyFields = new string[] { "inputSourceTypeDeviceCategory", "inputSourceTypeDevice" };
                object[] key = new object[] { inputTypeCategory, inputType };

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_InputTypeTotal",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["inputTypeTotal"] == null) 
                        return 0;
                    
                    inputTotal = (int)row["inputTypeTotal"];
                }
                
                return inputTotal;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting input type total using 'getInputTypeTotal({0}{1})' : Ex:{2}",
                    inputTypeCategory, inputType, e.ToString());
                           
                return 0;
            }
        }


        /// <summary>
        /// Writes one line per edit type with its overall total. The null check in the loop
        /// condition writes nothing when no edit types are configured.
        /// </summary>
        void showEditTotals(TextWriter tw)
        {
            string[] validItems = getValidEditTypes();

            for (int i = 0; validItems != null && i < validItems.Length; i++)
            {
                // Labels come from getEditTitleString, not from getTitleString as the section
                // titles do.
                tw.WriteLine(base.AssembleLine2Col(base.getEditTitleString(validItems[i]), getEditTotal(validItems[i])));                
            }
        }

        int getEditTotal(string editType)
        {
            int inputTotal = 0;
            try
            {
                string[] keyFields = new string[] { "editType" };
                object[] key = new object[] { editType };

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_EditTotal",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["editTotal"] == null) return 0;
                    
                    inputTotal = (int)row["editTotal"];
                }
               
                return inputTotal;
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting edit total using 'getEditTotal({0})' : Ex:{1}",
                    editType, e.ToString());

                return 0;
            }
        }

        /// <summary>
        /// Writes a blank line and then one count line per edit type for the given source category.
        /// </summary>
        void showEditDetails(string categoryRptLabel, string sourceCategory)
        {
            tw.WriteLine("");
            string[] validItems = getValidEditTypes();

            // This loop reads validItems.Length directly, so it depends on getValidEditTypes
            // returning an array.
            for (int i = 0; i < validItems.Length; i++)
            {
                showEditDetails(categoryRptLabel, sourceCategory, validItems[i]);                
            }

        }

        /// <summary>
        /// Writes the count of one edit type applied to inputs from one source category. If no row
        /// exists, nothing is written; if the row's count is null, 0 is written. Exceptions are
        /// logged and leave the line out.
        /// </summary>
        void showEditDetails(string categoryRptLabel, string sourceCategory, string editType)
        {
            try
            {
                int inputEditTotal = 0;
                string[] keyFields = new string[] { "inputSourceDeviceCategory", "editType" };
                object[] key = new object[] { sourceCategory, editType };

                IBOFactory factory = getBOFactory();
                IRow row = (IRow)factory.GetBO("BRALAREN_InputEditTotal",
                    keyFields, key, true);
                if (row != null)
                {
                    if (row["inputEditTotal"] == null)
                        inputEditTotal = 0;
                    else 
                        inputEditTotal = (int)row["inputEditTotal"];

                    tw.WriteLine(base.AssembleLine2Col(base.translate(configHelper.GetLabelFor(editType)), inputEditTotal));
                }
                                      
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting edit per input total using 'showEditDetails({0},{1})' : Ex:{2}",
                    sourceCategory, editType, e.ToString());
            }            

        }		

        /// <summary>
        /// Lists each healthy printer with its label, serial number and hardware print count, under
        /// its own section title.
        /// </summary>
        void showHardwarePrinterPrintCounts(TextWriter tw)
        {
            printSectionSeperator(tw);
            tw.WriteLine(base.getTitleString(_TITLE_HARDWARE_PRINTER_PRINT_COUNTS));
            printSectionSeperator(tw);

            try
            {
                IDevice[] devs = DeviceManager.Instance.GetDevices(typeof(GenericPrinter));
                // Copies the device array into a typed GenericPrinter array. If any device cannot
                // be used as a GenericPrinter, the exception is caught below and logged, and the
                // printer lines are cut short.
                GenericPrinter[] printers = (GenericPrinter[])Array.CreateInstance(typeof(GenericPrinter), devs.Length);
                Array.Copy(devs, printers, printers.Length);

                // At this point we have printers
                foreach (IDevice printer in printers)
                {
                    string deviceName = printer.DeviceName;
                    // Each printer must also implement IHopPrinter, the interface that supplies
                    // the print count and serial number; if one does not, the cast throws and ends
                    // the whole section.
                    IHopPrinter prntr = (IHopPrinter)printer;

                    // The count is read before the health check, so it is read from unhealthy
                    // printers too; their lines are then skipped.
                    int counter = prntr.PrintCount;

                    if (printer.DeviceHealthy)
                    {
                        string col1 = base.translate(configHelper.GetLabelFor(deviceName)) + "(" + prntr.SerialNumber + ")";
                        string col2 = "";
                        // A count of 0 or less is printed as "Unknown"; for example, a healthy
                        // printer reporting 0 shows "Unknown" rather than 0.
                        if (counter <= 0)
                            col2 = "Unknown";
                        else
                            col2 = counter.ToString();
                        tw.WriteLine(base.AssembleLine2Col(col1, col2));
                    }
                }
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting hardware print counts : Ex:{0}", e.ToString());
            }
        }

        /// <summary>
        /// Prints the output total per product barcode, then a notice if deleted products exist.
        /// </summary>
        void showOutputByBarcode(TextWriter tw)
        {
            printSectionSeperator(tw);
            tw.WriteLine( base.getTitleString(_TITLE_OUTPUT_TOTAL_BY_BARCODE));
            printSectionSeperator(tw);

            try
            {
                // Empty key arrays ask the factory for the whole collection, without filtering.
                string[] keyFields = new string[] { };
                object[] key =  new object[] { };

                IBOFactory factory = getBOFactory();
                IRowCollectionBase coll;

                coll = (IRowCollectionBase)factory.GetBO("BRALAREN_OutputByBarcodeCollection", keyFields, key, true);
                displayCollectionOfBarcodeInfo(coll);

                coll = (IRowCollectionBase)factory.GetBO("BRALAREN_DeletedProductsCollection", keyFields, key, true);
      
                // Only whether any row exists matters here; the deleted products themselves are
                // not listed.
                if (coll.RowCount > 0)
                {
                    tw.WriteLine(" ");
                    tw.WriteLine(base.getTitleString(_DELETED_PRODUCTS_EXIST));
                }
                ((IBusinessObj)coll).Dispose();
            }
            catch (Exception e)
            {
                _log.LogErr("Exception getting output by barcode 'showOutputByBarcode()' : Ex:{0}",
                    e.ToString());
            }
        }

        /// <summary>
        /// Writes one three-column line per row: product name, copies, and the UPC barcode.
        /// </summary>
        private void displayCollectionOfBarcodeInfo(IRowCollectionBase coll)
        {
            IRow[] rows = coll.GetRows(true);
            if (rows != null)
            {
                if (rows.Length > 0)
                {
                    foreach (IRow r in rows)
                    {
                        string label = (string)r["altlabel"];
                        // The alternate label is used when it is non-empty; otherwise the row's
                        // label is used.
                        if (label == null || label.Equals(""))
                            label = (string)r["label"];

                        int copies = (int)r["copies"];
                        // Only a non-empty label goes through the override lookup; the result is
                        // then passed to TextDatabaseKey to get the printed name.
                        if (label != null && !label.Equals(""))
                            label = base.TextDatabaseKeyWithOverride(label);                            

                        string barcode = (string)r["upc"];
                        string sCopies = copies.ToString();

                        string productName = base.TextDatabaseKey(label);
                        // The bundle column read has its own try block, so a table without that
                        // column only logs an error and keeps the plain product name instead of
                        // ending the section.
                        try
                        {
                            string bundle = (string)r["bundleDesc"];
                            if (bundle != null && bundle.Length > 0)
                                productName += ": " + bundle;
                        }
                        catch (Exception e)
                        {
                            _log.LogErr("Exception while getting the bundle description, does the product table have a 'bundledescription' column?:{0}",
                                e.ToString());
                        }

                        tw.WriteLine(base.AssembleLine3Col(productName, sCopies, barcode));
                    }
                }
            }
        }

        #endregion

    }//end class
}
