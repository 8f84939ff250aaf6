using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Input;
using Velneto.RetailPlatform.MultiPanel;

namespace Velneto.PM.MIKEObjects
{
    /// <summary>
    /// The order's engine as this screen uses it: named input-source collections (the pictures
    /// a customer brought, per application) and the products added to the order.
    /// </summary>
    public class MIKE
    {
        private readonly Dictionary<string, List<ISource>> _collections = new Dictionary<string, List<ISource>>();
        private readonly Dictionary<string, ICaptureDevice> _devices = new Dictionary<string, ICaptureDevice>();
        private readonly List<IMultiPanelProductInstance> _products = new List<IMultiPanelProductInstance>();

        public string[] EnumInputSourceCollections()
        {
            return _collections.Keys.ToArray();
        }

        /// <summary>Creates the collection; an existing one keeps its sources only when preserveList is true.</summary>
        public void CreateInputSourceCollection(string name, bool preserveList, bool makeCurrent, ICaptureDevice device)
        {
            if (!preserveList || !_collections.ContainsKey(name))
                _collections[name] = new List<ISource>();
            _devices[name] = device;
        }

        public void AddSources(ISource[] sources, string collection, string applicationName)
        {
            if (!_collections.ContainsKey(collection))
                throw new ArgumentException("No input source collection " + collection, "collection");
            _collections[collection].AddRange(sources);
        }

        /// <summary>The sources of a collection, in the order they were added.</summary>
        public IList<ISource> GetInputSources(string collection)
        {
            List<ISource> sources;
            return _collections.TryGetValue(collection, out sources) ? sources : new List<ISource>();
        }

        public void AddProduct(IMultiPanelProductInstance product)
        {
            if (!_products.Contains(product))
                _products.Add(product);
        }

        public void RemoveProduct(IMultiPanelProductInstance product)
        {
            _products.Remove(product);
        }
    }

    /// <summary>One picture of the order: its source and the data the editors work on.</summary>
    public interface IProductItem
    {
        object ItemDataSupplier { get; }
        string ProductID { get; }
        bool ItemIsValidForOutput { get; }
        InputSource InputSource { get; }
    }

    /// <summary>A product item over an input source; its data is the source itself.</summary>
    public class ProductItem : IProductItem
    {
        public ProductItem(ISource source, string productId)
        {
            InputSource = new InputSource(source);
            ProductID = productId;
        }

        public object ItemDataSupplier { get { return InputSource.Source; } }
        public string ProductID { get; private set; }
        public bool ItemIsValidForOutput { get { return InputSource.Source != null && System.IO.File.Exists(InputSource.Source.FileName); } }
        public InputSource InputSource { get; private set; }
    }

    public interface IMultiPanelProductInstance
    {
        string ProductID { get; }
        IMultiPanel MultiPanel { get; }
    }

    /// <summary>A multi-panel product in the order: its product, its picture(s), quantity and attributes.</summary>
    public class MultiPanelProductInstance : IMultiPanelProductInstance
    {
        private readonly List<IProductItem> _items = new List<IProductItem>();
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

        public MultiPanelProductInstance(string productId, IMultiPanel multiPanel)
        {
            ProductID = productId;
            MultiPanel = multiPanel;
        }

        public string ProductID { get; private set; }
        public IMultiPanel MultiPanel { get; private set; }
        public int Quantity { get; set; }

        public int NumberOfItemsInProduct
        {
            get { return _items.Count; }
        }

        public void AddProductItem(IProductItem item)
        {
            _items.Add(item);
        }

        public void RemoveProductItem(IProductItem item)
        {
            _items.Remove(item);
        }

        public void SetAttribute(string name, object value)
        {
            _attributes[name] = value;
        }
    }
}
