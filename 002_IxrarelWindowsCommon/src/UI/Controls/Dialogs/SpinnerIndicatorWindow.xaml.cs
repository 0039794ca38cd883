using System.Windows;

namespace Ixrarel.Windows.Common.UI.Controls.Dialogs
{
    /// <summary>
    /// Busy indicator shown through SplashScreenHelper while a scan or recognition runs.
    /// </summary>
    public partial class SpinnerIndicatorWindow : Window
    {
        public SpinnerIndicatorWindow()
        {
            InitializeComponent();
        }
    }
}
