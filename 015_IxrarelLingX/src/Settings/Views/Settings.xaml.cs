/*
 * Settings window that hands the XAML-defined tab control and tab items to the base SettingsWindow
 * through overrides. The base receives the container, the update callback and the in-use hotkey
 * string. The window is centred on screen. A second constructor also selects a starting tab by
 * index. XAML loading happens in the InitializeControl override, not in either constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autofac;
using Ixrarel.LingX.Controls;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Settings;
using MahApps.Metro.Controls;
using Ixrarel.Windows.Logger;

namespace Ixrarel.LingX.Settings.Views
{
    public partial class Settings : SettingsWindow
    {
        private static readonly ILogger Log = Logger.Current.Get(typeof(Settings));
        public override MetroTabControl SettingsTabControl { get { return SettingsTabControl2; } }
        public override TabItem ProfileTabItem { get { return ProfileTab; } }
        public override TabItem UserWordTabItem { get { return UserWordTab; } }
        public override TabItem UserRuleTabItem { get { return UserRuleTab; } }
        public override TabItem ToolsTabItem { get { return ToolsTab; } }
        public override TabItem HotkeysTabItem { get { return HotkeysTab; } }
        public override TabItem AccountTabItem { get { return AccountTab; } }
        public override TabItem AdministrationTabItem { get { return AdministrationTab; } }

        public Settings(IContainer appComponentContainer, Action updateSettingsFunc, string hotKeyUcHotkeyInUse)
            : base(appComponentContainer, updateSettingsFunc, hotKeyUcHotkeyInUse)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Chains to the first constructor, so centring and base setup happen before the tab is
        /// chosen.
        /// </summary>
        public Settings(int tabIndex, IContainer appComponentContainer, Action updateSettingsFunc, string hotKeyUCHotkeyInUse) : this(appComponentContainer, updateSettingsFunc, hotKeyUCHotkeyInUse)
        {
            // Queued with BeginInvoke, the selection runs on the dispatcher only after
            // construction has returned, not during it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SettingsTabControl.SelectedIndex = tabIndex;
            }));
        }

        protected override void InitializeControl()
        {

             // Only this override calls InitializeComponent, so the named tab fields used by the
             // properties above are filled only after it runs.
             InitializeComponent();

        }
    }
}
