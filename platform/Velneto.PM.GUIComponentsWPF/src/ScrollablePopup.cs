using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Velneto.PM.WPF.Converters;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// A popup that shows the Items of its DataContext (buttons: TextKey and Command) in a
    /// horizontal scrolling strip above an anchor element.
    /// </summary>
    public class ScrollablePopup : ContentControl
    {
        /// <summary>
        /// Opens above the anchor. StaysOpen false closes it on a click outside.
        /// </summary>
        private readonly Popup _popup = new Popup { Placement = PlacementMode.Top, StaysOpen = false };
        private readonly ListBox _items = new ListBox();

        public ScrollablePopup()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _items.ItemsPanel = new ItemsPanelTemplate(panel);
            ScrollViewer.SetHorizontalScrollBarVisibility(_items, ScrollBarVisibility.Auto);
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetBinding(ContentControl.ContentProperty, new Binding("TextKey") { Converter = new TextKeyToTextConverter() });
            button.SetBinding(ButtonBase.CommandProperty, new Binding("Command"));
            _items.ItemTemplate = new DataTemplate { VisualTree = button };
            // Binds to Items of the list's own DataContext, which Show sets.
            _items.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
            _popup.Child = _items;
        }

        public void Show(FrameworkElement anchor)
        {
            // The list is not in this control's tree, so it does not inherit DataContext. It is
            // copied on each Show, and a later change needs another Show.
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
            // An index outside the list is ignored.
            if (index >= 0 && index < _items.Items.Count)
                _items.ScrollIntoView(_items.Items[index]);
        }
    }
}
