using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// A popup that shows its DataContext's items (an ItemsSource property, else the DataContext
    /// itself) in a horizontal scrolling strip above an anchor element.
    /// </summary>
    public class ScrollablePopup : ContentControl
    {
        private readonly Popup _popup = new Popup { Placement = PlacementMode.Top, StaysOpen = false };
        private readonly ListBox _items = new ListBox();

        public ScrollablePopup()
        {
            ScrollViewer.SetHorizontalScrollBarVisibility(_items, ScrollBarVisibility.Auto);
            _items.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)) { });
            _items.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _popup.Child = _items;
            DataContextChanged += (s, e) => _items.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
        }

        public void Show(FrameworkElement anchor)
        {
            _items.DataContext = DataContext;
            _popup.PlacementTarget = anchor;
            _popup.IsOpen = true;
        }

        public void Hide()
        {
            _popup.IsOpen = false;
        }

        public void ScrollToItemHorizontaly(int index)
        {
            if (index >= 0 && index < _items.Items.Count)
                _items.ScrollIntoView(_items.Items[index]);
        }
    }
}
