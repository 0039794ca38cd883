/*
 * Settings panel for speech while typing. It resolves ReadingViewModel from the settings window's
 * container as its DataContext, and when licensing turns the feature off it collapses the first
 * three grid rows.
 */
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Interaction logic for SpeechTypingUC.xaml
    /// </summary>
    public partial class SpeechTypingUC : UserControl
    {
        public SpeechTypingUC()
        {
            var viewModel = SettingsWindow.AppComponentContainer.Resolve<ReadingViewModel>();
            DataContext = viewModel;
            InitializeComponent();

            // A height of zero hides these rows but keeps them in the grid; rows from index 3 on
            // stay visible.
            if (!viewModel.SpeechTypingEnabled)
            {
                MainGreed.RowDefinitions[0].Height = new GridLength(0);
                MainGreed.RowDefinitions[1].Height = new GridLength(0);
                MainGreed.RowDefinitions[2].Height = new GridLength(0);
            }
        }
    }
}
