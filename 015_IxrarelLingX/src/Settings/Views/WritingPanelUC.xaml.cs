using Ixrarel.LingX.ViewModels;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Settings;

namespace Ixrarel.LingX.Settings.Views
{
    /// <summary>
    /// WritingPanelUC.xaml
    /// </summary>
    public partial class WritingPanelUC 
    {
        /// <summary>
        /// property to store the acutall dataContext
        /// </summary>
        /// <remarks>Used for convinience to avoid lot of casts</remarks>
        private WritingViewModel ViewModel => (WritingViewModel)DataContext;

        /// <summary>
        /// Loads this panel's own XAML in place of the base panel's layout.
        /// </summary>
        protected override void InitializeControl()
        {
            // The named controls in the XAML are only created once this runs.
            InitializeComponent();
        }
    }
}
