using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.Common.Session;
using Velneto.PM.MIKEObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// The product items a screen pages through: one per source of an input-source collection of
    /// the task's MIKE (session object "mike"), or a single given item; SelectedIndex is the one
    /// picked (-1 for none).
    /// </summary>
    public class ItemBatchInformation
    {
        private readonly List<IProductItem> _items = new List<IProductItem>();

        public ItemBatchInformation(State state, IProductItem item)
        {
            _items.Add(item);
            SelectedIndex = 0;
        }

        public ItemBatchInformation(State state, string inputSourceCollection)
        {
            InputSourceCollection = inputSourceCollection;
            MIKE mike = SessionManager.Instance.GetTaskSession(state.TaskId).GetBusinessObject("mike") as MIKE;
            if (mike != null)
            {
                foreach (var source in mike.GetInputSources(inputSourceCollection))
                    _items.Add(new ProductItem(source, null));
            }
            SelectedIndex = -1;
        }

        public string InputSourceCollection { get; private set; }
        public int SelectedIndex { get; set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public int NumberOfProducts
        {
            get { return _items.Count; }
        }

        public IProductItem this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>The item at index; every item here has one picture, so sub is 0.</summary>
        public IProductItem GetProductItem(int index, int sub)
        {
            return index >= 0 && index < _items.Count && sub == 0 ? _items[index] : null;
        }

        public int GetProductItemIndex(IProductItem item)
        {
            return _items.IndexOf(item);
        }

        public int GetProductItemIndex(IProductItem item, int start)
        {
            return _items.IndexOf(item, Math.Max(0, Math.Min(start, _items.Count)));
        }

        public void InsertNewProductItems(List<IProductItem> items, int at)
        {
            _items.InsertRange(Math.Max(0, Math.Min(at, _items.Count)), items);
        }

        public IRenderable GetIRenderable(int index)
        {
            IProductItem item = GetProductItem(index, 0);
            return item == null ? null : item.InputSource.Source as IRenderable;
        }
    }

    /// <summary>The batches of a large picture set, kept per (tab, group) so a folder opened again reuses its batch.</summary>
    public class LargeImageSetBatchInformation
    {
        private readonly Dictionary<Tuple<int, int>, object> _groups = new Dictionary<Tuple<int, int>, object>();

        public bool ContainsGroup(int tab, int group)
        {
            return _groups.ContainsKey(Tuple.Create(tab, group));
        }

        public void ClearGroupInformation(int tab, int group)
        {
            _groups.Remove(Tuple.Create(tab, group));
        }

        public void AddInformationForGroup(int tab, int group, object information)
        {
            _groups[Tuple.Create(tab, group)] = information;
        }

        public object GetInformationForGroup(int tab, int group)
        {
            object information;
            return _groups.TryGetValue(Tuple.Create(tab, group), out information) ? information : null;
        }

        public void ClearALL()
        {
            _groups.Clear();
        }
    }

    /// <summary>The batch settings of a picture-selection screen (constructed; no member is read yet).</summary>
    public class BatchConfigurationHelper
    {
    }

    /// <summary>Watches a task's state for the active upsell offers; the task's state is the one given last.</summary>
    public class ActiveUpsellHelper
    {
        private static readonly ActiveUpsellHelper s_instance = new ActiveUpsellHelper();

        public static ActiveUpsellHelper Instance
        {
            get { return s_instance; }
        }

        public State MonitoredState { get; private set; }

        public void startMonitoring(State state)
        {
            MonitoredState = state;
        }
    }
}
