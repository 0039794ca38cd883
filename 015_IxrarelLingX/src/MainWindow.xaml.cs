/*
 * The window holds the toolbar and the suggestion list, and shows that list in one of two places
 * depending on the PredictionFollowCaret setting: embedded in PredictionPanel (Small mode) or in a
 * separate floating Suggestions window (Big mode). MainWindowLoaded builds both pieces, wires the
 * view-model change handlers and, after a short delay, pulls the window to the foreground.
 * UpdateView later tears down and rebuilds the suggestion view when the setting changes. Position
 * and size changes are copied into the main view model's MainWindowArea, which
 * IsMouseInSuggestionWindow reads in embedded mode. Minimizing moves the window onto the taskbar,
 * and restoring takes it back off and resizes it to its content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Autofac;
using Ixrarel.LingX.Controls;
using Ixrarel.LingX.ViewModels;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Ixrarel.LingX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Static, so every MainWindow instance writes through the same logger.
        /// </summary>
        private static readonly ILogger _logger = Logger.Current.Get(typeof(MainWindow));

        /// <summary>
        /// Current suggestion view, replaced on every UpdateView rebuild and null until the window
        /// has loaded. In Small mode it is a child of PredictionPanel; in Big mode it is handed to
        /// _suggestionWindow.
        /// </summary>
        private SuggestionView _suggestionView;
        private ToolbarControl _toolbarControl;

        /// <summary>
        /// Floating suggestion window, created only on the follow-caret path and set back to null
        /// when the embedded layout is rebuilt.
        /// </summary>
        private Suggestions _suggestionWindow;
        private SuggestionsViewModel _suggestionViewModel;
        /// <summary>
        /// Area from before the most recent size change; it is only read by the debug log line in
        /// IsMouseInSuggestionWindow.
        /// </summary>
        private Rectangle previousWindowArea;
        /// <summary>
        /// Icon shown while activation is on; also used as the taskbar icon while minimized.
        /// </summary>
        private readonly BitmapImage activeImage;
        private readonly BitmapImage notActiveImage;
        /// <summary>
        /// Guard that makes MainWindow_StateChanged ignore the state changes it triggers itself
        /// while moving the window onto the taskbar.
        /// </summary>
        private bool isRestoringFromTray;
        /// <summary>
        /// Icon saved before minimizing and put back when the window returns to Normal.
        /// </summary>
        private ImageSource originalIcon;

        /// <summary>
        /// Casts DataContext on every access. The constructor subscribes through it right after
        /// InitializeComponent, so DataContext must hold a MainViewModel by then.
        /// </summary>
        internal MainViewModel mainViewModel
        {
            get { return (MainViewModel)this.DataContext; }
        }

        public MainWindow()
        {
            InitializeComponent();

            // Pack URIs load the two status images from the application's own resources.
            activeImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/greenCircle.png", UriKind.RelativeOrAbsolute));
            notActiveImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/redCircle.png", UriKind.RelativeOrAbsolute));

            // Starts with the active icon; MainViewModel_PropertyChanged keeps it in sync with
            // ActivationButtonChecked afterwards.
            UpdateIcon(true);

            mainViewModel.PropertyChanged += MainViewModel_PropertyChanged;
            this.SizeChanged += WindowSizeChanged;
            this.LocationChanged += PositionChanged;
        }

        /// <summary>
        /// Rectangle is a struct, so the area is copied, edited and assigned back. Doubles are
        /// truncated: Left 120.7 becomes X 120.
        /// </summary>
        private void PositionChanged(object sender, EventArgs e)
        {
            Rectangle area = mainViewModel.MainWindowArea;
            area.X = (int)Left;
            area.Y = (int)Top;
            mainViewModel.MainWindowArea = area;
        }

        /// <summary>
        /// Saves the old area into previousWindowArea before overwriting it. A new size of 300.6 x
        /// 80.9 is stored as Width 300, Height 80.
        /// </summary>
        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Rectangle area = mainViewModel.MainWindowArea;
            previousWindowArea = mainViewModel.MainWindowArea;
            area.X = (int)Left;
            area.Y = (int)Top;
            area.Width = (int)e.NewSize.Width;
            area.Height = (int)e.NewSize.Height;
            mainViewModel.MainWindowArea = area;
        }

        /// <summary>
        /// Property names are matched as literal strings, so renaming a view-model property
        /// silently breaks these branches.
        /// </summary>
        void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ActivationButtonChecked"))
            {
                UpdateIcon(mainViewModel.ActivationButtonChecked);
            }

            if (e.PropertyName.Equals("IsCollapsedState"))
            {
                // Collapsing the window turns the prediction service off, and expanding it turns
                // the service back on.
                BaseApplication.AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled = !mainViewModel.IsCollapsedState;
            }
        }

        /// <summary>
        /// Overload that reads the current activation flag instead of taking it as a parameter.
        /// </summary>
        private void UpdateIcon()
        {
            UpdateIcon(mainViewModel.ActivationButtonChecked);
        }

        private void UpdateIcon(bool state)
        {
            Icon = state ? activeImage : notActiveImage;
        }

        public void UpdateDebugWindow()
        {
        }

        /// <summary>
        /// Exceptions from the application's close routine are logged and swallowed so window
        /// teardown continues.
        /// </summary>
        private void MainWindowClosed(object sender, EventArgs e)
        {
            try
            {
                ((App)Application.Current).OnClose(false);
            }
            catch (Exception ex)
            {
                _logger.Error("Closed exception", ex);
            }
        }

        /// <summary>
        /// Load sequence: the document manager is initialized first, then the toolbar is built
        /// hidden. Next comes the suggestion view for the configured mode. Finally the handlers are
        /// wired and focus is grabbed after a delay.
        /// </summary>
        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            var app = ((App)Application.Current);
            app.InitializeDocManager();

            // The toolbar stays hidden until its own Loaded event fires, where
            // ToolbarControl_Loaded makes it visible and closes the splash screen.
            _toolbarControl = new ToolbarControl(mainViewModel) { Margin = new Thickness(0, -1, 0, 0), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Visibility = Visibility.Hidden };

            _toolbarControl.Loaded += ToolbarControl_Loaded;

            Grid.SetRow(_toolbarControl, 1);
            Grid.SetColumn(_toolbarControl, 0);
            this.gridView.Children.Add(_toolbarControl);

            _suggestionViewModel = BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>();
            _suggestionViewModel.AddWordButtonImage = new BitmapImage(new Uri(@"pack://application:,,,/ResourcesNew/addWordButton.png", UriKind.RelativeOrAbsolute));
            _suggestionViewModel.ReplacementButtonImage = new BitmapImage(new Uri(@"pack://application:,,,/ResourcesNew/replacementButton.png", UriKind.RelativeOrAbsolute));
            _suggestionViewModel.IgnoreButtonImage = new BitmapImage(new Uri(@"pack://application:,,,/ResourcesNew/ignoreButton.png", UriKind.RelativeOrAbsolute));

            // Without follow-caret, suggestions sit under the toolbar with no bottom padding and
            // no buttons panel. With it, a Big view gets a 9-pixel bottom padding inside a
            // floating window.
            if (!BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                _suggestionViewModel.BottomPadding = new Thickness(0);
                _suggestionView = new SuggestionView(_suggestionViewModel, SuggestionView.SuggestionViewMode.Small);
                PredictionPanel.Children.Add(_suggestionView);
                _suggestionView.ShowButtonsPanel(false);
            }
            else
            {
                _suggestionViewModel.BottomPadding = new Thickness(0, 0, 0, 9);

                // The view and floating window are created only when no floating window exists
                // yet.
                if (_suggestionWindow == null)
                {
                    _suggestionView = new SuggestionView(_suggestionViewModel, SuggestionView.SuggestionViewMode.Big);
                    _suggestionWindow = new Suggestions(_suggestionViewModel, BaseApplication.InteropComponentContainer.Resolve<IBehaviourRulesManager>(), _suggestionView);
                }

                _suggestionView.ShowButtonsPanel(true);
            }

            // Subscribed before UpdateSuggestionArea so later SuggestItems and
            // CurrentVisibilityMode changes resize the area and refresh the footer.
            _suggestionViewModel.PropertyChanged += _suggestionViewModel_PropertyChanged;

            UpdateSuggestionArea(BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret);

            // Opens settings once at startup when the application asks for it.
            if (app.ShouldOpenSettingsAfterStartup)
            {
                app.ShowSettings(true);
            }

            // Embedded rebuilds in UpdateView raise this to 10.
            mainViewModel.ButtonsBlockMinHeight = 0;
            // Lets the toolbar react when a whole-document spell check finishes.
            BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().SpellCheckDocumentFinishedEvent += _toolbarControl.OnSpellCheckDocumentFinished;
            // Binds this window's state to the persisted BaseWindowState from user settings.
            WindowPositionBindingHelper.BindWindowState(this, BaseApplication.AppComponentContainer.Resolve<IUserSettings>().BaseWindowState);

            // This overload updates the suggestion view's visibility mode, not the window icon.
            this.UpdateIcon(_suggestionViewModel.CurrentVisibilityMode);

            // Waits 200 ms on a background task, then marshals back to the UI thread to fetch the
            // window handle and force it to the foreground with keyboard focus.
            Task.Factory.StartNew(() => Thread.Sleep(200)).ContinueWith((reading) =>
            {
                this.Dispatcher?.Invoke((Action)(() =>
                {
                    HwndSource source = PresentationSource.FromVisual(this) as HwndSource;

                    NativeMethods.SetForegroundWindow(source.Handle);
                    NativeMethods.SetFocus(source.Handle);

                    BaseDocumentHandler.FixIssueWithFocus(source.Handle, 200);
                }));
            });
        }

        /// <summary>
        /// SuggestItems changes recompute ignore-button visibility and resize the area.
        /// CurrentVisibilityMode changes refresh the footer bindings.
        /// </summary>
        void _suggestionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SuggestItems")
            {
                // The ignore button shows only in Small visibility mode with a non-empty active
                // word.
                this.InvokeWithCheckAccess(() =>
                {
                    ((MainViewModel)(this.DataContext)).IsIgnoreButtonVisible = _suggestionViewModel.CurrentVisibilityMode == VisibilityMode.Small
                                                                                && !string.IsNullOrEmpty(_suggestionViewModel.ActiveWord);
                });

                this.UpdateSuggestionArea(BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret);
            }

            if (e.PropertyName == "CurrentVisibilityMode")
            {
                this.UpdateIcon(_suggestionViewModel.CurrentVisibilityMode);
                mainViewModel.Update("FootterButtonsBrush");
                mainViewModel.Update("FooterBrush");
                mainViewModel.Update("BottomRoundedThickness");
            }
        }

        /// <summary>
        /// While ShowInTaskbar is true (the minimized-to-taskbar state set in
        /// MainWindow_StateChanged) nothing is resized. Otherwise the toolbar width is pinned first
        /// and the embedded view is set 10 pixels narrower: a toolbar of 410 gives a view of 400.
        /// In follow-caret mode the view keeps its own width.
        /// </summary>
        public void UpdateSuggestionArea(bool predictionFollowCaret)
        {
            this.InvokeWithCheckAccess(() =>
            {
                if (this.ShowInTaskbar)
                {
                    return;
                }

                double width = _toolbarControl.GetActualWidth();
                _toolbarControl.Width = width;
                _toolbarControl.UpdateLayout();
                _suggestionView.Width = predictionFollowCaret ? _suggestionView.Width : _toolbarControl.ActualWidth - 10;
                _suggestionView.UpdateLayout();
                mainViewModel.Update("BottomRoundedThickness");
                mainViewModel.Update("IsCollapseButtonVisible");
                mainViewModel.Update("CollapseButtonHeight");
                UpdateLayout();
            });
        }

        /// <summary>
        /// Despite its name, this overload forwards the mode to the suggestion view rather than
        /// changing the window icon.
        /// </summary>
        private void UpdateIcon(VisibilityMode mode)
        {
            this._suggestionView.UpdateView(mode);
        }

        /// <summary>
        /// Runs once the toolbar is in the visual tree. Only then is the window shown as ready and
        /// the app-wide MouseUp and DocumentChanged events are subscribed.
        /// </summary>
        private void ToolbarControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._toolbarControl.Visibility = Visibility.Visible;
            Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.CloseSplashScreenWindow();
            this.Activate();

            var app = ((App)Application.Current);
            app.MouseUp += MouseUp;
            app.DocumentChanged += App_DocumentChanged;
        }

        void App_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            CollapseSubMenu();
        }

        void MouseUp(object sender, EventArgs e)
        {
            CollapseSubMenu();
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread. The share submenu is closed only
        /// when it is open and the pointer is not over the share button, so a click on the button
        /// itself does not immediately close it.
        /// </summary>
        private void CollapseSubMenu()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (!this._toolbarControl.ShareButton.IsMouseOver && this._toolbarControl.SubmenuPopup.IsVisible)
                {
                    this._toolbarControl.ShareButton.IsSubmenuOpen = false;
                }
            }));
        }

        /// <summary>
        /// Embedded mode re-prepares the suggestions and re-raises SuggestItems when the view has
        /// items. Follow-caret mode asks the floating window to show only its progress state, when
        /// it is visible or the active document is of the Office type.
        /// </summary>
        public void ShowProgressOnly()
        {
            if (!BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                if (this._suggestionView == null)
                {
                    return;
                }

                if (!this._suggestionView.IsEmpty)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().PrepareSuggestions();
                        ((SuggestionsViewModel)this._suggestionView.DataContext).Update("SuggestItems");
                    }));
                }
            }
            else if (this._suggestionWindow?.Visibility == Visibility.Visible || (BaseApplication.DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Office &&
                                         BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret))
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    _suggestionWindow?.ShowProgressOnly();
                }));
            }
        }

        /// <summary>
        /// Embedded mode refreshes the list the same way as ShowProgressOnly. In follow-caret mode
        /// a visible floating window has its suggestions prepared and is then hidden.
        /// </summary>
        public void HideSuggestionForm(AppViewMode mode)
        {
            if (!BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                if (this._suggestionView == null)
                {
                    return;
                }

                if (!this._suggestionView.IsEmpty)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().PrepareSuggestions();
                        ((SuggestionsViewModel)this._suggestionView.DataContext).Update("SuggestItems");
                    }));
                }
            }
            else if (this._suggestionWindow?.Visibility == Visibility.Visible)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().PrepareSuggestions();
                    this._suggestionWindow.Hide();
                }));
            }
        }

        public ToolbarControl Toolbar { get { return _toolbarControl; } }

        /// <summary>
        /// Rebuilds the suggestion view for the current settings. The old view is unsubscribed
        /// before its reference is dropped, so it stops reacting to the shared view model, and a
        /// new view is created for the chosen mode.
        /// </summary>
        public void UpdateView()
        {
            Invoker.InvokeWithCheckAccess(() =>
            {
                // When prediction is disabled while the view is in Big mode, the list is emptied,
                // the activate button is unchecked and the view drops to Small mode.
                if (!BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionEnabled && ((SuggestionsViewModel)(this._suggestionView.DataContext)).CurrentVisibilityMode == VisibilityMode.Big)
                {
                    ((SuggestionsViewModel)(this._suggestionView.DataContext)).UpdateSuggestions(new Ixrarel.SpellCheckProvider.API.Suggestion[0]);
                    this.ActivateButton.IsChecked = false;
                    this._suggestionView.UpdateView(VisibilityMode.Small);
                }

                if (!BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret)
                {
                    this.PredictionPanel.Children.Remove(_suggestionView);
                    _suggestionViewModel.BottomPadding = new Thickness(0);

                    // Switching to embedded mode closes any floating window first, after detaching
                    // the view from it.
                    if (this._suggestionWindow != null)
                    {
                        this._suggestionWindow.RemoveView();
                        this._suggestionWindow.Close();
                        this._suggestionWindow = null;
                    }

                    // Clears the owner handle on the view model, since no floating window owns the
                    // list in embedded mode.
                    _suggestionViewModel.OwnerWnd = null;
                    _suggestionView.Unsubscribe();
                    _suggestionView = null;

                    _suggestionView = new SuggestionView(_suggestionViewModel, SuggestionView.SuggestionViewMode.Small);

                    // Grid placement for the new embedded view: row 2, column 0.
                    Grid.SetRow(_suggestionView, 2);
                    Grid.SetColumn(_suggestionView, 0);

                    mainViewModel.ButtonsBlockMinHeight = 10;

                    _suggestionView.ShowButtonsPanel(false);

                    this.PredictionPanel.Children.Add(_suggestionView);
                    _suggestionView.UpdateHotkeys();
                    this.UpdateLayout();

                    // Resets the prediction state with an empty list, empty strings and zero so
                    // the new embedded view starts blank.
                    _suggestionViewModel.UpdatePrediction(new List<Ixrarel.SpellCheckProvider.API.Suggestion>(), string.Empty, string.Empty, 0, new WordInfo());
                }
                else
                {
                    // Follow-caret mode removes the embedded view from the panel and resets the
                    // minimum height it needed.
                    if (this.PredictionPanel.Children.Contains(_suggestionView))
                    {
                        this.PredictionPanel.Children.Remove(_suggestionView);
                        mainViewModel.ButtonsBlockMinHeight = 0;
                    }

                    _suggestionViewModel.BottomPadding = new Thickness(0, 0, 0, 9);
                    this._suggestionWindow?.Close();

                    this._suggestionWindow = null;
                    _suggestionView.Unsubscribe();
                    _suggestionView = null;

                    _suggestionView = new SuggestionView(_suggestionViewModel, SuggestionView.SuggestionViewMode.Big);
                    _suggestionView.CurrentViewMode = SuggestionView.SuggestionViewMode.Big;

                    if (this._suggestionWindow == null)
                    {
                        // The floating window is built from the SuggestionsViewModel resolved from
                        // the container rather than from the _suggestionViewModel field.
                        _suggestionWindow = new Suggestions(BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>(), BaseApplication.InteropComponentContainer.Resolve<IBehaviourRulesManager>(), _suggestionView);
                    }

                    _suggestionView.ShowButtonsPanel(true);
                    _suggestionView.UpdateHotkeys();
                    _suggestionWindow.UpdateLayout();
                }

                // Both branches end by resizing the area for the current setting.
                this.UpdateSuggestionArea(BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret);
            });
        }

        /// <summary>
        /// base.OnClosing raises the Closing event first, so a cancellation set by a Closing
        /// handler is seen here and teardown is skipped.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (e.Cancel)
            {
                return;
            }

            if (this._suggestionWindow != null)
            {
                this._suggestionWindow.Close();
            }

            BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>().OnClose(false);
        }

        /// <summary>
        /// Closing this window shuts down the whole application.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Hit-tests a screen point from a Windows Forms mouse event. In embedded mode it tests
        /// MainWindowArea, whose right and bottom edges are exclusive. With X=100 and Width=300,
        /// x=399 is inside and x=400 is not.
        /// </summary>
        public bool IsMouseInSuggestionWindow(MouseEventArgs mouseEventArgs)
        {
            if (BaseApplication.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>().PredictionFollowCaret)
            {
                // In follow-caret mode both the current and the last device-space rectangles of a
                // visible floating window count as a hit.
                bool isContainNotActual = false;
                bool isContainActual = false;
                if (this._suggestionWindow != null && this._suggestionWindow.IsVisible)
                {
                    isContainNotActual = this._suggestionWindow.LastActualDeviceWindowRect.Contains(mouseEventArgs.Location);
                    isContainActual = this._suggestionWindow.ActualDeviceWindowRect.Contains(mouseEventArgs.Location);
                }

                // True for any handler type other than CHM, and also when there is no active
                // handler, because null is not equal to CHM.
                bool isNotWordApplication = BaseApplication.DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.CHM;
                if (isNotWordApplication)
                {
                    return isContainActual || isContainNotActual;
                }

                // For CHM, the logical window rectangle is also tested when it has a height.
                // Otherwise the last device rectangle is tested.
                bool isMouseOverWindow = false;
                if (this._suggestionWindow != null && this._suggestionWindow.IsVisible)
                {
                    Suggestions window = this._suggestionWindow;
                    if (window?.ActualWindowRect.Height > 0)
                    {
                        Suggestions window1 = this._suggestionWindow;
                        isMouseOverWindow = window1?.ActualWindowRect.Contains(mouseEventArgs.Location) ?? false;
                    }
                    else
                    {
                        Suggestions wind = this._suggestionWindow;
                        isMouseOverWindow = wind?.LastActualDeviceWindowRect.Contains(mouseEventArgs.Location) ?? false;
                    }
                }

                return isContainActual || isContainNotActual || isMouseOverWindow;
            }
            else
            {
                _logger.Debug($"IsMouseInSuggestionWindow mainViewModel.Contains{mainViewModel.MainWindowArea.Contains(mouseEventArgs.Location)}  \n PreviousWindowArea.Contains {previousWindowArea.Contains(mouseEventArgs.Location)}");
                
                return mainViewModel.MainWindowArea.Contains(mouseEventArgs.Location);
            }
        }

        /// <summary>
        /// Clears the own-window focus flag. In document-check mode the ignore event goes to the
        /// view model. Otherwise focus returns to the active document window, and 200 ms later the
        /// suggestion list is emptied on the UI thread.
        /// </summary>
        private void mnuIgnoreWord_Click(object sender, MouseButtonEventArgs e)
        {
            BaseApplication.DocumentManager.IsOwnProcWindowInFocus = false;

            _logger.Debug("IgnoreButton_OnClick");

            if (_suggestionViewModel.IsCheckDocumentMode)
            {
                _suggestionViewModel.OnFireEvent(_suggestionViewModel.IgnoreEvent);
            }

            if (BaseApplication.DocumentManager.ActiveDocumentHandler != null &&
                !_suggestionViewModel.IsCheckDocumentMode)
            {
                NativeMethods.SetForegroundWindow(BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd);
                NativeMethods.SetFocus(BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd);

                Task.Factory.StartNew(() => Thread.Sleep(200)).ContinueWith((reading) =>
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        _suggestionViewModel.UpdateSuggestions(new Ixrarel.SpellCheckProvider.API.Suggestion[0]);
                    }));
                });
            }
        }

        /// <summary>
        /// Ends the whole-document check and hides the ignore button directly on the main view
        /// model.
        /// </summary>
        private void IgnoreAllButton_OnClick(object sender, MouseButtonEventArgs e)
        {
            BaseApplication.DocumentManager.IsOwnProcWindowInFocus = false;

            _suggestionViewModel.QuitSpellcheckDocument();
            ((MainViewModel)(this.DataContext)).IsIgnoreButtonVisible = false;
        }

        private void LearnWordButton_OnClick(object sender, MouseButtonEventArgs e)
        {
            _suggestionViewModel.OnFireEvent(_suggestionViewModel.LearnWordEvent);
        }

        private void AddReplacementButton_OnClick(object sender, MouseButtonEventArgs e)
        {
            BaseApplication.DocumentManager.IsOwnProcWindowInFocus = false;

            _suggestionViewModel.OnFireEvent(_suggestionViewModel.AddReplacementEvent);
        }

        /// <summary>
        /// Runs once the window handle exists. It clears the 0x10000 bit from the window style and
        /// adds WS_EX_NOACTIVATE, so clicking the window does not take activation away from the
        /// document being edited. It then posts the horizontal DPI as an analytics event.
        /// </summary>
        private void MainWindowSourceInitialized(object sender, EventArgs e)
        {
            var wndint = new WindowInteropHelper(this);
            var handle = wndint.Handle;
            if (handle == IntPtr.Zero)
                return;
            var style = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_STYLE);
            const int StopAppear = ~0x10000;
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_STYLE, (style & StopAppear));
            var extendedStyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);

            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_EXSTYLE, (extendedStyle | NativeMethods.WS_EX_NOACTIVATE));
            BaseApplication.AppComponentContainer.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("DPI", PointToWpfCoordinateConverter.GetDpiX().ToString(CultureInfo.InvariantCulture), "", -1, "");
        }

        /// <summary>
        /// The icon is refreshed from the flag before the toolbar toggles it. When activation ends
        /// up off, the suggestion form is hidden.
        /// </summary>
        public void ActivateButtonClick()
        {
            this.UpdateIcon();
            this.Toolbar.ActivateButton_OnClick(null, null);

            if (!mainViewModel.ActivationButtonChecked)
            {
                this.HideSuggestionForm(BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CurrentViewMode);
            }
        }

        public void UpdateSuggestionsWindowPosition(int left, int top, int bottom)
        {
            if (this._suggestionWindow != null)
            {
                this._suggestionWindow.UpdateSuggestionsWindowPosition(left, top, bottom);
            }
        }

        /// <summary>
        /// Collapsing hides the suggestion view. Expanding shows it and feeds a Keys.None keydown
        /// through the application's key processing.
        /// </summary>
        private void bSuggestion_Click(object sender, RoutedEventArgs e)
        {
            if (_suggestionView != null)
            {
                if (mainViewModel.IsCollapsedState)
                {
                    _suggestionView.Visibility = Visibility.Collapsed;
                    mainViewModel.IsCollapesd = true;
                }
                else
                {
                    mainViewModel.IsCollapesd = false;
                    _suggestionView.Visibility = Visibility.Visible;
                
                    ((BaseApplication)Application.Current).ProcessKeydown(new KeyEventArgsExt(System.Windows.Forms.Keys.None));
                }
            }

            BaseApplication.DocumentManager.IsOwnProcWindowInFocus = false;
        }
        
        /// <summary>
        /// Minimizing while not on the taskbar puts the window there. Under the guard it swaps the
        /// icon, goes Normal, hides, turns ShowInTaskbar on and minimizes again, then shows the
        /// window so it reappears as a minimized taskbar button.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (!isRestoringFromTray)
            {
                App.StateOfMainWindow = WindowState;
                switch (this.WindowState)
                {
                    case WindowState.Maximized:
                        break;
                    case WindowState.Minimized:
                        if (!this.ShowInTaskbar)
                        {
                            originalIcon = Icon;
                            Icon = activeImage;
                            isRestoringFromTray = true;
                            WindowState = WindowState.Normal;
                            Hide();
                            ShowInTaskbar = true;
                            WindowState = WindowState.Minimized;
                            isRestoringFromTray = false;
                            Show();
                        }

                        break;
                    // Restoring puts the saved icon back, takes the window off the taskbar, resets
                    // LastActiveProcessId to 0, refreshes the view and shrinks the window back to
                    // its content.
                    case WindowState.Normal:
                        Icon = originalIcon;
                        ShowInTaskbar = false;
                        BaseApplication.LastActiveProcessId = 0;
                        this.UpdateIcon(_suggestionViewModel.CurrentVisibilityMode);
                        ChangeWindowSize();
                        break;
                    default:
                        break;
                }
             }
        }

        /// <summary>
        /// Switches to manual sizing at 0 x 0 and then back to content sizing, so the window
        /// shrinks to fit instead of keeping its larger size.
        /// </summary>
        private void ChangeWindowSize()
        {
            this.SizeToContent = SizeToContent.Manual;
            this.Width = 0;
            this.Height = 0;
            this.UpdateLayout();
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.UpdateLayout();
        }

        /// <summary>
        /// Re-reads all toolbar properties, resizes the suggestion area and re-raises SuggestItems
        /// on the view.
        /// </summary>
        public void UpdateToolbar()
        {
            mainViewModel.UpdateAllToolbarProperties();
            this.UpdateLayout();
            this.UpdateSuggestionArea(BaseApplication.AppComponentContainer.Resolve<IUserSettings>().CorrectionAndPredictionSettings.PredictionFollowCaret);
            this._suggestionView.Update("SuggestItems");
        }

        /// <summary>
        /// Asks for confirmation only when the window is visible and the user has not opted out.
        /// The checkbox choice is saved whatever the answer, and only No cancels the close. Any
        /// exception is logged and the close goes ahead.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            try
            {
                if (Visibility == Visibility.Visible && !BaseApplication.AppComponentContainer.Resolve<IUserSettings>().DoNotShowExitConfirmationAgain)
                {
                    MessageDialogWithCheckbox window = new MessageDialogWithCheckbox(
                        LingDysProductConfig.Instance,
                        string.Format(TranslationSource.Instance["ExitConfirmationMessageBox"],
                            "Lingdys"), MessageBoxButton.YesNo, false, true, MessageBoxImage.Asterisk)
                    {
                        Owner = null,
                        Topmost = true
                    };

                    window.ShowDialog();
                    BaseApplication.AppComponentContainer.Resolve<IUserSettings>().DoNotShowExitConfirmationAgain = window.DoNotShowThisAgainChecked;

                    if (window.Result == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Closing exception", ex);
            }
        }

        /// <summary>
        /// Refreshes the layout of the floating window when one exists, otherwise the embedded
        /// view.
        /// </summary>
        public void Refresh()
        {
            if (this._suggestionWindow != null)
            {
                _suggestionWindow.UpdateLayout();
            }
            else
            {
                _suggestionView.UpdateLayout();
            }
        }

        /// <summary>
        /// Moving the window gives up the own-process focus state held by the suggestion view
        /// model.
        /// </summary>
        private void MainWindowLocationChanged(object sender, System.EventArgs e)
        {
            _suggestionViewModel.ReleaseOwnProcWindowInFocus();
        }

        /// <summary>
        /// A left press anywhere on the window surface that reaches this override starts a drag of
        /// the window.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnMinimize_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            this.ActivateButtonClick();
        }
    }
}
