/*
 * Code-behind for the administration settings panel. It binds the UI-language and toolbar-size
 * combo boxes to the appearance view model taken from the settings container. It runs settings
 * export and import through _applicationRoutine, and it builds a plain-text summary of the
 * version, system and license labels. The IsInitViewModes flag is raised while the combo boxes get
 * their DataContext, and the toolbar-size handler skips its work while that flag is set.
 */
using Ixrarel.Windows.Common.Settings;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.UI.Settings;
using Ixrarel.Windows.Common.UI.Toolbar;
using Microsoft.Win32;
using Common = Ixrarel.Windows.Common;

namespace Ixrarel.LingX.Settings.Views
{
    public partial class AdministrationSystemPanelUC
    {
        protected override void InitializeControl()
        {
            InitializeComponent();

            // The UI-language list and the toolbar sizes stand on the appearance view model; the
            // selections they get while first filled are not the user's.
            var viewModel = (AdministrationSystemViewModel)DataContext;
            // The flag has to be up before the DataContext is assigned, because filling the combo
            // boxes can raise SelectionChanged straight away.
            viewModel.IsInitViewModes = true;
            UserInterfaceLanguageComboBox.DataContext = toolbarSizeComboBox.DataContext = SettingsWindow.AppComponentContainer.Resolve<AppearanceViewModel>();
            viewModel.IsInitViewModes = false;
        }

        private void UserInterfaceLanguageComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((AdministrationSystemViewModel)DataContext)._cultures = null;
        }

        private void ExportUserDataButton_OnClick(object sender, RoutedEventArgs e)
        {
            _applicationRoutine.ExportSettings(SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>(), TranslationSource.Instance["TextpilotExportFilter"]);
        }

        /// <summary>
        /// Import only runs on Yes; No and Cancel leave the settings unchanged.
        /// </summary>
        private void ImportUserDataButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The config is resolved once and used both for the confirmation dialog and for the
            // import.
            var config = SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>();
            if (MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBoxSettingsImport"], config, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                _applicationRoutine.ImportSettings(config, TranslationSource.Instance["TextpilotExportFilter"]);
            }
        }

        public ToolbarSizes ToolbarSize
        {
            // When UserSettings is null, the getter falls back to Large.
            get => ((App)System.Windows.Application.Current).UserSettings?.ToolbarSize ?? ToolbarSizes.Large;
            set => ((App)System.Windows.Application.Current).UserSettings.ToolbarSize = value;
        }
        
        protected override string GetApplicationInformation()
        {
            try
            {
                // Each line joins a label's Content with its value. Concatenation turns the object
                // Content into text, and a null Content adds nothing.
                var app = new StringBuilder();
                app.AppendLine(ApplicationVersionTitle.Content + ": ");
                app.AppendLine(ApplicationVersionLabel.Content + " " + VersionDataLabel.Content);
                app.AppendLine(AddOnVersionLabel.Content + " " + AddOnVersionDataLabel.Content);
                app.AppendLine(SpellerVersionLabel.Content + " " + SpellerVersionDataLabel.Content);
                app.AppendLine(SystemTitle.Content + ": ");
                app.AppendLine(OperatingSystemLabel.Content + " " + OperatingSystemDataLabel.Content);
                app.AppendLine(MicrosoftOfficeVersionLabel.Content + " " + MicrosoftOfficeVersionDataLabel.Content);
                app.AppendLine(EmailLabel.Content + " " + EmailDataLabel.Content);
                app.AppendLine(LicenseLabel.Content + " " + LicenseDataLabel.Content);
                app.AppendLine(IdSupportLabel.Content + " " + usernameTextBlock.Text);
                return app.ToString();
            }
            catch { }
            return string.Empty;
        }
        private void toolbarSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This skips selections made while the combo box is being filled in InitializeControl,
            // so the toolbar is not rebuilt during setup.
            if (((AdministrationSystemViewModel)DataContext).IsInitViewModes)
                return;

            // If the selection is cleared, it is set back to the toolbar size currently stored in
            // the user settings before the toolbar is updated.
            if (toolbarSizeComboBox.SelectedValue == null)
                toolbarSizeComboBox.SelectedValue = ToolbarSize;
            App.MainWindowWorkaround.UpdateToolbar();
        }
    }
}
