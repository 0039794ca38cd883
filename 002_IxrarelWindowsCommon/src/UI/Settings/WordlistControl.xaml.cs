using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Interaction logic for WordlistControl.xaml
    /// </summary>
    public partial class WordlistControl : UserControl
    {
        /// <summary>
        /// Code-behind holds only the generated initialisation.
        /// </summary>
        public WordlistControl()
        {
            InitializeComponent();
        }
    }
}
