using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.UI.Settings;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Font family and size of the settings panel it sits in (binds FontFamily and FontSize of the
    /// DataContext); the size list is the appearance view model's, which the writing and reading
    /// view models lack.
    /// </summary>
    public partial class FontsSelector : UserControl
    {
        public FontsSelector()
        {
            InitializeComponent();
            FontSizeComboBox.ItemsSource = SettingsWindow.AppComponentContainer.Resolve<AppearanceViewModel>().FontSizes;
        }
    }
}
