/*
 * Code-behind for the file selector view; it only loads its XAML markup through
 * InitializeComponent.
 */
using System.Resources;
using System.Windows;
using Velneto.RetailPlatform.Media;

using Velneto.RetailPlatform.GUI;

namespace Velneto.PM.Views.FileSelect
{
    public partial class FileSelector : FileSelectorBase
    {
        public FileSelector()
        {
            InitializeComponent();
        }
    }
}
