/*
 * User control for the tools settings, bound to a ToolsViewModel resolved from
 * SettingsWindow.AppComponentContainer. Its reset handler restores the speech display's background
 * color, font color, size and family, then raises change notifications so bindings re-read them.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Autofac;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public partial class ToolsUC : UserControl
    {
        public ToolsUC()
        {
            var toolsViewModel = SettingsWindow.AppComponentContainer.Resolve<ToolsViewModel>();
            DataContext = toolsViewModel;
            InitializeComponent();
        }



        private void OnResetToDefault(object sender, EventArgs e)
        {
            ToolsViewModel toolsViewModel = SettingsWindow.AppComponentContainer.Resolve<ToolsViewModel>();
            ISpeechsettings speechSettings = toolsViewModel.SpeechSettings;
            // Fallbacks used if the try block throws before they are overwritten; they match the
            // size and family in the descriptor string below.
            double defaultSize = 18;
            FontFamily defaultFamily = new FontFamily("Segoe UI");

            try
            {
                speechSettings.BackgroundColor = Utilities.MakeColorFromHex("#8cda74");
                var typeFaceExt = new TypefaceEx("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false");
                defaultSize = typeFaceExt.FontSize;
                defaultFamily = typeFaceExt.FontFamily;
                
                // The current font object is read, given the first entry of FontColors and
                // assigned back. An empty FontColors makes First throw, which skips the rest of
                // the block, but size and family are still applied.
                typeFaceExt = speechSettings.Font;
                typeFaceExt.Color = toolsViewModel.FontColors.First();
                speechSettings.Font = typeFaceExt;
            }
            catch (Exception)
            {
            }
            toolsViewModel.FontSize = defaultSize;
            toolsViewModel.FontFamily = defaultFamily;
            toolsViewModel.OnPropertyChanged("FontColor");
            toolsViewModel.OnPropertyChanged("FontSize");
            toolsViewModel.OnPropertyChanged("FontFamily");
            toolsViewModel.OnPropertyChanged("BackgroundColor");
        }
    }
}
