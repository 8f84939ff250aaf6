using System;
using System.Collections;
using System.Collections.Generic;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.ReceiptPrinting;

namespace Velneto.PM.ReceiptBlockBuilders
{
    /// <summary>Gives the lines of a receipt template's line key.</summary>
    public delegate ArrayList LineHandlerDelegate(string lineName);

    /// <summary>
    /// Base of the builders of a receipt block: a builder registers a handler for each template line
    /// key it knows; ComposeBlock gives it the block's data and collects the lines of the keys.
    /// </summary>
    public abstract class LineHandlerBlockBuilderBase
    {
        protected IDictionary _blockBuilderData = new Hashtable();
        protected Dictionary<string, LineHandlerDelegate> _lineHandlerDelegates = new Dictionary<string, LineHandlerDelegate>();
        protected TextLineAttributes _textLineAttributes = new TextLineAttributes();
        /// <summary>The BarcodeLineAttributes.BarcodeFormat of the block's barcodes, as an int.</summary>
        protected int _barcodeFormatValue;
        /// <summary>The receipt's page being built and the last page, both counted from 0.</summary>
        protected int _currentPage, _numberOfPages;

        /// <summary>
        /// The block's lines: the lines of each template key in turn (keys without a handler give
        /// none). pageIndex counts from 0, pageCount is the number of pages of the receipt.
        /// </summary>
        public ArrayList ComposeBlock(IDictionary blockBuilderData, string[] lineNames, int pageIndex, int pageCount)
        {
            _blockBuilderData = blockBuilderData;
            _currentPage = pageIndex;
            _numberOfPages = pageCount - 1;
            _lineHandlerDelegates.Clear();
            AddLineHandlers();
            DoBeginComposeReceipt();
            ArrayList lines = new ArrayList();
            foreach (string name in lineNames)
            {
                LineHandlerDelegate handler;
                if (_lineHandlerDelegates.TryGetValue(name, out handler))
                {
                    ArrayList result = handler(name);
                    if (result != null)
                        lines.AddRange(result);
                }
            }
            return lines;
        }

        protected virtual void AddLineHandlers()
        {
        }

        protected virtual void DoBeginComposeReceipt()
        {
        }

        protected object CreateTextNode(string text)
        {
            return new TextLineNode(_textLineAttributes._format, text);
        }

        /// <summary>The text wrapped at word breaks to the line width, one node per line.</summary>
        protected TextLineNode[] CreateTextNodes(string format, string text)
        {
            List<TextLineNode> nodes = new List<TextLineNode>();
            string rest = text ?? "";
            int width = _textLineAttributes.LineWidth;
            do
            {
                int cut = rest.Length <= width ? rest.Length : rest.LastIndexOf(' ', width);
                if (cut <= 0)
                    cut = Math.Min(width, rest.Length);
                nodes.Add(new TextLineNode(format, rest.Substring(0, cut)));
                rest = rest.Substring(cut).TrimStart(' ');
            }
            while (rest.Length > 0);
            return nodes.ToArray();
        }

        /// <summary>The attributes of a named barcode: setting ReceiptSettings\Barcodes\&lt;name&gt;\Height over the block's format.</summary>
        protected BarcodeLineAttributes GetAlternateBarcodeAttributes(string name)
        {
            BarcodeLineAttributes attributes = new BarcodeLineAttributes();
            attributes.Format = (BarcodeLineAttributes.BarcodeFormat)_barcodeFormatValue;
            attributes.Height = Cfg.GetInt("ReceiptSettings\\Barcodes\\" + name, "Height", attributes.Height);
            return attributes;
        }
    }

    /// <summary>The receipt settings (key ReceiptSettings).</summary>
    public static class ReceiptSettingHelper
    {
        public static BarcodeLineAttributes.BarcodeFormat BarcodeMode
        {
            get { return (BarcodeLineAttributes.BarcodeFormat)Enum.Parse(typeof(BarcodeLineAttributes.BarcodeFormat), Cfg.GetString("ReceiptSettings", "BarcodeMode", "UPC"), true); }
        }

        public static bool BarcodePrintEnabled
        {
            get { return Cfg.GetBool("ReceiptSettings", "BarcodePrintEnabled", false); }
        }

        public static string UCC128_Prefix
        {
            get { return Cfg.GetString("ReceiptSettings", "UCC128Prefix", ""); }
        }
    }
}
