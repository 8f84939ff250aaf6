// Stand-in for the EPXNETWORKOUTPUTRENDITIONLib COM library: a network-output rendition of an
// order (its products, their export and the output information that editors attach).
using System.Collections.Generic;
using EKCGENERICINFOLib;

namespace EPXNETWORKOUTPUTRENDITIONLib
{
    public interface IEpxNetworkOutputOrderRendition
    {
        int OrderId { get; set; }
        string Destination { get; set; }
        string OutputType { get; set; }
        object ProductIDs { get; }
        object SuccessfulProductIDs { get; }
        object Filenames { get; set; }
        string LabOrderId { get; }
        object ExportOrderRendition { get; }
        void AddProduct(int productId);
        string PostRenderingEditorCLSID { set; }
        string PostRenderingEditorComponentName { set; }
        string PostRenderingEditorInitString { set; }
    }

    public class EpxNetworkOutputOrderRenditionClass : IEpxNetworkOutputOrderRendition, IEKCGenericOutputRendition2
    {
        private readonly List<int> m_products = new List<int>();

        public int OrderId { get; set; }
        public string Destination { get; set; }
        public string OutputType { get; set; }
        public object Filenames { get; set; }
        public object OutputInfo { get; set; }
        /// <summary>The order number the lab knows the order by.</summary>
        public string LabOrderId { get; set; }
        public object ExportOrderRendition { get; set; }
        public string PostRenderingEditorCLSID { get; set; }
        public string PostRenderingEditorComponentName { get; set; }
        public string PostRenderingEditorInitString { get; set; }

        public object ProductIDs
        {
            get { return m_products.ToArray(); }
        }

        /// <summary>The products that rendered; here every product added.</summary>
        public object SuccessfulProductIDs
        {
            get { return m_products.ToArray(); }
        }

        public void AddProduct(int productId)
        {
            m_products.Add(productId);
        }
    }
}
