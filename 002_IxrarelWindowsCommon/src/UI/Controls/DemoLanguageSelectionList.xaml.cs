/*
 * Loads the XAML layout of DemoLanguageSelectionList and holds no further logic.
 */
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Controls {
    /// <summary>
    /// Interaction logic for DemoLanguageSelectionList.xaml
    /// </summary>
    public partial class DemoLanguageSelectionList : UserControl {
        public DemoLanguageSelectionList() {
            InitializeComponent();
        }
    }
}
