/*
 * Builds the printed lines of a receipt for one order by mapping named template lines to handler
 * methods, each of which returns an ArrayList of line nodes. DoBeginComposeReceipt must run before
 * the handlers: it reads the order id from the block builder data, loads the order row into
 * _BOOrder, and sets the configuration and enabler flags that many handlers check. Handlers read
 * customer, product and order fields through GetBOString, GetBOInt and GetBOBool, which log read
 * failures and return an empty default instead of throwing. They turn text keys into localized
 * text through MediaSupport. Pricing lines, IsPriceIncluded and the item barcodes all read from
 * one PricingCalculator held in _PC, which InitPricingCalculator builds from a
 * DatabaseOrderAccessor for the same order id.
 */
using Velneto.PM.AppObjects;
using Velneto.PM.EnablerManagement;
using Velneto.PM.ReceiptBlockBuilders;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.MultiheadHelper;
using Velneto.RetailPlatform.Pricing;
using Velneto.RetailPlatform.ReceiptPrinting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Velneto.DPS.ReceiptBlockBuilders
{
    /// <summary>
    /// Description: Implements the Net2Retail format receipt.
    /// </summary>
    public class Net2RetailReceiptBlockBuilder : LineHandlerBlockBuilderBase
    {
        private LoggingHelper _log = new LoggingHelper("Net2RetailReceiptBlockBuilder");

        // block builder data
        private const string DATABASE_ORDER_ID = "database-orderid";
        /// <summary>
        /// A value of -1 means no order id has been read. InitPricingCalculator refuses to build
        /// pricing while the id is negative, so every pricing-dependent line then comes out empty
        /// or without prices.
        /// </summary>
        private int _orderId = -1;

        // access to the order for other printing fields
        private IBOFactory _BOFactory;
        /// <summary>
        /// Created by InitPricingCalculator together with _PC. BillableItemsN2RHandler also reads
        /// OrderCurrency from it, so it is only meaningful after a successful initialization.
        /// </summary>
        private DatabaseOrderAccessor _dbAccessor = null;
        /// <summary>
        /// The order row loaded in DoBeginComposeReceipt. If loading failed it stays null, and
        /// reads through the GetBO helpers then fall back to empty strings, 0 or false.
        /// </summary>
        private IRow _BOOrder = null;
        /// <summary>
        /// Shared by the pricing block, IsPriceIncluded, the invoice comments and the item
        /// barcodes. It is null until InitPricingCalculator succeeds and is set back to null when a
        /// later initialization fails.
        /// </summary>
        private PricingCalculator _PC = null;

        // receipt constants
        private const int LINE_MAX_WIDTH = 47;
        /// <summary>
        /// Caps the ordered-items list. With more distinct product names than this, 18 names are
        /// listed and a 19th "plus more" line replaces the rest. LINE_MAX_WIDTH above is the
        /// right-hand column that price, subtotal, tax and total lines are aligned to.
        /// </summary>
        private const int MAX_PRODUCT_LINES = 19;

        // configurable/enabled field values
        private bool _bTrackingBarcodeEnabled = false;
        /// <summary>
        /// These flags are set in DoBeginComposeReceipt. If that method throws before reaching
        /// them, they keep their current values, which start as false.
        /// </summary>
        private bool _bPickupTimeEnabled = false;
        private bool _bPaymentMethodEnabled = false;
        private bool _bCashierWarningOn = false;
        /// <summary>
        /// When true, GetPriceBlock prints only quantity and name for each line, and
        /// BillableItemsN2RHandler returns before any subtotal, tax or total line.
        /// </summary>
        private bool _bPaidOnlineItemsNoPrice = false;

        // barcode text constants
        private const string ITEM_BARCODE = "ItemBarcode";
        /// <summary>
        /// Used both as the line handler key and as the name passed to
        /// GetAlternateBarcodeAttributes. ITEM_BARCODE above plays the second role for line item
        /// barcodes.
        /// </summary>
        private const string ORDER_NUMBER_BARCODE = "OrderNumberBarcode";

        // enabler and status constants
        private const string PAID_ONLINE = "PaidOnLine";
        /// <summary>
        /// Names the enabler that hides item prices on paid-online orders and changes the subtotal
        /// and total rules. PAID_ONLINE above is the exact PaymentMethod value that IsPaidOnline
        /// compares against.
        /// </summary>
        private const string JALVAVIA_CANADA = "JalvaViaCanada";

        /// <summary>
        /// Takes no arguments. All per-order state is loaded later in DoBeginComposeReceipt.
        /// </summary>
        public Net2RetailReceiptBlockBuilder()
        {
        }

        /// <summary>
        /// Loads the per-order state that the line handlers share. The order id must be stored as a
        /// boxed int under DATABASE_ORDER_ID. A missing key or a value of another type throws; the
        /// exception is logged and _orderId, _BOOrder and the flags keep their previous values, so
        /// pricing handlers return nothing.
        /// </summary>
        protected override void DoBeginComposeReceipt()
        {
            try
            {
                _orderId = (int)_blockBuilderData[DATABASE_ORDER_ID];
                _BOFactory = new BOFactory();
                // The flag assignments below depend on this row, because IsPaidOnline reads
                // PaymentMethod from it. The order must therefore be loaded first.
                _BOOrder = (IRow)_BOFactory.GetBO("Order", _orderId);

                // determine values for configurable/enabled fields
                _barcodeFormatValue = (int)ReceiptSettingHelper.BarcodeMode;
                // Each setting defaults to false. A missing key therefore turns off the tracking
                // barcode, the pickup time and the payment method line.
                _bTrackingBarcodeEnabled = Cfg.GetBool("LMSetup\\Settings\\Current", "EnableTrackingLabelBarcode", false);
                _bPickupTimeEnabled = Cfg.GetBool("LMSetup\\Settings\\Current", "EnablePromisedTime", false);
                _bPaymentMethodEnabled = Cfg.GetBool("DPSLabelService\\SpecialInstructions", "N2RPayMethodOnTracking", false);
                // Both the cashier notice and the scan-all line need this enabler on and a
                // non-negative amount due.
                _bCashierWarningOn = EnablerManager.IsDeviceEnabled("TargetEnabler");
                // Items are shown without prices only when the JalvaViaCanada enabler is on and
                // the order's payment method is exactly "PaidOnLine".
                _bPaidOnlineItemsNoPrice = EnablerManager.IsDeviceEnabled(JALVAVIA_CANADA) && IsPaidOnline;
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred in DoBeginComposeReceipt() for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }
        }

        /// <summary>
        /// Registers the handlers after the base class registers its own. Names ending in Body
        /// reuse the handler of the plain name, so the same content can appear in two places of a
        /// layout. Each handler is called with the line name and returns the nodes to print for
        /// that line.
        /// </summary>
        protected override void AddLineHandlers()
        {
            base.AddLineHandlers();

            _lineHandlerDelegates.Add("BillableItemsN2R", new LineHandlerDelegate(BillableItemsN2RHandler));
            _lineHandlerDelegates.Add("CashierNotice", new LineHandlerDelegate(CashierNoticeHandler));
            _lineHandlerDelegates.Add("ExternalOrderNumber", new LineHandlerDelegate(ExternalOrderNumberHandler));
            _lineHandlerDelegates.Add("FinishingBlockHeader", new LineHandlerDelegate(FinishingBlockHeaderHandler));
            _lineHandlerDelegates.Add("FinishingInstructions", new LineHandlerDelegate(FinishingInstructionsHandler));
            _lineHandlerDelegates.Add("GuestName", new LineHandlerDelegate(GuestNameHandler));
            _lineHandlerDelegates.Add("GuestPhone", new LineHandlerDelegate(GuestPhoneHandler));
            _lineHandlerDelegates.Add("InputSource", new LineHandlerDelegate(InputSourceHandler));
            _lineHandlerDelegates.Add("InvoiceComments", new LineHandlerDelegate(InvoiceCommentsHandler));
            _lineHandlerDelegates.Add("NetBrand", new LineHandlerDelegate(NetBrandHandler));
            _lineHandlerDelegates.Add("NetBrandBody", new LineHandlerDelegate(NetBrandHandler));
            _lineHandlerDelegates.Add("NetPartnerParentOrderID", new LineHandlerDelegate(NetPartnerParentOrderIDHandler));
            _lineHandlerDelegates.Add("NetPartnerParentOrderIDBody", new LineHandlerDelegate(NetPartnerParentOrderIDHandler));
            _lineHandlerDelegates.Add("OrderBlockHeader", new LineHandlerDelegate(OrderBlockHeaderHandler));
            _lineHandlerDelegates.Add("OrderDate", new LineHandlerDelegate(OrderDateHandler));
            _lineHandlerDelegates.Add("OrderedItems", new LineHandlerDelegate(OrderedItemsHandler));
            _lineHandlerDelegates.Add("OrderId", new LineHandlerDelegate(OrderIdHandler));
            _lineHandlerDelegates.Add(ORDER_NUMBER_BARCODE, new LineHandlerDelegate(OrderNumberBarcodeHandler));
            _lineHandlerDelegates.Add("OrderTag", new LineHandlerDelegate(OrderTagHandler));
            _lineHandlerDelegates.Add("PaymentMethod", new LineHandlerDelegate(PaymentMethodHandler));
            _lineHandlerDelegates.Add("PaymentMethodBody", new LineHandlerDelegate(PaymentMethodHandler));
            _lineHandlerDelegates.Add("PriceNotIncluded", new LineHandlerDelegate(PriceNotIncludedHandler));
            _lineHandlerDelegates.Add("ProcessPackage", new LineHandlerDelegate(ProcessPackageHandler));
            _lineHandlerDelegates.Add("ReceiptSequenceID", new LineHandlerDelegate(ReceiptSequenceIDHandler));
            _lineHandlerDelegates.Add("Reprint", new LineHandlerDelegate(ReprintHandler));
            _lineHandlerDelegates.Add("ReprintBody", new LineHandlerDelegate(ReprintHandler));
            _lineHandlerDelegates.Add("ScanAll", new LineHandlerDelegate(ScanAllHandler));
            _lineHandlerDelegates.Add("ServiceLevel", new LineHandlerDelegate(ServiceLevelHandler));
            _lineHandlerDelegates.Add("SortName", new LineHandlerDelegate(SortNameHandler));
        }
  
        /// <summary>
        /// Builds the priced section in this order: item blocks for OrderValue, MediaAdjust and
        /// MediaTax lines, then a blank line, an optional subtotal, per-item tax lines, an optional
        /// total tax line and the order total. The pricing calculator is rebuilt on every call. An
        /// empty list is returned when that rebuild fails or the amount due is negative. An
        /// exception later on is logged, and the lines built so far are still returned.
        /// </summary>
        private ArrayList BillableItemsN2RHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            // make sure that the pricing calculator is initialized
            if (!InitPricingCalculator())
            {
                // InitPricingCalculator failed or no order id was read, so there is nothing to
                // price.
                return lines;
            }

            // determine whether to print pricing lines
            if (!IsPriceIncluded())
            {
                // Reached when the amount due is negative. PriceNotIncludedHandler prints the
                // matching notice in that case.
                return lines;
            }


            try
            {
                string strFullCurrencyName = "";
                string strCurrencyName = "";
                bool bCurrencyFound = false;
                // Looks for the configured currency key whose CurrencySymbol equals the order's
                // currency text, and takes the first match. Without a match, the default Currency
                // value under PricingSettingsValues is used as the name passed to every
                // FormatAmount call below.
                string[] currencies = Cfg.GetSubKeyNames("Pricing\\Currencies");
                foreach (string currencyKey in currencies)
                {
                    strFullCurrencyName = Cfg.GetString("Pricing\\Currencies\\" + currencyKey, "CurrencySymbol");
                    if (strFullCurrencyName != null && strFullCurrencyName.Length > 0 && strFullCurrencyName.Equals(_dbAccessor.OrderCurrency))
                    {
                        strCurrencyName = currencyKey;
                        bCurrencyFound = true;
                        break;
                    }
                }
                if (!bCurrencyFound)
                {
                    strCurrencyName = Cfg.GetString("PricingSettingsValues", "Currency");
                }

                // for net2retail the line items have already been expanded
                // order value, media adjustment, media tax
                bool bHasPricing = false;
                string strDisplayName = "";
                string strDisplayText = "";
                string strDuplexSKU = "";
                int nDisplayRepetitions = 0;
                decimal unitPrice = 0;
                decimal unitAmount = 0;
                decimal subtotalValue = 0;
                string strLine = " ";
                string strLabel = null;
                string strPrice = null;

                // order line items
                long productBlocks = this.GetPriceBlock(lines, strCurrencyName, eLineType.OrderValue, ref bHasPricing);
                // Each GetPriceBlock call appends its own lines and returns how many lines the
                // calculator reported for that type. bHasPricing becomes true if any line in the
                // three blocks has a non-zero amount. These counts decide below whether a subtotal
                // is considered.
                long mediaBlocks = this.GetPriceBlock(lines, strCurrencyName, eLineType.MediaAdjust, ref bHasPricing);
                long mediaTaxBlocks = this.GetPriceBlock(lines, strCurrencyName, eLineType.MediaTax, ref bHasPricing);

                // for JalvaViaCanada the entire order will not be placed on the label
                if (_bPaidOnlineItemsNoPrice)
                {
                    // Under the paid-online rule, the item lines above are all that is printed: no
                    // subtotal, tax or total.
                    return lines;
                }
                // A blank line separates the item blocks from the summary lines.
                lines.Add(this.CreateTextNode(""));
                // subtotal block
                decimal orderTotal = this.GetOrderTotal();
                // The OrderTax line count drives the tax loop, the zero-paid rule, the total tax
                // line and whether the total prints under the enabler.
                long productTaxBlocks = _PC.GetNumLineItems(eLineType.OrderTax);
                // Under the JalvaViaCanada enabler, an order with no tax lines counts as
                // zero-paid. It then always gets a subtotal line and never a total line.
                bool isZeroPaid = productTaxBlocks <= 0 && EnablerManager.IsDeviceEnabled(JALVAVIA_CANADA);
                // A subtotal is considered when there is more than one product line with pricing,
                // more than one media adjustment line, or a zero-paid order. For example, two
                // products at 3.15 and 2.00 give productBlocks 2 with bHasPricing true, so the
                // subtotal is read. A single product with no media adjustments skips this block.
                if ((bHasPricing && productBlocks > 1) || mediaBlocks > 1 || isZeroPaid)
                { 
                    subtotalValue = this.GetOrderSubTotal();
                    // The subtotal must not be negative and must either differ from the total or
                    // be followed by tax lines. For example, subtotal 5.15 with one tax line
                    // prints, while subtotal 5.15 equal to an untaxed total of 5.15 does not.
                    // Zero-paid orders print it in every case.
                    if ((subtotalValue >= 0 && (subtotalValue != orderTotal || productTaxBlocks > 0)) || isZeroPaid)
                    {
                        strLabel = MediaSupport.Instance.GetTextString("Receipt.Subtotal");
                        strPrice = null;
                        strPrice = PricingHelper.FormatAmount(subtotalValue, strCurrencyName, "FormatString");
                        strLine = strLabel + " " + strPrice;
                        // PadLeft right-aligns the label and amount so they end at column 47. Text
                        // already longer than that is left unchanged.
                        strLine = strLine.PadLeft(LINE_MAX_WIDTH);
                        lines.Add(this.CreateTextNode(strLine));
                        lines.Add(this.CreateTextNode(""));
                    }
                }

                // Prints one line per OrderTax item and skips items with a negative amount. A
                // blank line follows the last index whether or not that item printed.
                for (int nIndex = 0; nIndex < productTaxBlocks; nIndex++)
                {
                    _PC.GetLineItem(eLineType.OrderTax, nIndex,
                        ref strDisplayName,
                        ref strDisplayText,
                        ref strDuplexSKU,
                        ref nDisplayRepetitions,
                        ref unitPrice,
                        ref unitAmount,
                        ref subtotalValue);

                    if (subtotalValue >= 0)
                    {
                        string allTaxRates = null;
                        // add the tax rates
                        if (unitPrice > 0)
                        {
                            // unitPrice is treated as a fraction and turned into a percentage with
                            // surrounding zeros trimmed. For example, 0.0725 times 100 gives
                            // 7.2500, trimming gives 7.25, and the line reads "<label> 7.25% -
                            // <amount>". If trimming leaves a trailing dot, as 5.00 becoming "5.",
                            // the dot is removed as well.
                            allTaxRates = (unitPrice * 100).ToString().Trim(new char[] { '0' });
                            if (allTaxRates.LastIndexOf('.') == (allTaxRates.Length - 1))
                            {
                                allTaxRates = allTaxRates.TrimEnd(new char[] { '.' });
                            }
                            allTaxRates += "% -";
                        }

                        strLabel = null;
                        strLabel = strDisplayText;
                        strPrice = null;
                        strPrice = PricingHelper.FormatAmount(subtotalValue, strCurrencyName, "FormatString");
                        // The rate text appears only for a positive rate. Zero-rate tax items show
                        // just the label and amount.
                        strLine = strLabel + " " + (unitPrice > 0 ? allTaxRates + " " : "") + strPrice;
                        strLine = strLine.PadLeft(LINE_MAX_WIDTH);
                        lines.Add(this.CreateTextNode(strLine));
                    }
                    if (nIndex == productTaxBlocks - 1)
                    {
                        lines.Add(this.CreateTextNode(""));
                    }
                }

                // The total tax line is considered only when more than one OrderTax line exists.
                // It then prints only if the first TotalTax amount is above zero.
                if (productTaxBlocks > 1)
                {
                    long totalTaxBlocks = _PC.GetNumLineItems(eLineType.TotalTax);
                    if (totalTaxBlocks > 0)
                    {

                        // Only the first TotalTax line is read. Its amount is left in
                        // subtotalValue for the check below.
                        _PC.GetLineItem(eLineType.TotalTax, 0,
                            ref strDisplayName,
                            ref strDisplayText,
                            ref strDuplexSKU,
                            ref nDisplayRepetitions,
                            ref unitPrice,
                            ref unitAmount,
                            ref subtotalValue);

                        // print the total tax line only if the tax amount
                        // is greater than zero
                        if (subtotalValue > 0)
                        {
                            strLabel = MediaSupport.Instance.GetTextString("Receipt.TotalTax");
                            strPrice = null;
                            strPrice = PricingHelper.FormatAmount(subtotalValue, strCurrencyName, "FormatString");
                            strLine = strLabel + " " + strPrice;
                            strLine = strLine.PadLeft(LINE_MAX_WIDTH);
                            lines.Add(this.CreateTextNode(strLine));
                            lines.Add(this.CreateTextNode(""));
                        }
                    }
                }
                // Under JalvaViaCanada the total line needs at least one tax line. Every other
                // store prints the total whenever it is not negative.
                if (!EnablerManager.IsDeviceEnabled(JALVAVIA_CANADA) || productTaxBlocks > 0)
                {
                    // A negative total is never printed, whichever branch led here.
                    if (orderTotal >= 0)
                    {
                        strLabel = MediaSupport.Instance.GetTextString("Receipt.Total");
                        strPrice = null;
                        strPrice = PricingHelper.FormatAmount(orderTotal, strCurrencyName, "FormatString");
                        strLine = strLabel + " " + strPrice;
                        strLine = strLine.PadLeft(LINE_MAX_WIDTH);
                        lines.Add(this.CreateTextNode(strLine));
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the pricing data for order {0}. {1}", _orderId, exp.ToString());
            }

            return lines;
        }

        /// <summary>
        /// Prints the cashier notice only when the cashier-warning enabler is on and
        /// IsPriceIncluded is true. IsPriceIncluded builds the calculator if no earlier handler
        /// has.
        /// </summary>
        private ArrayList CashierNoticeHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            if (_bCashierWarningOn && IsPriceIncluded())
            {
                lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.CashierNotice")));
            }
            return lines;
        }

        /// <summary>
        /// Prints the ExternalOrderNumber field exactly as stored. Nothing is printed when the
        /// field is empty or cannot be read.
        /// </summary>
        private ArrayList ExternalOrderNumberHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strExternalNumber = GetBOString(_BOOrder, "ExternalOrderNumber");

            if (strExternalNumber.Length > 0)
            {
                lines.Add(this.CreateTextNode(strExternalNumber));
            }
            return lines;
        }

        /// <summary>
        /// Always returns the single localized heading for the finishing instructions section.
        /// </summary>
        private ArrayList FinishingBlockHeaderHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.FinishingInstructions_24charMax")));
            return lines;
        }

        /// <summary>
        /// For each product row with a fulfilled product identifier and at least one finishing
        /// instruction, prints the product's localized name followed by its instructions.
        /// GetFinishingInstructions returns null for products without instructions, so those are
        /// skipped entirely. Any error while walking the products is logged, and the lines gathered
        /// so far are returned.
        /// </summary>
        private ArrayList FinishingInstructionsHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            bool bAddInstructions = false;

            try
            {
                IRowCollection products = (IRowCollection)_BOOrder.GetChild("ProductCollection");
                IRow[] baseProductIds = products.GetRows(true);

                foreach (IRow basePropductid in baseProductIds)
                {
                    string strProductName = GetBOString(basePropductid, "FulfilledProductIdentifier");
                    if (strProductName.Length != 0)
                    {
                        string sFulfilledProductName = MediaSupport.Instance.GetTextString(strProductName);
                        ArrayList listFulfilledInstructions = GetFinishingInstructions(basePropductid);
                        if (listFulfilledInstructions != null)
                        {
                            // bAddInstructions records that a product has already been printed.
                            // The blank separator therefore goes between products and never before
                            // the first one.
                            if (bAddInstructions)
                            {
                                lines.Add(this.CreateTextNode(""));
                            }
                            lines.Add(this.CreateTextNode(sFulfilledProductName));
                            bAddInstructions = true;

                            foreach (string strInstruction in listFulfilledInstructions)
                            {
                                // Instruction strings already start with four spaces from
                                // GetFinishingInstructions. The three added here indent them
                                // further under the product name. Each string becomes one or more
                                // text nodes in the current line format.
                                TextLineNode[] textNodes = this.CreateTextNodes(this._textLineAttributes._format, "   " + strInstruction);
                                lines.AddRange(textNodes);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting finishing instructions from BO database for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }

            return lines;
        }

        /// <summary>
        /// Prints the name as "Last;First". The semicolon appears only when both parts are present;
        /// if one is missing, only the other is printed. A line is always added, and it is empty
        /// when the customer row cannot be read.
        /// </summary>
        private ArrayList GuestNameHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string guestName = "";

            try
            {
                // get first and last name
                IRow customer = (IRow)_BOOrder.GetChild("Customer");
                guestName = GetBOString(customer, "lastName");

                string strFirstName = GetBOString(customer, "firstName");

                if (guestName.Length > 0 && strFirstName.Length > 0)
                {
                    guestName += ";";
                }
                guestName += strFirstName;
            }
            catch (Exception)
            {
                guestName = "";
            }

            lines.Add(this.CreateTextNode(guestName));
            return lines;
        }

        /// <summary>
        /// Prints the customer's phone1 field. It always adds one line, which is empty when the
        /// number cannot be read.
        /// </summary>
        private ArrayList GuestPhoneHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strPhoneNumber = "";

            try
            {
                // get phone number
                IRow customer = (IRow)_BOOrder.GetChild("Customer");
                strPhoneNumber = GetBOString(customer, "phone1");
            }
            catch (Exception)
            {
                strPhoneNumber = "";
            }

            lines.Add(this.CreateTextNode(strPhoneNumber));
            return lines;
        }

        /// <summary>
        /// Prints the configured text for the order's input source followed by the order source
        /// from GetOrderSource. The integer field is used as the value name under
        /// DPSLabelService\InputSource. A mapped value of "none" counts as unmapped. A mapped value
        /// gives "&lt;localized text&gt;, &lt;source&gt;"; an unmapped one prints the source alone.
        /// </summary>
        private ArrayList InputSourceHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strInputSource = "";

            // some special handling with the multihead
            // determine the originating slot
            int nInputsourceValue = GetBOInt(_BOOrder, "inputsource");
            string strInputSourceValue = Cfg.GetString("DPSLabelService\\InputSource", nInputsourceValue.ToString());

            if (strInputSourceValue.Equals("none"))
            {
                strInputSourceValue = "";
            }
            // GetOrderSource looks the order up again by id and returns a single space if that
            // fails. The line is then just that space when no input source is mapped.
            string strOrderSource = GetOrderSource(_orderId.ToString());

            if (strInputSourceValue.Length > 0)
            {
                strInputSource = MediaSupport.Instance.GetTextString(strInputSourceValue) + ", " + strOrderSource;
            }
            else
            {
                strInputSource = strOrderSource;
            }

            lines.Add(this.CreateTextNode(strInputSource));

            return lines;
        }

        /// <summary>
        /// Localizes each invoice comment from the pricing calculator as a text key and prints it,
        /// building the calculator first if needed. With no comments it returns null rather than an
        /// empty list. When initialization fails it returns an empty list; after an exception, the
        /// lines added so far are returned.
        /// </summary>
        private ArrayList InvoiceCommentsHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strComment = "";

            try
            {
                // Reuses a calculator already built by an earlier handler, such as
                // BillableItemsN2RHandler, instead of building a new one.
                if (_PC == null)
                {
                    if (!InitPricingCalculator())
                    {
                        return lines;
                    }
                }

                if (_PC.InvoiceComments != null && _PC.InvoiceComments.Length > 0)
                {
                    foreach (string invoiceComment in _PC.InvoiceComments)
                    {
                        strComment = MediaSupport.Instance.GetTextString(invoiceComment);
                        lines.Add(this.CreateTextNode(strComment));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occured while getting invoice comments for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }
            return lines;
        }

        /// <summary>
        /// Serves both NetBrand and NetBrandBody. It prints the raw NetBrand field when it is set
        /// and nothing otherwise.
        /// </summary>
        private ArrayList NetBrandHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            string netBrand = GetBOString(_BOOrder, "NetBrand");
       
            if (netBrand.Length > 0)
            {
                lines.Add(this.CreateTextNode(netBrand));
            }

            return lines;
        }

        /// <summary>
        /// A non-empty parent order id marks this order as split. Only the localized split-order
        /// text is printed; the id itself never appears.
        /// </summary>
        private ArrayList NetPartnerParentOrderIDHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
   
            string sPPOid = GetBOString(_BOOrder, "NetPartnerParentOrderID");
            
            if (sPPOid != null && sPPOid.Length > 0)
            {
                lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.SplitOrder")));
            }

            return lines;
        }

        /// <summary>
        /// Prints the localized pickup time when that feature is enabled and a usable time1 value
        /// exists. Otherwise it prints the fixed order-info heading text. Times before the year
        /// 2000, and values that cannot be read as a DateTime, count as unset. DateTime(0) is the
        /// unset marker here.
        /// </summary>
        private ArrayList OrderBlockHeaderHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strPickupTime = "";

            // check whether the printer should display pickup
            // time instead of cycling with order date

            // determine whether to print pickup time information
            if (_bPickupTimeEnabled)
            {
                // check if the pickup time is set
                DateTime dtPickupTime = new DateTime(0);
                try
                {
                    dtPickupTime = (DateTime)_BOOrder["time1"];
                    if (dtPickupTime < new DateTime(2000, 1, 1))
                    {
                        dtPickupTime = new DateTime(0);
                    }
                }
                catch (Exception exp)
                {
                    // A read failure is logged at info level only. The time stays unset, so the
                    // heading text is used.
                    _log.LogInfo("Exception occurred while getting the pickup time for order {0}. {1}", _orderId, exp.ToString());
                }
                if (dtPickupTime != new DateTime(0))
                {
                    strPickupTime = GetLocalizedTime(dtPickupTime);
                }
            }

            if (strPickupTime.Length <= 0)
            {
                strPickupTime = MediaSupport.Instance.GetTextString("Label.Printer.OrderInfo_24charMax");
            }
            lines.Add(this.CreateTextNode(strPickupTime));

            return lines;
        }

        /// <summary>
        /// Prints the localized creation time of the order. If the created field is missing or not
        /// a DateTime, the current time is printed instead.
        /// </summary>
        private ArrayList OrderDateHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strOrderDate = "";

            DateTime dtCreated = new DateTime(0);
            try
            {
                dtCreated = (DateTime)_BOOrder["created"];
            }
            catch (Exception exp)
            {
                dtCreated = DateTime.Now;
                _log.LogInfo("Exception occurred while getting the date/time the order {0} was created. {1}", _orderId, exp.ToString());
            }

            strOrderDate = GetLocalizedTime(dtCreated);
            lines.Add(this.CreateTextNode(strOrderDate));

            return lines;
        }

        /// <summary>
        /// Turns each "copies - name" entry from GetOrderedProducts into text nodes in the current
        /// line format. The result is empty when reading the products failed.
        /// </summary>
        private ArrayList OrderedItemsHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            List<string> orderList = GetOrderedProducts();
            foreach (string orderItem in orderList)
            {
                TextLineNode[] textNodes = this.CreateTextNodes(this._textLineAttributes._format, orderItem);
                lines.AddRange(textNodes);
            }

            return lines;
        }

        /// <summary>
        /// Prints "&lt;order number label&gt; &lt;ordernumber&gt;". The common error text takes the
        /// number's place when the field is empty or unreadable.
        /// </summary>
        private ArrayList OrderIdHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strOrderId = "";

            // get the order number field from the Order object
            strOrderId = GetBOString(_BOOrder, "ordernumber");
            if (strOrderId.Length == 0)
            {
                strOrderId = MediaSupport.Instance.GetTextString("Common.Error");
            }

            string strOrderLabel = MediaSupport.Instance.GetTextString("FormPreviewOrder.lblOrderNumber");
            lines.Add(this.CreateTextNode(strOrderLabel + " " + strOrderId));

            return lines;
        }

        /// <summary>
        /// Adds a Code 128 barcode of the order number when the tracking barcode setting is on.
        /// Nothing is added when the order number is empty, or when building the barcode throws;
        /// the exception is logged.
        /// </summary>
        private ArrayList OrderNumberBarcodeHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            try
            {
                // determine whether the barcode should be printed
                if (_bTrackingBarcodeEnabled)
                {
                    string strOrderId = GetBOString(_BOOrder, "ordernumber");

                    // ensure that the order number exists
                    if (strOrderId == null || strOrderId.Length == 0)
                    {
                        return lines;
                    }

                    // add zero padding to ensure that the barcode is ten characters in length
                    string strActualValue = strOrderId;
                    // The prefix begins with the length of the order number and is padded with
                    // zeros to ten minus that length, so prefix and number together make ten
                    // characters. For "12345", "5" is padded to "50000", giving "5000012345". A
                    // number of ten or more characters gets only its length as prefix, for example
                    // "10" before a ten-character number.
                    string strBarcodeValue = strOrderId.Length.ToString();

                    if (strOrderId.Length < 10)
                    {
                        strBarcodeValue = strBarcodeValue.PadRight(10 - strOrderId.Length, '0');
                    }
                    strBarcodeValue += strActualValue;

                    BarcodeLineAttributes barCodeAttributes = GetAlternateBarcodeAttributes(ORDER_NUMBER_BARCODE);
                    Code128LineNode barcodeLine = new Code128LineNode(barCodeAttributes, strBarcodeValue, false);
                    if (barcodeLine != null)
                    {
                        lines.Add(barcodeLine);
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the order number barcode for order {0}. {1}", _orderId, exp.ToString());
            }

            return lines;
        }

        /// <summary>
        /// Always prints the single localized order-date tag text.
        /// </summary>
        private ArrayList OrderTagHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            
            string orderTag = MediaSupport.Instance.GetTextString("Label.Printer.OrderDate_12charMax");
            lines.Add(this.CreateTextNode(orderTag));
            
            return lines;
        }

        /// <summary>
        /// When the payment method setting is on, prints the PaymentMethod field. The stored value
        /// is treated as a text key and localized. An empty value prints nothing.
        /// </summary>
        private ArrayList PaymentMethodHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            // determine whether the payment method should be shown on the tracking label
            if (_bPaymentMethodEnabled)
            {
                string paymentMethodName = GetBOString(_BOOrder, "PaymentMethod");
                if (paymentMethodName.Length > 0)
                {
                    lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString(paymentMethodName)));
                }
            }
            return lines;
        }

        /// <summary>
        /// Prints the notice exactly when IsPriceIncluded is false, which happens when the amount
        /// due is negative or the calculator cannot be built. It mirrors the early return in
        /// BillableItemsN2RHandler.
        /// </summary>
        private ArrayList PriceNotIncludedHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            if (!IsPriceIncluded())
            {
                lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.PriceNotIncluded")));
            }
           
            return lines;
        }

        /// <summary>
        /// Maps picturepackageid through the DPSLabelService\ProcessPackage configuration. A
        /// mapping of "none" or an empty one prints nothing; otherwise the mapped key's localized
        /// text is printed. An unreadable field reads as 0, so the value name "0" is looked up.
        /// </summary>
        private ArrayList ProcessPackageHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strProcessPackageText = "";

            // get the picture package id field from the Order object
            int nPackageValue = GetBOInt(_BOOrder, "picturepackageid");
            string processPackageValue = Cfg.GetString("DPSLabelService\\ProcessPackage", nPackageValue.ToString());

            if (processPackageValue.Equals("none"))
            {
                processPackageValue = "";
            }

            if (processPackageValue.Length > 0)
            {
                strProcessPackageText = MediaSupport.Instance.GetTextString(processPackageValue);
                lines.Add(this.CreateTextNode(strProcessPackageText));
            }

            return lines;
        }

        /// <summary>
        /// _numberOfPages is treated as the last zero-based page index. With _numberOfPages 2 and
        /// _currentPage 0, the line reads "1 &lt;Of text&gt; 3". A single-page receipt, where it is
        /// 0, gets no line at all.
        /// </summary>
        private ArrayList ReceiptSequenceIDHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            if (this._numberOfPages > 0)
            {
                lines.AddRange(this.CreateTextNodes(this._textLineAttributes._format, (this._currentPage + 1) + " " + MediaSupport.Instance.GetTextString("Receipt.Of") + " " + (this._numberOfPages + 1)));
            }

            return lines;
        }

        /// <summary>
        /// Adds the reprint text only when NetReprint is true. A missing or non-boolean field
        /// counts as false.
        /// </summary>
        private ArrayList ReprintHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
 
            // check if the order is a re-print and add Reprint line
            bool bReprint = GetBOBool(_BOOrder, "NetReprint");
            if (bReprint)
            {
                lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.Reprint")));
            }
            return lines;
        }

        /// <summary>
        /// Uses the same condition as CashierNoticeHandler. It adds the scan-all text followed by a
        /// blank line.
        /// </summary>
        private ArrayList ScanAllHandler(string lineName)
        {
            ArrayList lines = new ArrayList();

            if (_bCashierWarningOn && IsPriceIncluded())
            {
                lines.Add(this.CreateTextNode(MediaSupport.Instance.GetTextString("Label.Printer.ScanAll")));
                lines.Add(this.CreateTextNode(""));
            }

            return lines;
        }

        /// <summary>
        /// Maps prioritylevel through the DPSLabelService\PriorityLevel configuration. Unlike
        /// ProcessPackageHandler, it always adds a line, which is empty when there is no mapping or
        /// the mapping is "none".
        /// </summary>
        private ArrayList ServiceLevelHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string strServiceLevel = "";

            // get the priority level field from the Order object
            int nPriorityValue = GetBOInt(_BOOrder, "prioritylevel");
            string strPriorityValue = Cfg.GetString("DPSLabelService\\PriorityLevel", nPriorityValue.ToString());

            if (strPriorityValue.Equals("none"))
            {
                strPriorityValue = "";
            }
            if (strPriorityValue.Length > 0)
            {
                strServiceLevel = MediaSupport.Instance.GetTextString(strPriorityValue);
            }

            lines.Add(this.CreateTextNode(strServiceLevel));
            return lines;
        }

        /// <summary>
        /// Prints the customer's last name in upper case. The fixed localized "none" text is
        /// printed instead when the name is empty or the customer row cannot be read.
        /// </summary>
        private ArrayList SortNameHandler(string lineName)
        {
            ArrayList lines = new ArrayList();
            string lastName = "";
            try
            {
                IRow customer = (IRow)_BOOrder.GetChild("Customer");
                lastName = GetBOString(customer, "lastName").ToUpper();
            }
            catch (Exception)
            {
                lastName = "";
            }
            if (lastName == null || lastName.Length <= 0)
            {
                lastName = MediaSupport.Instance.GetTextString("Label.Printer.None_12charMax");
            }
            lines.Add(this.CreateTextNode(lastName));
            return lines;
        }

        /// <summary>
        /// Reads a string field and returns an empty string, never null. This covers a null value,
        /// a field that cannot be read, a value that is not a string, and a null row. Failures are
        /// logged at info level with the field name and order id.
        /// </summary>
        private string GetBOString(IRow row, string strField)
        {
            string strValue = "";
            try
            {
                strValue = (string)row[strField];
                if (strValue == null)
                {
                    strValue = "";
                }
            }
            catch (Exception exp)
            {
                _log.LogInfo("Exception occurred while getting the BO field {0} for order {1}. {2}", strField, _orderId.ToString(), exp.ToString());
                strValue = "";
            }
            return strValue;
        }

        /// <summary>
        /// Returns 0 when the field is missing or null, when the value is not a boxed int, or when
        /// the row is null. Callers that map the value through configuration then look up the value
        /// name "0".
        /// </summary>
        private int GetBOInt(IRow row, string strField)
        {
            int nValue = 0;
            try
            {
                nValue = (int)row[strField];
            }
            catch (Exception exp)
            {
                _log.LogInfo("Exception occurred while getting the BO field {0} for order {1}. {2}", strField, _orderId.ToString(), exp.ToString());
                nValue = 0;
            }
            return nValue;
        }

        /// <summary>
        /// Returns false when the field cannot be read as a boxed bool, including when the value is
        /// null or the row is null.
        /// </summary>
        private bool GetBOBool(IRow row, string strField)
        {
            bool bValue = false;
            try
            {
                bValue = (bool)row[strField];
            }
            catch (Exception exp)
            {
                _log.LogInfo("Exception occurred while getting the BO field {0} for order {1}. {2}", strField, _orderId.ToString(), exp.ToString());
            }
            return bValue;
        }

        /// <summary>
        /// Returns one string per finishing instruction row, formatted as four spaces followed by
        /// "localizedname : localizedvalue". A row that cannot be read is logged and skipped. If
        /// the collection cannot be read, or no instruction was collected, the result is null, so
        /// callers test for null rather than for an empty list.
        /// </summary>
        private ArrayList GetFinishingInstructions(IRow product)
        {
            ArrayList listFinishInstructions = new ArrayList();

            try
            {
                IRowCollectionWithMandatoryFields instructions = (IRowCollectionWithMandatoryFields)product.GetChild("FinishingInstructionsCollection");
                IRow[] finInstructionIds = instructions.GetRows(true);

                // get the values from each line field and return the instructions
                if (finInstructionIds.Length > 0)
                {
                    foreach (IRow finInstruction in finInstructionIds)
                    {
                        try
                        {
                            string strName = (string)finInstruction["localizedname"];
                            string strValue = (string)finInstruction["localizedvalue"];
                            string strText = strName + " : " + strValue;

                            if (strText.Length > 0)
                            {
                                listFinishInstructions.Add("    " + strText);
                            }
                        }
                        catch (Exception exp)
                        {
                            _log.LogErr("Exception occurred while getting values of a finishing instruction line from BO database for order {0}. {1}", _orderId.ToString(), exp.ToString());
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting finishing instructions from BO database for order {0}. {1}", _orderId.ToString(), exp.ToString());
                listFinishInstructions = null;
            }

            if (listFinishInstructions != null && listFinishInstructions.Count == 0)
            {
                listFinishInstructions = null;
            }
            return listFinishInstructions;
        }

        /// <summary>
        /// Formats a date and time with the culture configured for the current language. The
        /// culture code defaults to en-US when the language entry has none. As a side effect it
        /// sets CurrentLanguage on the shared MediaSupport instance from configuration. On any
        /// failure it falls back to the fixed pattern "hh:mm tt M/d/yy".
        /// </summary>
        private string GetLocalizedTime(DateTime dtDateTime)
        {
            string strLocalizedDateTime = "";
            try
            {
                // get the current language
                string sCurrentLanguage = Cfg.GetString("Localization\\Language",
                                            "Current Language",
                                            "Language Not Set");


                // load the corresponding language
                MediaSupport.Instance.CurrentLanguage = sCurrentLanguage;

                // the current culture
                string sCurrentCultureString = Cfg.GetString("Languages\\" + sCurrentLanguage,
                    "CultureCode", "en-US");

                TypeConverter DateTimeConverter = new DateTimeConverter();

                // Passing a culture with a null context makes the converter format the value with
                // that culture's date and time patterns.
                strLocalizedDateTime = DateTimeConverter.ConvertToString(null,
                    CultureInfo.CreateSpecificCulture(sCurrentCultureString), dtDateTime);
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while localizing a date/time string using the current culture. {0}", exp.ToString());
                strLocalizedDateTime = dtDateTime.ToString("hh:mm tt M/d/yy");
            }

            return strLocalizedDateTime;
        }

        /// <summary>
        /// Describes where an order came from, checking in this order: the originatingclient text
        /// key, the DPS slot or slot 0, the Net2Retail flag, and finally the kiosk text with the
        /// slot number substituted. If any step throws, the error is logged and a single space is
        /// returned.
        /// </summary>
        private string GetOrderSource(string strOrderid)
        {
            string sSource = " ";
            try
            {
                uint rOriginatingSlot;
                string rDBName;

                // The slot returned for this id chooses the database the order is read from. The
                // same slot number also feeds the source checks below.
                MultiheadHelper.GetSlotInfoFromBoId(int.Parse(strOrderid),
                                                        out rOriginatingSlot,
                                                        out rDBName);


                IBOFactory boFactory = new BOFactory(MultiheadHelper.GetDatabaseName(rOriginatingSlot));
                IRow BO = (IRow)boFactory.GetBO("Order", Convert.ToInt32(strOrderid));


                // A non-empty originatingclient wins over every slot-based rule. Its value is
                // localized as a text key.
                if (BO["originatingclient"] != null && BO["originatingclient"].ToString().Length > 0)
                {
                    sSource = MediaSupport.Instance.GetTextString(BO["originatingclient"].ToString());
                }
                else if (MultiheadHelper.DPSSlot == rOriginatingSlot || rOriginatingSlot == 0)
                {
                    sSource = MediaSupport.Instance.GetTextString("APEX");
                }
                else if ((bool)BO["Net2Retail"])
                {
                    sSource = MediaSupport.Instance.GetTextString("OrderDetails.Net2RetailOrder");
                }
                else
                {
                    sSource = MediaSupport.Instance.GetTextStringSubst("OrderDetails.KioskOrder", new string[] { rOriginatingSlot.ToString() });
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the order source for order {0}. {1}", strOrderid, exp.ToString());
            }
            return sSource;
        }

        /// <summary>
        /// Builds "copies - name" strings for the order's products. It drops order summary products
        /// and configured skip entries, and merges rows whose localized names are equal by summing
        /// their numberOfCopies. The list is cut to MAX_PRODUCT_LINES lines with a "plus more" line
        /// when there are more names. Any error clears the list, so no partial product list is
        /// printed.
        /// </summary>
        private List<string> GetOrderedProducts()
        {
            string sTemp;
            string sTempMN;
            List<string> orderList = new List<string>();
            Dictionary<string, int> productList = new Dictionary<string, int>();
            string[] sProductsToFilter = new string[0];

            try
            {
                // The subkey names under SkipProducts are the product identifiers to leave out. If
                // reading them fails, the array stays empty and only the order summary filter
                // applies.
                sProductsToFilter = Cfg.GetSubKeyNames("DPSLabelService\\SkipProducts");
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the list of products to filter out of the tracking label from configuration. {0}", exp.ToString());
            }

            try
            {
                // BO calls to order data
                // product collection for name, quantity and price
                IRowCollection products = (IRowCollection)this._BOOrder.GetChild("ProductCollection");
                IRow[] baseProductIds = products.GetRows(true);

                // list the ordered products in a list of strings
                // ('x' 'product name' '$total')

                foreach (IRow baseProductId in baseProductIds)
                {
                    string productName = GetBOString(baseProductId, "fulfilledproductidentifier");

                    if (productName != null)
                    {
                        // Two filters apply: any identifier containing OrderSummary in any letter
                        // case, and exact, case-sensitive matches with the configured skip names.
                        bool bFiltered = false;

                        // filter out order summary products by default
                        if (Regex.IsMatch(productName, "OrderSummary", RegexOptions.IgnoreCase))
                        {
                            bFiltered = true;
                        }
                        // filter out additional configured products
                        foreach (string sProductToFilter in sProductsToFilter)
                        {
                            if (productName.Equals(sProductToFilter))
                            {
                                bFiltered = true;
                                break;
                            }
                        }

                        // add the product to the label if none of the filters were matched
                        if (!bFiltered)
                        {
                            // If the text lookup returns its key unchanged, the name is treated as
                            // unresolved, and a second key from ProductNameHelper is tried. The
                            // result of that second lookup is used as is.
                            sTempMN = MediaSupport.Instance.GetMetricOrEnglishKey(productName);
                            sTemp = MediaSupport.Instance.GetTextString(sTempMN);

                            if (sTemp.Equals(sTempMN))
                            {
                                sTempMN = new ProductNameHelper().ProductMetricNameKey(productName);
                                sTemp = MediaSupport.Instance.GetTextString(sTempMN);
                            }
                            // Rows are merged by their displayed name. For example, two rows of
                            // the same name with 2 and 3 copies become one entry of 5. A
                            // numberOfCopies value that is not a boxed int throws and empties the
                            // whole list.
                            if (productList.ContainsKey(sTemp))
                            {
                                int nTempCopies = productList[sTemp] + (int)baseProductId["numberOfCopies"];
                                productList[sTemp] = nTempCopies;
                            }
                            else
                            {
                                productList.Add(sTemp, (int)baseProductId["numberOfCopies"]);
                            }
                        }
                    }
                }

                foreach (KeyValuePair<string, int> product in productList)
                {
                    // With 25 distinct names, 18 entries are added, the next iteration adds the
                    // plus-more text and stops, giving 19 lines. With exactly 19 names, all 19 are
                    // listed because the count does not exceed the cap.
                    if (orderList.Count >= MAX_PRODUCT_LINES - 1 && productList.Count > MAX_PRODUCT_LINES)
                    {
                        orderList.Add(MediaSupport.Instance.GetTextString("Label.Printer.PlusMore_33charMax"));
                        break;
                    }
                    // Produces lines like "5 - <localized name>".
                    orderList.Add(product.Value + " - " + product.Key);
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the list of ordered products for order {0}. {1}", _orderId.ToString(), exp.ToString());
                orderList.Clear();
            }

            return orderList;
        }


        /// <summary>
        /// Reads the first AmountDue line and reports whether its amount is not negative. It builds
        /// the calculator only when none exists and returns false if that fails. If reading the
        /// line throws, the amount stays 0 and the result is true. For example, an amount due of
        /// -5.00 returns false and hides prices, while 0.00 returns true.
        /// </summary>
        private bool IsPriceIncluded()
        {
            string strDisplayName = "";
            string strDisplayText = "";
            string strDuplexSKU = "";
            int nDisplayRepetitions = 0;
            decimal unitPrice = 0;
            decimal unitAmount = 0;
            decimal subtotalValue = 0;

            try
            {
                if (_PC == null)
                {
                    if (!InitPricingCalculator())
                    {
                        return false;
                    }
                }
                _PC.GetLineItem(eLineType.AmountDue, 0,
                        ref strDisplayName,
                        ref strDisplayText,
                        ref strDuplexSKU,
                        ref nDisplayRepetitions,
                        ref unitPrice,
                        ref unitAmount,
                        ref subtotalValue);
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occured while determining the amount due for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }

            return subtotalValue >= 0;
        }

        /// <summary>
        /// Collects the FulfilledProductIdentifier of each product row of the given order.
        /// Unreadable fields come back as empty strings. If the collection cannot be read, the
        /// identifiers gathered so far are returned.
        /// </summary>
        private List<string> GetProductIds(IRow order)
        {
            List<string> productIds = new List<string>();
            try
            {
                IRowCollection productCollection = (IRowCollection)order.GetChild("ProductCollection");
                IRow[] productIdrows = productCollection.GetRows(true);

                foreach (IRow productIdRow in productIdrows)
                {
                    string productName = GetBOString(productIdRow, "FulfilledProductIdentifier");
                    if (productName != null)
                    {
                        productIds.Add(productName);
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the list of products in order {0}. {1}", order.Id, exp.ToString());
            }

            return productIds;
        }

        /// <summary>
        /// Builds a new calculator for _orderId, replacing any earlier one. It works in currency
        /// mode with two decimal places, with prices excluding tax and without taxing everything.
        /// It then loads the order's current-stage data through a new DatabaseOrderAccessor. It
        /// returns false without building anything when no order id has been read. On an exception
        /// it logs, clears _PC and returns false.
        /// </summary>
        private bool InitPricingCalculator()
        {
            if (_orderId < 0)
            {
                return false;
            }
            try
            {
                this._PC = new PricingCalculator();
                this._PC.CurrencyMode = eCurrencyMode.Currency;
                this._PC.DoNotTaxWhenCurrencyModeIsUnits = true;
                this._PC.DecimalPlaces = 2;
                this._PC.PricesIncludeTax = false;
                this._PC.TaxEverything = false;

                // get the pricing information from the database
                this._dbAccessor = new DatabaseOrderAccessor();
                this._dbAccessor.InitFromOrder(_orderId, eProductStage.CURRENT_STAGE);

                // set the pricing calculator values
                this._PC.InitFromOrder(_dbAccessor);
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while intializing the pricing calculator for order {0}. {1}", _orderId, exp.ToString());
                _PC = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends the lines for every calculator line of one type and returns how many lines the
        /// calculator reported. Normally each line prints its display text, a quantity line with
        /// unit price and amount, and any item barcodes. Under the paid-online rule, only
        /// "(quantity) text" is printed. hasPricing is only ever set to true here, so the caller
        /// starts it as false and shares it across several calls.
        /// </summary>
        private long GetPriceBlock(System.Collections.ArrayList lines, string currencyName, eLineType lineType, ref bool hasPricing)
        {
            string strDisplayName = "";
            string strDisplayText = "";
            string strDuplexSKU = "";
            int nDisplayRepetitions = 0;
            decimal unitPrice = 0;
            decimal unitAmount = 0;
            decimal subtotalValue = 0;
            long nNumLines = 0;

            try
            {
                nNumLines = _PC.GetNumLineItems(lineType);
                for (int nIndex = 0; nIndex < nNumLines; nIndex++)
                {
                    _PC.GetLineItem(lineType, nIndex,
                        ref strDisplayName,
                        ref strDisplayText,
                        ref strDuplexSKU,
                        ref nDisplayRepetitions,
                        ref unitPrice,
                        ref unitAmount,
                        ref subtotalValue);

                    if (!_bPaidOnlineItemsNoPrice)
                    {
                        lines.AddRange(this.CreateTextNodes(this._textLineAttributes._format, strDisplayText));

                        // Every quantity line starts with the repetition count in parentheses, for
                        // example "(2) ".
                        string strLine = "(" + nDisplayRepetitions + ") ";
                        string strLabel = null;

                        // A zero amount leaves hasPricing unchanged and prints the quantity alone,
                        // with no unit price or amount.
                        if (subtotalValue != 0)
                        {
                            hasPricing = true;
                            strLabel = null;
                            strLabel = PricingHelper.FormatAmount(subtotalValue, currencyName, "FormatString");


                            // build price string with unit price then subtotal -> "@3.15 3.15"
                            string strUnitPrice = null;
                            strUnitPrice = PricingHelper.FormatAmount(unitPrice, currencyName, "FormatString");
                            strUnitPrice = "@" + strUnitPrice;
                            strLine += " " + strUnitPrice;

                            // The amount is right-aligned so it ends at LINE_MAX_WIDTH. If
                            // FormatAmount returned "3.15" and "6.30", the text "(2)  @3.15" is
                            // padded to 43 characters and "6.30" is appended, ending at column 47.
                            strLine = strLine.PadRight(LINE_MAX_WIDTH - strLabel.Length) + strLabel;
                        }
                        lines.AddRange(this.CreateTextNodes(this._textLineAttributes._format, strLine));

                        // add product item barcode line after the price line
                        AddLineItemBarCode(lineType, lines, nIndex);
                    }
                    else
                    {
                        // Paid-online lines combine quantity and display text on one line. They
                        // carry no price and no barcode.
                        string strLine = "(" + nDisplayRepetitions + ") " + strDisplayText;
                        lines.AddRange(this.CreateTextNodes(this._textLineAttributes._format, strLine));
                    }
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the price block for a item in order {0}. {1}", _orderId.ToString(), exp.ToString());
            }

            // The reported count is returned even when a line fails partway through, so callers
            // see the calculator's count rather than the number of lines printed.
            return nNumLines;
        }

        /// <summary>
        /// Returns the amount of the first AmountDue line, the same line IsPriceIncluded checks. It
        /// returns 0 when there is no such line or reading fails.
        /// </summary>
        private decimal GetOrderTotal()
        {
            string strDisplayName = "";
            string strDisplayText = "";
            string strDuplexSKU = "";
            int nDisplayRepetitions = 0;
            decimal unitPrice = 0;
            decimal unitAmount = 0;
            decimal total = 0;

            try
            {
                long lNumLineItems = _PC.GetNumLineItems(eLineType.AmountDue);
                if (lNumLineItems > 0)
                {
                    _PC.GetLineItem(eLineType.AmountDue, 0,
                            ref strDisplayName,
                            ref strDisplayText,
                            ref strDuplexSKU,
                            ref nDisplayRepetitions,
                            ref unitPrice,
                            ref unitAmount,
                            ref total);
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occured while determining the amount due for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }

            return total;
        }

        /// <summary>
        /// Returns the amount of the first OrderSubTotal line, or 0 when there is none or reading
        /// fails.
        /// </summary>
        private decimal GetOrderSubTotal()
        {
            string strDisplayName = "";
            string strDisplayText = "";
            string strDuplexSKU = "";
            int nDisplayRepetitions = 0;
            decimal unitPrice = 0;
            decimal unitAmount = 0;
            decimal subtotalValue = 0;

            try
            {
                long lNumLineItems = this._PC.GetNumLineItems(eLineType.OrderSubTotal);
                if (lNumLineItems > 0)
                {
                    this._PC.GetLineItem(eLineType.OrderSubTotal, 0,
                        ref strDisplayName,
                        ref strDisplayText,
                        ref strDuplexSKU,
                        ref nDisplayRepetitions,
                        ref unitPrice,
                        ref unitAmount,
                        ref subtotalValue);
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while getting the sub total for order {0}. {1}", _orderId.ToString(), exp.ToString());
            }
            return subtotalValue;
        }

        /// <summary>
        /// Adds barcode nodes after one price line when line item barcodes are enabled in the
        /// receipt settings. It reads the line again by type and index, wraps its fields in a
        /// PrintOrProduct PricingLineItem, and passes that to CreateLineItemBarcode. Any exception
        /// is swallowed, so a failed barcode leaves only the barcode out and the price block
        /// carries on.
        /// </summary>
        private void AddLineItemBarCode(eLineType lineType, ArrayList lines, int lineItemIndex)
        {
            string strDisplayName = "";
            string strDisplayText = "";
            string strDuplexSKU = "";
            int nDisplayRepetitions = 0;
            decimal unitPrice = 0;
            decimal unitAmount = 0;
            decimal subtotalValue = 0;

            bool lineItemBarcodeEnabled = ReceiptSettingHelper.BarcodePrintEnabled;
 
            if (lineItemBarcodeEnabled)
            {
                try
                {
                    this._PC.GetLineItem(lineType, lineItemIndex,
                        ref strDisplayName,
                        ref strDisplayText,
                        ref strDuplexSKU,
                        ref nDisplayRepetitions,
                        ref unitPrice,
                        ref unitAmount,
                        ref subtotalValue);

                    PricingLineItem lineItem = new PricingLineItem(PricingLineItem.LineType.PrintOrProduct, strDisplayText, strDisplayText, strDisplayName, nDisplayRepetitions, subtotalValue, strDuplexSKU, unitAmount, unitPrice);
                    LineNodeBase[] lineItemBarCodes = this.CreateLineItemBarcode(lineItem);
                    if (lineItemBarCodes != null)
                    {
                        for (int nIndex = 0; nIndex < lineItemBarCodes.Length; ++nIndex)
                        {
                            lines.Add(lineItemBarCodes[nIndex]);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Chooses the barcode type from the receipt's BarcodeMode. A null, empty or all-zero SKU
        /// produces no barcode. In UPC and EAN modes the SKU itself becomes one barcode node. In
        /// UCC128 mode the prefix, SKU, a quantity and the absolute price in cents are passed to
        /// Ucc128BarcodeHelper; total lines and unknown line types return null.
        /// </summary>
        protected LineNodeBase[] CreateLineItemBarcode(PricingLineItem item)
        {

            string barcodeValue = item.sku;

            // isAllZeros also returns true for an empty or null SKU, so those return null here
            // too.
            if (isAllZeros(barcodeValue))
            {
                return null;
            }

            LineNodeBase[] barCodes = new LineNodeBase[1];

            try
            {
                if (ReceiptSettingHelper.BarcodeMode == BarcodeLineAttributes.BarcodeFormat.UPC)
                {
                    string sUPCBarcodeValue = item.sku;
                    BarcodeLineAttributes barCodeAttrUPC = GetAlternateBarcodeAttributes(ITEM_BARCODE);
                    barCodes[0] = new UpcALineNode(barCodeAttrUPC, sUPCBarcodeValue);
                }
                else if (ReceiptSettingHelper.BarcodeMode == BarcodeLineAttributes.BarcodeFormat.EAN)
                {
                    string sEanBarcodeValue = item.sku;
                    BarcodeLineAttributes barCodeAttrEAN = GetAlternateBarcodeAttributes(ITEM_BARCODE);
                    barCodes[0] = new Ean13LineNode(barCodeAttrEAN, sEanBarcodeValue);
                }
                else if (ReceiptSettingHelper.BarcodeMode == BarcodeLineAttributes.BarcodeFormat.UCC128)
                {
                    decimal price = 0;
                    int priceInCents = 0;
                    int quantity = 0;
                    if (item.type == PricingLineItem.LineType.PrintOrProduct)
                    {
                        price = item.solePrice;
                        // The cast truncates toward zero, so a price of 3.159 becomes 315 cents.
                        priceInCents = (int)(price * 100);
                        quantity = item.quantity;
                    }
                    else if (item.type == PricingLineItem.LineType.Adjustment)
                    {
                        price = item.amount;
                        priceInCents = (int)(price * 100);
                        quantity = 1;
                    }
                    else if (item.type == PricingLineItem.LineType.Tax)
                    {
                        price = item.amount;
                        priceInCents = (int)(price * 100);
                        quantity = 1;
                    }
                    else if (item.type == PricingLineItem.LineType.Total)
                    {
                        // don't print barcode for total lines
                        return null;
                    }
                    else
                    {
                        return null;
                    }

                    Ucc128BarcodeHelper ucc128BarcodeHelper = new Ucc128BarcodeHelper();

                    try
                    {
                        // The sign is dropped, so a -3.15 adjustment encodes 315.
                        int len = priceInCents;
                        if (len < 0)
                        {
                            len = Math.Abs(priceInCents);
                        }

                        // Adjustment and tax items get one barcode with quantity 1. Product items
                        // are split below by quantity.
                        if (item.type != PricingLineItem.LineType.PrintOrProduct)
                        {
                            string ucc128BarcodeValue = ucc128BarcodeHelper.GenerateCode128Data(
                                                        ReceiptSettingHelper.UCC128_Prefix,
                                                        barcodeValue,
                                                        quantity,
                                                        len);
                            BarcodeLineAttributes barCodeAttrUCC128 = GetAlternateBarcodeAttributes(ITEM_BARCODE);

                            if (barcodeValue.Equals("0"))
                            {
                                return null;
                            }
                            barCodes[0] = new Code128LineNode(barCodeAttrUCC128, ucc128BarcodeValue, true);
                        }
                        else
                        {
                            int nRemainder = 0;
                            // Products get one barcode per 99 units or part thereof. For quantity
                            // 250, DivRem gives 2 with remainder 52, so three barcodes are made
                            // with quantities 99, 99 and 52. Quantity 99 gives exactly one
                            // barcode.
                            int nend = Math.DivRem(quantity, 99, out nRemainder);
                            if (nRemainder != 0)
                            {
                                // need an extra last barcode
                                nend++;
                            }

                            barCodes = new LineNodeBase[nend];

                            bool bExceedsMax = false;
                            int nQtyPerBarcode = 0;
                            if (quantity > 99)
                            {
                                nQtyPerBarcode = 99;
                            }
                            else
                            {
                                nQtyPerBarcode = quantity;
                            }

                            for (int index = 1; !bExceedsMax; index++)
                            {
                                string ucc128BarcodeValue = ucc128BarcodeHelper.GenerateCode128Data(
                                                    ReceiptSettingHelper.UCC128_Prefix,
                                                    barcodeValue,
                                                    nQtyPerBarcode,
                                                    len);
                                BarcodeLineAttributes barCodeAttrUCC128 = GetAlternateBarcodeAttributes(ITEM_BARCODE);

                                if (barcodeValue.Equals("0"))
                                {
                                    return null;
                                }
                                barCodes[index-1] = new Code128LineNode(barCodeAttrUCC128, ucc128BarcodeValue, true);

                                quantity -= nQtyPerBarcode;
                                if (quantity <= 0)
                                {
                                    bExceedsMax = true;
                                }
                                else if (quantity < 99)
                                {
                                    nQtyPerBarcode = quantity;
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        _log.LogErr("Exception occurred while creating code 128 barcode: {0}", exp.ToString());
                        // If the helper throws, the first slot instead holds the invalid-price
                        // text, right-aligned in 24 characters.
                        barCodes[0] = this.CreateTextNodes("{0,24}", MediaSupport.Instance.GetTextString("Receipt.BarcodeInvalidPrice"))[0];
                    }
                }
                else
                {
                    _log.LogErr("Could not create barcode.  Invalid barcode type {0}.", ReceiptSettingHelper.BarcodeMode.ToString());
                }
            }
            catch (Exception exp)
            {
                _log.LogErr("Exception occurred while creating a line item barcode for order {0}. {1}", _orderId.ToString(), exp.ToString());
                // Any failure outside the UCC128 encoding step drops every barcode for this line.
                barCodes = null;
            }

            return barCodes;
        }

        /// <summary>
        /// Returns true only when no character differs from '0'. An empty string also returns true,
        /// because the loop never runs. A null SKU throws inside the try and returns true as well.
        /// </summary>
        private bool isAllZeros(string sku)
        {
            try
            {
                char[] sArray = sku.ToCharArray();
                foreach (char c in sArray)
                {
                    if (c != '0')
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            { }

            return true;
        }

        /// <summary>
        /// True only when PaymentMethod exactly matches PAID_ONLINE, case-sensitively. An empty or
        /// unreadable field gives false.
        /// </summary>
        private bool IsPaidOnline
        {
            get
            {
                string strOrderStatus = GetBOString(_BOOrder, "PaymentMethod");
                return strOrderStatus.Equals(PAID_ONLINE);
            }
        }
    }
}
