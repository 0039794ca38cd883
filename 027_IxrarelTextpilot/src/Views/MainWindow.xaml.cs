/*
 * Hosts the round toolbar control as the main window's content and docks it to a screen edge once
 * it has loaded. The window's position and size are copied into the view model's MainWindowArea.
 * After the first render, the window is made non-activating, the document manager is initialized
 * and the spell-check completion event is wired to the toolbar. Update replaces the toolbar with a
 * new instance and moves that event subscription to it. Closing undocks the toolbar and notifies
 * the application routine, and Closed shuts the application down.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interop;
using Autofac;
using Ixrarel.Textpilot.Controls;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.WindowsAPI;
using MahApps.Metro.Controls;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using System.Globalization;
using Ixrarel.Textpilot.ViewModels;

namespace Ixrarel.Textpilot.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public sealed partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Replaced by each ReCreateToolbar call. The current instance is always the window's
        /// Content.
        /// </summary>
        private RoundToolbarControl _toolbar;
        /// <summary>
        /// Stays null until the first content render, and ReCreateToolbar uses that to tell whether
        /// a subscription exists yet.
        /// </summary>
        private SuggestionsViewModel _suggestionsViewModel;

        /// <summary>
        /// Throws InvalidCastException if the DataContext is not a MainViewModel.
        /// </summary>
        internal MainViewModel MainViewModel => (MainViewModel)DataContext;

        public MainWindow()
        {
            InitializeComponent();

            // The toolbar is built in the constructor and replaced on each Update; the spell-check
            // handler is moved to the new toolbar instance.
            ReCreateToolbar();
        }

        private void ReCreateToolbar()
        {
            // Detaches the outgoing toolbar first, so the discarded control stops receiving
            // spell-check completion events.
            if (_suggestionsViewModel != null)
                _suggestionsViewModel.SpellCheckDocumentFinishedEvent -= _toolbar.OnSpellCheckDocumentFinished;

            // Starts collapsed so nothing shows before ToolbarOnLoaded docks it.
            _toolbar = new RoundToolbarControl
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Visibility = Visibility.Collapsed
            };
            Content = _toolbar;

            // Every new toolbar instance gets this handler, so each replacement is re-docked once
            // it loads.
            _toolbar.Loaded += ToolbarOnLoaded;

            if (_suggestionsViewModel != null)
                _suggestionsViewModel.SpellCheckDocumentFinishedEvent += _toolbar.OnSpellCheckDocumentFinished;
        }

        private void ToolbarOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SplashScreenHelper.Instance.CloseSplashScreenWindow();
            RefreshToolbar();
            _toolbar.Visibility = Visibility.Visible;
            var app = (App)Application.Current;
        }

        private void RefreshToolbar()
        {
            // Hides the current docking before docking the toolbar's Root at the bottom edge.
            ToolbarHelpers.EnableToolbar(this, ToolbarEdge.Hide);
            ToolbarHelpers.EnableToolbar(this, ToolbarEdge.Bottom, _toolbar.Root);
        }

        public void DisableToolbar()
        {
            ToolbarHelpers.EnableToolbar(this, ToolbarEdge.Hide);
        }

        private void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // MainWindowArea is a System.Drawing.Rectangle, which is a value type. The code edits
            // a copy and assigns it back, because changes made without that assignment would be
            // lost.
            var area = MainViewModel.MainWindowArea;
            area.X = (int)Left;
            area.Y = (int)Top;
            area.Width = (int)e.NewSize.Width;
            area.Height = (int)e.NewSize.Height;
            MainViewModel.MainWindowArea = area;
        }
        /// <summary>
        /// Rebuilds the toolbar control. The old control is dropped and the new one docks when it
        /// loads.
        /// </summary>
        public void Update()
        {
            ReCreateToolbar();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
           
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Teardown is skipped when a Closing handler cancelled the close.
            if (e.Cancel)
                return;

            DisableToolbar();

            var applicationRoutine = BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>();
            applicationRoutine.OnClose(false);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing this window ends the whole application.
            Application.Current.Shutdown();
        }

        private void MainWindow_OnLocationChanged(object sender, EventArgs e)
        {
            // A move changes only X and Y, while SizeChanged keeps Width and Height up to date.
            var area = MainViewModel.MainWindowArea;
            area.X = (int)Left;
            area.Y = (int)Top;
            MainViewModel.MainWindowArea = area;

            // The comparison with true also covers a null container, so nothing runs before
            // interop services exist.
            if (BaseApplication.InteropComponentContainer?.IsRegistered<DocumentsManager>() == true)
            {
                var doc = BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler;
                // The active document is asked for its selected text only when the window sits
                // exactly at screen position (0, 0).
                if (doc != null && Left == 0 && Top == 0)
                {
                    bool boolSelection = false;
                    doc.GetSelectedText(out boolSelection);
                }
            }
        }

        private void UpdateToolbarSize()
        {
            // Switching to Manual and setting the size to 0 before restoring WidthAndHeight forces
            // a fresh measure, so the window can shrink when its content gets smaller.
            SizeToContent = SizeToContent.Manual;
            Width = 0;
            Height = 0;
            UpdateLayout();
            SizeToContent = SizeToContent.WidthAndHeight;
            UpdateLayout();
        }

        /// <summary>
        /// Notifies the new size values first and lays the window out again, then re-docks so the
        /// docked area matches the new size.
        /// </summary>
        public void UpdateToolbar()
        {
            MainViewModel.UpdateToolbarProperties();
            UpdateLayout();

            RefreshToolbar();
        }

        private void MainWindow_OnContentRendered(object sender, EventArgs e)
        {
            var interopHelper = new WindowInteropHelper(this);

            var exStyle = NativeMethods.GetWindowLong(interopHelper.Handle, (int)(GetWindowLongOption.GWL_EXSTYLE));
            // Adds WS_EX_NOACTIVATE to the existing extended style, so clicking the toolbar does
            // not take focus away from the window the user is typing in.
            NativeMethods.SetWindowLong(interopHelper.Handle, (int)GetWindowLongOption.GWL_EXSTYLE, (exStyle | (int)WindowsExtendedStyle.WS_EX_NOACTIVATE));

            var googleAnalyticsHelper = BaseApplication.AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
            // The invariant culture keeps the decimal point fixed in the posted DPI scale value.
            // The ?. skips the post if resolution returns null.
            googleAnalyticsHelper?.PostEventRequest("DPI", PointToWpfCoordinateConverter.GetScaleX().ToString(CultureInfo.InvariantCulture), "", -1, "");

            var app = (App)Application.Current;
            // Runs only after the window has rendered and therefore has a window handle.
            app.InitializeDocManager();

            _suggestionsViewModel = BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>();
            // Attaches to whichever toolbar is current. Later ReCreateToolbar calls move this
            // subscription to each new toolbar.
            _suggestionsViewModel.SpellCheckDocumentFinishedEvent += _toolbar.OnSpellCheckDocumentFinished;
        }
    }
}
