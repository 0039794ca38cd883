using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Font family and size of the settings panel it sits in (binds FontFamily, FontSize and
    /// FontSizes of the DataContext).
    /// </summary>
    public partial class FontsSelector : UserControl
    {
        public FontsSelector()
        {
            InitializeComponent();
        }
    }
}
