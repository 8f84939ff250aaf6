using System.Windows.Controls;

namespace Velneto.PM.GUIComponents
{
    public static class ListBoxExtensions
    {
        /// <summary>Redraws the items in place, keeping the items source and the selection.</summary>
        public static void RefreshItems(this ListBox list)
        {
            list.Items.Refresh();
        }
    }
}
