/*
 * Abstract MetroWindow base for the settings screen. The constructor resolves services from the
 * Autofac container and publishes that container in a static property that child controls resolve
 * from. It then sets a SettingsViewModel as data context, lets the subclass build its controls and
 * binds the saved window state. Moves and resizes restart a 500 ms timer, after which a window not
 * fully inside its screen's working area is recentred. Tab changes post analytics screen views and
 * record a visit to the account tab. Closing, unless refused, applies settings through the
 * caller's callback, rechecks the document and, after an account-tab visit, deletes the
 * installed-updates marker file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autofac;
using IContainer = Autofac.IContainer;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Environment = System.Environment;
using ILogger = Ixrarel.Windows.Logger.ILogger;
using MahZoomWindow = MahApps.Metro.Controls.MetroWindow;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public abstract class SettingsWindow : MahZoomWindow
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(SettingsWindow));

        /// <summary>
        /// Shared by every instance; while true, OnClosing refuses to close a visible window.
        /// </summary>
        public static bool PackagesDownloadIsInProgress { get; set; } = false;

        /// <summary>
        /// Static and overwritten by each constructor. ToolsUC and SpellerTesterPanelUC resolve
        /// services from it in their constructors, so it is assigned before InitializeControl runs.
        /// </summary>
        public static IContainer AppComponentContainer { get; set; }

        protected IAutofacContainersBridge _containersBridge;
        /// <summary>
        /// Starts empty so that the first tab selection always differs from it and is posted.
        /// </summary>
        protected String PreviousScreenViewPosted = "";
        protected Action _updateSettingsFunc;
        /// <summary>
        /// Debounce timer for location and size changes; it is created stopped and started only by
        /// the change handlers.
        /// </summary>
        private readonly DispatcherTimer _lastWindowRectChangeTimer;
        /// <summary>
        /// Supplied by the subclass; any of the tab items may be null, and
        /// SettingsTabControl_SelectionChanged skips those.
        /// </summary>
        public abstract MahApps.Metro.Controls.MetroTabControl SettingsTabControl { get; }
        public abstract TabItem ProfileTabItem { get; }
        public abstract TabItem UserWordTabItem { get;  }
        public abstract TabItem UserRuleTabItem { get;  }
        public abstract TabItem ToolsTabItem { get; }
        public abstract TabItem HotkeysTabItem { get;  }
        public abstract TabItem AccountTabItem { get;  }
        public abstract TabItem AdministrationTabItem { get; }

        /// <summary>
        /// Runs from the base constructor after DataContext, the static container and the settings
        /// callback are set, but before window state is bound and the timer exists. Derived
        /// constructor bodies have not run yet at that point.
        /// </summary>
        protected abstract void InitializeControl();

        public SettingsWindow(IContainer appComponentContainer, Action updateSettingsFunc, String hotKeyUcHotkeyInUse)
        {
            var productConfig = appComponentContainer.Resolve<IIxrarelProductConfig>();
            AppComponentContainer = appComponentContainer;
            HotKeyUCHotkeyInUse = hotKeyUcHotkeyInUse;

            var licensingHelper = appComponentContainer.Resolve<ILicensingHelper>();
            var isTpPluss = licensingHelper.IsPluss;
            DataContext = new SettingsViewModel(productConfig)
            {
                IsTpPluss = isTpPluss
            };

            _containersBridge = appComponentContainer.Resolve<IAutofacContainersBridge>();

            _updateSettingsFunc = updateSettingsFunc;


            InitializeControl();

            var settings = appComponentContainer.Resolve<IUserSettings>()
                .SettingsWindowState;
            // Saved window state is bound only after InitializeControl has built the subclass's
            // controls.
            this.BindWindowState(settings);

            // Half a second: CheckAndFixWindowPosition runs only once moves and resizes have been
            // quiet that long.
            _lastWindowRectChangeTimer = new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 500) };
            _lastWindowRectChangeTimer.Tick += (sender, args) =>
            {
                CheckAndFixWindowPosition();
            };
        }

        public SettingsWindow(int tabIndex, IContainer appComponentContainer, Action updateSettingsFunc, String hotKeyUCHotkeyInUse) : this(appComponentContainer, updateSettingsFunc, hotKeyUCHotkeyInUse)
        {
            // Queued on the dispatcher so the index is set after the whole constructor chain,
            // including the derived constructor, has finished.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                SettingsTabControl.SelectedIndex = tabIndex;
            }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The Toolbar screen view is posted before the cancel check, so it is sent even when
            // closing is refused.
            var googleAnalyticsHelper = AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
            if (googleAnalyticsHelper != null)
            {
                googleAnalyticsHelper.PostScreenViewRequest("Toolbar");
            }

            // A hidden window closes even during a download; a visible one stays open and skips
            // every step below.
            if (Visibility == Visibility.Visible && PackagesDownloadIsInProgress)
            {
                e.Cancel = true;
                return;
            }

            // Settings are applied through the caller's callback before the document is rechecked.
            _updateSettingsFunc();
            _containersBridge.RecheckDocument();

            // Deleting the marker clears SettingsViewModel.ShowUpdatesInstalledIcon on its next
            // read; a failure is only logged and does not stop the close.
            try
            {
                if (AccountTabWasOpened)
                {
                    var productConfig = AppComponentContainer.Resolve<IIxrarelProductConfig>();
                    File.Delete(Path.Combine($@"{Environment.GetFolderPath(
                                                    Environment.SpecialFolder.CommonApplicationData)}\{
                                                    productConfig.CommonDataFolder}\", "InstalledUpdates.txt"));
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Problem deleting installed updates check mark file: ", ex);
            }

            base.OnClosing(e);
        }

        protected void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Posts a Settings screen view each time the window loads, then brings the window to
            // the foreground.
            var googleAnalyticsHelper = AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
            if (googleAnalyticsHelper != null)
            {
                googleAnalyticsHelper.PostScreenViewRequest("Settings");
            }

            Activate();
        }

        /// <summary>
        /// Centres the window in the screen's working area. For a working area at X 1920, Y 0,
        /// sized 1920 by 1040, and a window 800 by 600, the rectangle starts at (1920-800)/2+1920 =
        /// 2480 and (1040-600)/2+0 = 220. TransformBack converts it before Left and Top are set.
        /// </summary>
        protected void PositionWindowOnScreen(System.Windows.Forms.Screen screen)
        {
            var screenPosition = screen.WorkingArea;
            var windowSize = new System.Drawing.Rectangle(
                (int) ((screenPosition.Width- this.Width) / 2) + screenPosition.X,
                (int) ((screenPosition.Height - this.Height) / 2) + screenPosition.Y,
                (int) Width, (int)Height);
            PointToWpfCoordinateConverter.TransformBack(ref windowSize);
            Left = windowSize.X;
            Top = windowSize.Y;
            Logger.Debug($"PositionWindowOnScreen. Window position after fix: {Left}; {Top}; {Width}; {Height}");
        }

        /// <summary>
        /// Timer tick target: stops the timer so it fires once per burst of changes, then converts
        /// the window rectangle to device coordinates to compare it with the screen's working area.
        /// It recentres only when the rectangle is not wholly contained; if no screen is found,
        /// nothing changes.
        /// </summary>
        protected void CheckAndFixWindowPosition()
        {
            _lastWindowRectChangeTimer.Stop();
            Logger.Debug($"CheckAndFixWindowPosition. Current window position: {Left}; {Top}; {Width}; {Height}");
            var windowRect = new System.Drawing.Rectangle((int) Left, (int) Top, (int) Width, (int) Height);
            PointToWpfCoordinateConverter.TransformToDevice(ref windowRect);
            var windowInScreen = WindowPositionBindingHelper.GetWindowScreen(windowRect);
            if (windowInScreen != null)
            {
                Logger.Debug($"CheckAndFixWindowPosition. Current screen: {windowInScreen.WorkingArea.Left}; {windowInScreen.WorkingArea.Top}; {windowInScreen.WorkingArea.Width}; {windowInScreen.WorkingArea.Height} ");

                if (windowInScreen.WorkingArea.Contains(windowRect) == false)
                {
                    Logger.Debug(" WorkingArea not contain windowRect");
                    PositionWindowOnScreen(windowInScreen);
                }

            }
        }

        protected void MetroWindow_LocationChanged(object sender, EventArgs e)
        {
            // Stop then Start restarts the 500 ms countdown, so a drag that fires many events
            // leads to a single check after it ends.
            _lastWindowRectChangeTimer.Stop();
            _lastWindowRectChangeTimer.Start();
        }

        protected void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizes share the same countdown as moves, so mixed moves and resizes still produce
            // one check.
            _lastWindowRectChangeTimer.Stop();
            _lastWindowRectChangeTimer.Start();
        }

        /// <summary>
        /// Set when the account tab is selected; OnClosing reads it to decide whether to delete the
        /// installed-updates marker.
        /// </summary>
        protected bool AccountTabWasOpened { get; set; }
        /// <summary>
        /// Static, so every reader sees the value from the most recently constructed window.
        /// </summary>
        public static String HotKeyUCHotkeyInUse { get; set; }

        /// <summary>
        /// Maps the selected tab to a screen name. The checks run in order, so a later match
        /// overrides an earlier one, and with no match the name stays empty.
        /// </summary>
        protected void SettingsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String currentScreenViewPosted = "";

            if (ProfileTabItem != null && ProfileTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/Profile";
            }

            if (UserWordTabItem != null && UserWordTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/UserWord";
            }

            if (UserRuleTabItem != null && UserRuleTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/UserRule";
            }

            if (ToolsTabItem != null && ToolsTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/Tools";
            }

            if (HotkeysTabItem != null && HotkeysTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/Hotkeys";
            }

            if (AccountTabItem != null && AccountTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/Account";
                // Remembered for OnClosing, which then deletes the installed-updates marker file.
                AccountTabWasOpened = true;
            }

            if (AdministrationTabItem != null && AdministrationTabItem.IsSelected)
            {
                currentScreenViewPosted = "Settings/Administration";
            }

            {
                // Posting only on a change means repeated selection events for the same tab send
                // nothing. For example, Profile then Profile posts once, while Profile then Tools
                // posts twice.
                if (!currentScreenViewPosted.Equals(PreviousScreenViewPosted))
                {
                    var googleAnalyticsHelper = AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
                    if (googleAnalyticsHelper != null)
                    {
                        googleAnalyticsHelper.PostScreenViewRequest(currentScreenViewPosted);
                    }

                    PreviousScreenViewPosted = currentScreenViewPosted;
                }
                
            }
        }
    }
}
