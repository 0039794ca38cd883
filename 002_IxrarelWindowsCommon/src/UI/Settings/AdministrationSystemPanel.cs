/*
 * Base for the administration and system settings panel. The constructor resolves services from
 * the settings window's container and sets a new AdministrationSystemViewModel as DataContext. It
 * then calls the subclass's InitializeControl, so that override runs before any derived
 * constructor body and must build the visual tree there. The shared handlers do four things: reset
 * the product settings and restart, open hyperlinks, open the current log file, and copy the
 * subclass's GetApplicationInformation text to the clipboard.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Autofac;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public abstract class AdministrationSystemPanel : UserControl
    {
        protected IApplicationRoutine _applicationRoutine;
        IIxrarelProductConfig _ixrarelProductConfig;

        protected AdministrationSystemPanel()
        {
            _applicationRoutine = SettingsWindow.AppComponentContainer.Resolve<IApplicationRoutine>();
            _ixrarelProductConfig = SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>();
            var settings = SettingsWindow.AppComponentContainer.Resolve<IUserSettings>();
            var appSpellerService = SettingsWindow.AppComponentContainer.Resolve<Spellcheck.IAppSpellerService>();
            var viewModel = new AdministrationSystemViewModel(settings, appSpellerService, _applicationRoutine);
            DataContext = viewModel;
            // InitializeControl is called last, so DataContext is already set when the derived
            // control builds its XAML.
            InitializeControl();
        }

        protected abstract void InitializeControl();
        protected abstract string GetApplicationInformation();

        protected void FactorySettingsButton_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit Yes resets. No and Cancel both leave the settings as they are.
            if (MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBoxSettingsResetRestart"],
                _ixrarelProductConfig, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk) ==
                MessageBoxResult.Yes)
            {
                // The reset completes before the immediate restart is requested.
                _applicationRoutine.ResetSettings(_ixrarelProductConfig);
                CommonHelpers.BaseApplication.RestartAppImmediately();
            }
        }

        protected void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var url =
                $"{e.Uri.AbsoluteUri}"
                ;

            Process.Start(new ProcessStartInfo(url));
            // Marking the event handled stops further routing of the navigation request.
            e.Handled = true;
        }

        protected void OpenLogButton_Click(object sender, RoutedEventArgs e)
        {
            // The root logger is searched first for a rolling file appender and then for a plain
            // file appender.
            object appender = ((Hierarchy)LogManager.GetRepository())
                .Root.Appenders.OfType<AvoidEmptyLogRollingFileAppender>().FirstOrDefault();
            appender ??= ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<AvoidEmptyLogFileAppender>()
                .FirstOrDefault();

            var fileAppender = (FileAppender)appender;
            // If neither appender is configured, no editor opens, but the settings window is still
            // closed.
            if (fileAppender != null)
            {
                Process.Start("notepad.exe", fileAppender.File);
            }

            Window.GetWindow(this)?.Close();
        }

        protected void CopyToClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure, whether from building the text or from the clipboard, is swallowed,
                // so the button click never throws.
                Clipboard.SetText(GetApplicationInformation());
            }
            catch
            {
                // ignored
            }
        }
    }
}
