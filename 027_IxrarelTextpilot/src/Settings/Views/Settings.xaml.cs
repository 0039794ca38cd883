/*
 * Hosts the application's settings window on top of SettingsWindow. The overrides hand the base
 * class the tab control and tab items defined in the XAML, and InitializeControl loads that XAML.
 * Callers pass a container, an update callback and a hotkey string straight through to the base.
 * The second constructor also opens the window on a chosen tab.
 */
using TextBox = System.Windows.Controls.TextBox;

namespace Ixrarel.Textpilot.Settings.Views
{
    using Ixrarel.Windows.Common.UI.Settings;
    using Windows.Logger;
    using MahApps.Metro.Controls;
    using Microsoft.Win32;
    using System;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using Windows.Common;
    using Windows.Common.LanguageProfiles;
    using Button = System.Windows.Controls.Button;
    using ComboBox = System.Windows.Controls.ComboBox;
    using ListBox = System.Windows.Controls.ListBox;
    using ListView = System.Windows.Controls.ListView;
    using MessageBox = System.Windows.MessageBox;
    using TextBlock = System.Windows.Controls.TextBlock;
    using UserControl = System.Windows.Controls.UserControl;
    using Autofac;
    using Ixrarel.Windows.Interop.HookListeners.HotKeys;
    using Ixrarel.Windows.Common.Settings;

    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : SettingsWindow
    {
        /// <summary>
        /// A single static logger is shared by all instances of this window.
        /// </summary>
        private static readonly ILogger logger = Logger.Current.Get(typeof(Settings));

        /// <summary>
        /// These overrides return fields generated from the XAML element names, so they are null
        /// until InitializeComponent has run.
        /// </summary>
        public override MetroTabControl SettingsTabControl => TextPilotSettings;
        public override TabItem ProfileTabItem => SettingsWindowProfileTabItem;

        public override TabItem UserWordTabItem => SettingsWindowWordsTabItem;

        public override TabItem UserRuleTabItem => SettingsWindowRulesTabItem;

        public override TabItem ToolsTabItem => SettingsWindowToolsTabItem;

        public override TabItem HotkeysTabItem => SettingsWindowHotkeysTabItem;

        public override TabItem AccountTabItem => SettingsWindowAccountTabItem;

        public override TabItem AdministrationTabItem => SettingsAdministrationTabItem;

        public Settings(IContainer appComponentContainer,
            Action updateSettingsFunc,
            string hotKeyUcHotkeyInUse)
            : base(appComponentContainer, updateSettingsFunc, hotKeyUcHotkeyInUse)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public Settings(int tabIndex,
            IContainer appComponentContainer,
            Action updateSettingsFunc,
            string hotKeyUCHotkeyInUse)
            : this(appComponentContainer, updateSettingsFunc, hotKeyUCHotkeyInUse)
        {
            // The selection is queued on the dispatcher instead of set directly, so it runs after
            // the whole constructor chain has finished. SelectedIndex is zero-based, so new
            // Settings(2, ...) selects the third tab.
            Dispatcher.BeginInvoke(new Action(() => SettingsTabControl.SelectedIndex = tabIndex));
        }

        protected override void InitializeControl()
        {
            // InitializeComponent parses the XAML and assigns the named elements that the tab
            // overrides return.
            this.InitializeComponent();
        }
    }
}
