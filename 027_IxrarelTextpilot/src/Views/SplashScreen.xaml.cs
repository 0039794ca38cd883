using System.Windows;

namespace Ixrarel.Textpilot.Views
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        /// <summary>
        /// Data context is a SplashScreenViewModel declared in XAML.
        /// </summary>
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
