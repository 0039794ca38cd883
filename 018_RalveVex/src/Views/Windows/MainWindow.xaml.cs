/*
 * Code-behind for the toolbar window. It localises and skins the buttons, forwards each click to
 * App.Engine, and mirrors engine and settings values into dependency properties that drive which
 * buttons are shown and enabled. Window_SourceInitialized is the real start-up path: once the
 * native handle exists, it installs the WndProc hook and applies features, skin and visibility. It
 * then starts five BackgroundWorker polling loops and, for one speech preference, a
 * DispatcherTimer. The workers read shared state (App.IsLoading, App.IsClosing,
 * ForegroundWindowHandle, CurrentScreen) and post UI changes back through Dispatcher.BeginInvoke,
 * while the DockHelper events keep ScreenDockEdge and the stored dock setting in step.
 * Window_Closing sets App.IsClosing first, undoes docking and hooks, cancels the workers and waits
 * for their running flags to clear before calling App.Close.
 */
namespace RalveVex.Views.Windows
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Media;
    using System.Windows.Media;
    using System.Windows.Interop;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Jalnetro.Components.WindowsAPI;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Shell;
    using NETWORKLIST;
    using Microsoft.Win32;
    using Talsatec;
    using Talsatec.GA4Helper;
    using Jalnetro.Components.GoogleAnalytics4;
    using Talsatec.ClsInterface;
    using RalveVex.Utility;
    using RalveVex.Views.Components;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created only when SpeechRecognitionPreference is Dragon and stays null otherwise, which
        /// is why Window_Closing stops it through a null-conditional call.
        /// </summary>
        private DispatcherTimer DragonButtonWatcher;

        /// <summary>
        /// HwndSource for this window's handle. WndProc is attached to it in
        /// Window_SourceInitialized, so native messages reach WndProc only after that point.
        /// </summary>
        private HwndSource wndprocSource;

        /// <summary>
        /// Flags for NativeMethods.keybd_event: a zero flag presses a key and KEYEVENTF_KEYUP
        /// releases it. BtnDictate_Click uses both to synthesise a key chord.
        /// </summary>
        private const int KEYEVENTF_EXTENDEDKEY = 1;
        private const int KEYEVENTF_KEYUP = 2;
        private const int KEYEVENTF_KEYDOWN = 0;
        /// <summary>
        /// Virtual-key codes for the left Windows key (0x5B) and the H key (0x48).
        /// </summary>
        private const int VK_LWIN = 91;
        private const int VK_H = 72;

        /// <summary>
        /// Messages handled in WndProc: WM_MOVE and WM_EXITSIZEMOVE re-apply top docking,
        /// WM_SYSCOLORCHANGE refreshes the theme, and WM_USER carries a ToolbarMessages command in
        /// wParam.
        /// </summary>
        private const int WM_MOVE = 3;
        private const int WM_SYSCOLORCHANGE = 21;
        private const int WM_EXITSIZEMOVE = 562;
        private const int WM_USER = 1024;

        /// <summary>
        /// Style for top-level toolbar items. UpdateToolbarSkin chooses it from the current size
        /// and from whether captions are shown.
        /// </summary>
        public static readonly DependencyProperty
            ToolbarItemStyleProperty = DependencyProperty
                .Register("ToolbarItemStyle", typeof(Style), typeof(MainWindow));

        public Style ToolbarItemStyle
        {
            get { return (Style)GetValue(ToolbarItemStyleProperty); }
            set { SetValue(ToolbarItemStyleProperty, value); }
        }

        /// <summary>
        /// Style for submenu items. The extra-application items built in InitExtras bind to this
        /// property, so a later size change restyles them without rebuilding the menu.
        /// </summary>
        public static readonly DependencyProperty
            ToolbarSubItemStyleProperty = DependencyProperty
                .Register("ToolbarSubItemStyle", typeof(Style), typeof(MainWindow));

        public Style ToolbarSubItemStyle
        {
            get { return (Style)GetValue(ToolbarSubItemStyleProperty); }
            set { SetValue(ToolbarSubItemStyleProperty, value); }
        }

        /// <summary>
        /// Icon objects swapped onto btnPlay and btnDictate as playback or microphone state
        /// changes. UpdateToolbarSkin reloads them from the current skin, and LoadIcons fills any
        /// that are still null.
        /// </summary>
        public object PlayIcon { get; set; }

        public object PlayOnIcon { get; set; }

        public object DictateIcon { get; set; }

        public object DictateRecordIcon { get; set; }

        public object DictatePauseIcon { get; set; }

        public static readonly DependencyProperty
            ShowScanButtonProperty = DependencyProperty
                .Register("ShowScanButton", typeof(bool), typeof(MainWindow));

        /// <summary>
        /// The Show... CLR wrappers are the only place that also pushes the value into App.Engine
        /// and refreshes the separators; a binding or a direct SetValue on the dependency property
        /// skips both steps. This wrapper and ShowDictateButton update only the window, not the
        /// engine.
        /// </summary>
        public bool ShowScanButton
        {
            get { return (bool)GetValue(ShowScanButtonProperty); }
            set 
            {
                SetValue(ShowScanButtonProperty, value); 
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowPlayButtonProperty = DependencyProperty
                .Register("ShowPlayButton", typeof(bool), typeof(MainWindow));

        /// <summary>
        /// Writes App.Engine first, then the dependency property, then recomputes the separators.
        /// The same three-step order repeats in the Show...Button setters below.
        /// </summary>
        public bool ShowPlayButton 
        {
            get { return (bool)GetValue(ShowPlayButtonProperty); }
            set 
            {
                App.Engine.ShowPlayButton = value;
                SetValue(ShowPlayButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowDictateButtonProperty = DependencyProperty
                .Register("ShowDictateButton", typeof(bool), typeof(MainWindow));

        public bool ShowDictateButton
        {
            get { return (bool)GetValue(ShowDictateButtonProperty); }
            set
            {
                SetValue(ShowDictateButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowFontButtonProperty = DependencyProperty
                .Register("ShowFontButton", typeof(bool), typeof(MainWindow));

        public bool ShowFontButton
        {
            get { return (bool)GetValue(ShowFontButtonProperty); }
            set
            {
                App.Engine.ShowFontButton = value;
                SetValue(ShowFontButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowHomophonesButtonProperty = DependencyProperty
                .Register("ShowHomophonesButton", typeof(bool), typeof(MainWindow));

        public bool ShowHomophonesButton
        {
            get { return (bool)GetValue(ShowHomophonesButtonProperty); }
            set
            {
                App.Engine.ShowHomophonesButton = value;
                SetValue(ShowHomophonesButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowCheckButtonProperty = DependencyProperty
                .Register("ShowCheckButton", typeof(bool), typeof(MainWindow));

        public bool ShowCheckButton
        {
            get { return (bool)GetValue(ShowCheckButtonProperty); }
            set
            {
                App.Engine.ShowCheckButton = value;
                SetValue(ShowCheckButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowPredictionButtonProperty = DependencyProperty
                .Register("ShowPredictionButton", typeof(bool), typeof(MainWindow));

        public bool ShowPredictionButton
        {
            get { return (bool)GetValue(ShowPredictionButtonProperty); }
            set
            {
                App.Engine.ShowPredictionButton = value;
                SetValue(ShowPredictionButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowSaveButtonProperty = DependencyProperty
                .Register("ShowSaveButton", typeof(bool), typeof(MainWindow));

        public bool ShowSaveButton
        {
            get { return (bool)GetValue(ShowSaveButtonProperty); }
            set
            {
                App.Engine.ShowSaveButton = value;
                SetValue(ShowSaveButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowExtrasButtonProperty = DependencyProperty
                .Register("ShowExtrasButton", typeof(bool), typeof(MainWindow));

        public bool ShowExtrasButton
        {
            get { return (bool)GetValue(ShowExtrasButtonProperty); }
            set
            {
                App.Engine.ShowExtrasButton = value;
                SetValue(ShowExtrasButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowHelpButtonProperty = DependencyProperty
                .Register("ShowHelpButton", typeof(bool), typeof(MainWindow));

        public bool ShowHelpButton
        {
            get { return (bool)GetValue(ShowHelpButtonProperty); }
            set
            {
                App.Engine.ShowHelpButton = value;
                SetValue(ShowHelpButtonProperty, value);
                UpdateSepVisibility();
            }
        }

        public static readonly DependencyProperty
            ShowUndockButtonProperty = DependencyProperty
                .Register("ShowUndockButton", typeof(bool), typeof(MainWindow));

        /// <summary>
        /// Changing this does not recompute the separators, since no separator group includes the
        /// undock button.
        /// </summary>
        public bool ShowUndockButton
        {
            get { return (bool)GetValue(ShowUndockButtonProperty); }
            set { SetValue(ShowUndockButtonProperty, value); }
        }

        /// <summary>
        /// FontButtonEnabled, SpacingButtonEnabled and HomophonesButtonEnabled are rewritten every
        /// 200 ms by EnabledWatcher, according to the window that last had focus.
        /// </summary>
        public static readonly DependencyProperty
            FontButtonEnabledProperty = DependencyProperty
                .Register("FontButtonEnabled", typeof(bool), typeof(MainWindow));

        public bool FontButtonEnabled
        {
            get { return (bool)GetValue(FontButtonEnabledProperty); }
            set { SetValue(FontButtonEnabledProperty, value); }
        }

        public static readonly DependencyProperty 
            SpacingButtonEnabledProperty = DependencyProperty
                .Register("SpacingButtonEnabled", typeof(bool), typeof(MainWindow));

        public bool SpacingButtonEnabled
        {
            get { return (bool)GetValue(SpacingButtonEnabledProperty); }
            set { SetValue(SpacingButtonEnabledProperty, value); }
        }

        public static readonly DependencyProperty 
            HomophonesButtonEnabledProperty = DependencyProperty
                .Register("HomophonesButtonEnabled", typeof(bool), typeof(MainWindow));

        public bool HomophonesButtonEnabled
        {
            get { return (bool)GetValue(HomophonesButtonEnabledProperty); }
            set { SetValue(HomophonesButtonEnabledProperty, value); }
        }

        /// <summary>
        /// False while the Dragon preference is active, until DragonButtonWatcher_Tick reads a
        /// microphone state of 1, 2 or 3. Set true at start-up for the Windows preference.
        /// </summary>
        public static readonly DependencyProperty EnableDictateButtonProperty = DependencyProperty
            .Register("EnableDictateButton", typeof(bool), typeof(MainWindow));

        public bool EnableDictateButton
        {
            get { return (bool)GetValue(EnableDictateButtonProperty); }
            set { SetValue(EnableDictateButtonProperty, value); }
        }

        /// <summary>
        /// Separator visibility comes from the live Visibility of each group's buttons: sep0
        /// follows Scan, sep1 Play/Stop/Dictate, sep2 Font/Spacing, and sep3 the five extras-group
        /// buttons. A separator shows when any button of its group is visible.
        /// </summary>
        private bool ScanSeparatorVisible => btnScan.Visibility == Visibility.Visible;

        private bool PlaySeparatorVisible => btnPlay.Visibility == Visibility.Visible ||
                                            btnStop.Visibility == Visibility.Visible ||
                                            btnDictate.Visibility == Visibility.Visible;
        
        /// <summary>
        /// Example: with btnFont collapsed and btnSpacing visible, FontSeparatorVisible is true and
        /// sep2 stays shown; only when both are collapsed does sep2 hide.
        /// </summary>
        private bool FontSeparatorVisible => btnFont.Visibility == Visibility.Visible ||
                                            btnSpacing.Visibility == Visibility.Visible;

        private bool ExtrasSeparatorVisible => btnHomophones.Visibility == Visibility.Visible ||
                                                btnCheck.Visibility == Visibility.Visible ||
                                                btnPrediction.Visibility == Visibility.Visible ||
                                                btnSave.Visibility == Visibility.Visible ||
                                                btnExtras.Visibility == Visibility.Visible;

        /// <summary>
        /// Each flag is set true by its worker's DoWork on the worker thread and cleared by its
        /// RunWorkerCompleted handler, and Window_Closing polls all five until they are false. A
        /// flag becomes true only once DoWork has actually started.
        /// </summary>
        private bool ScreenDockWatcherRunning { get; set; }

        private bool WindowDockWatcherRunning { get; set; }

        private bool EnabledWatcherRunning { get; set; }
        
        private bool TextUnderMouseWatcherRunning { get; set; }

        private bool OnlineStatusWatcherRunning { get; set; }

        /// <summary>
        /// Native handle of this window, IntPtr.Zero until Window_SourceInitialized. It is used for
        /// screen lookup and GetWindowRect, and is handed to App.Engine.ToolbarHandle.
        /// </summary>
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// Hook on the window's message loop. It does nothing once App.IsClosing is set and always
        /// returns IntPtr.Zero. handled is set to true only when a move message re-docks the bar to
        /// the top, so other messages still get WPF's default handling.
        /// </summary>
        [DebuggerStepThrough]
        private IntPtr WndProc(IntPtr hWnd, int msg,
            IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (App.IsClosing) return IntPtr.Zero;

            switch (msg)
            {
                case WM_MOVE:
                // While the bar is docked to the top edge, every move or end of a drag re-applies
                // Dock(Top), which snaps the bar back instead of letting it be dragged away.
                case WM_EXITSIZEMOVE:
                    if (ScreenDockEdge == AppBarEdge.Top)
                    {
                        ScreenDockHelper.Dock(AppBarEdge.Top);
                        handled = true;
                    }
                    break;
                // lParam of this message points to a string naming the changed setting. Only the
                // ImmersiveColorSet notification, which Windows sends when the colour theme
                // changes, triggers a theme refresh.
                case NativeMethods.WM_WININICHANGE:
                    string ws = Marshal.PtrToStringAuto(lParam);
                    if (ws == "ImmersiveColorSet")
                    {
                        ((App)Application.Current).UpdateAppTheme();
                    }
                    break;
                // System colours changed
                case WM_SYSCOLORCHANGE:
                    ((App)Application.Current).UpdateAppTheme();
                    break;
                case WM_USER:
                    // For WM_USER the command sits in the low 32 bits of wParam; for
                    // UpdateTTSState the TTSState value is carried in lParam.
                    ToolbarMessages wParam32 = (ToolbarMessages)(wParam.ToInt32());
                    switch (wParam32)
                    {
                        case ToolbarMessages.SetExplicitFocus:
                            Focus();
                            break;
                        case ToolbarMessages.TogglePrediction:
                            TogglePrediction();
                            break;
                        case ToolbarMessages.Options:
                            OpenSettings();
                            break;
                        case ToolbarMessages.Help:
                            OpenHelp();
                            break;
                        case ToolbarMessages.UpdateTTSState:
                            switch ((TTSState)lParam.ToInt32())
                            {
                                // TTS state flow: Started disables play so a second click cannot
                                // start speech again, Playing swaps to the on-icon but leaves the
                                // button disabled, and Inactive restores both the icon and the
                                // enabled state. Any other value is ignored.
                                case TTSState.TTSInactive: // Inactive
                                    btnPlay.Icon = PlayIcon;
                                    btnPlay.IsEnabled = true;
                                    break;
                                case TTSState.TTSStarted: // Started (avoid double clicking)
                                    btnPlay.IsEnabled = false;
                                    break;
                                case TTSState.TTSPlaying: // Playing
                                    btnPlay.Icon = PlayOnIcon;
                                    break;
                            }
                            break;
                        case ToolbarMessages.RestoreWindowIfMinimized:
                            Show();
                            break;
                        case ToolbarMessages.VoiceSpeedFasterNotification:
                        case ToolbarMessages.VoiceSpeedSlowerNotification:
                            // If App.SettingsWindow is null, the property access throws a
                            // NullReferenceException, which is swallowed, so the message then has
                            // no effect.
                            try
                            {
                                // the slider has to show the speed that was changed elsewhere
                                if (App.SettingsWindow.SpeechPage != null)
                                    App.SettingsWindow.SpeechPage.VoiceSpeed = App.Engine.VoiceSpeed;
                            }
                            catch (NullReferenceException) { }
                            break;
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Screen under the window handle, refreshed on every LocationChanged. ScreenDockWatcher
        /// compares Top with its Bounds.Top; while it is null that comparison is false and no
        /// docking happens.
        /// </summary>
        private System.Windows.Forms.Screen CurrentScreen { get; set; }

        /// <summary>
        /// Edge the bar is docked to, set only by DockHelper_Docked; None means a floating window.
        /// WndProc, ScreenDockWatcher, DockToWindowSelected and Window_Closing all branch on it.
        /// </summary>
        private AppBarEdge ScreenDockEdge { get; set; }

        /// <summary>
        /// Last foreground window reported by the foreground-window hook. It is written from the
        /// hook callback and read by WindowDockWatcher's dispatcher action in lock-to-window mode.
        /// </summary>
        private IntPtr ForegroundWindowHandle { get; set; }

        /// <summary>
        /// Thresholds read from the program ini in Window_SourceInitialized. A window must be at
        /// least the toolbar width plus this difference wide, and at least MinWindowHeightToDockTo
        /// tall, before the toolbar locks to it.
        /// </summary>
        private int MinWindowWidthDifferenceToDockTo { get; set; }

        private int MinWindowHeightToDockTo { get; set; }

        /// <summary>
        /// Gap between the foreground window's right edge and the toolbar's right edge in
        /// lock-to-window mode, applied before DPI conversion. It is 150, 350 or 450 depending on
        /// the first monitor's scale.
        /// </summary>
        private int DistanceLeftOfWindow {  get; set; }

        /// <summary>
        /// Captured in DoI18n, captured again in Window_SourceInitialized and refreshed on
        /// DpiChanged. ScreenDockHelper receives the value only once, in Init.
        /// </summary>
        private DpiScale DPI { get; set; }

        /// <summary>
        /// Each watcher is a long-lived polling loop that ends only on cancellation or
        /// App.IsClosing. WorkerSupportsCancellation must be true for Window_Closing's CancelAsync
        /// calls to be accepted rather than throw.
        /// </summary>
        private BackgroundWorker ScreenDockWatcher { get; } =
            new BackgroundWorker() { WorkerSupportsCancellation = true };

        private BackgroundWorker WindowDockWatcher { get; } =
            new BackgroundWorker() { WorkerSupportsCancellation = true };

        private BackgroundWorker EnabledWatcher { get; } =
            new BackgroundWorker() { WorkerSupportsCancellation = true };

        private BackgroundWorker TextUnderMouseWatcher { get; } =
            new BackgroundWorker() { WorkerSupportsCancellation = true };

        private BackgroundWorker OnlineStatusWatcher { get; } =
            new BackgroundWorker() { WorkerSupportsCancellation = true };

        /// <summary>
        /// Handles docking to a screen edge. Its PreviewDocked and Docked events feed
        /// DockHelper_PreviewDocked and DockHelper_Docked, which keep ScreenDockEdge and the stored
        /// dock setting current.
        /// </summary>
        private RalveVex.Utility.DockHelper ScreenDockHelper { get; } = new RalveVex.Utility.DockHelper();

        /// <summary>
        /// The backing fields for ToolbarSize, ToolbarSkin and ShowCaptions are written only by
        /// UpdateToolbarSkin, which copies them back from App.Engine.
        /// </summary>
        private Talsatec.ClsInterface.ToolbarSizes toolbarSize;

        /// <summary>
        /// Instance used by TextUnderMouseWatcher on its own thread to read the text under the
        /// mouse pointer.
        /// </summary>
        internal Jalnetro.Components.TextUnderMouse.TextUnderMouse mTextUnderMouse = new Jalnetro.Components.TextUnderMouse.TextUnderMouse();

        /// <summary>
        /// The setter does not write toolbarSize itself. It stores the value in App.Engine and
        /// UpdateToolbarSkin reads it back, so the getter reflects whatever the engine kept.
        /// </summary>
        public Talsatec.ClsInterface.ToolbarSizes ToolbarSize
        {
            get => toolbarSize;
            set
            {
                App.Engine.ToolbarSize = value;
                UpdateToolbarSkin();
            }
        }

        private int toolbarSkin;

        /// <summary>
        /// The value is narrowed to short for the engine by an unchecked cast, so an out-of-range
        /// value wraps: 70000 becomes 4464. The getter then returns the engine's value as read back
        /// by UpdateToolbarSkin.
        /// </summary>
        public int ToolbarSkin
        {
            get => toolbarSkin;
            set
            {
                App.Engine.ToolbarSkin = (short)value;
                UpdateToolbarSkin();
            }
        }

        private bool showCaptions;

        /// <summary>
        /// Like ToolbarSize, the value round-trips through App.Engine. UpdateToolbarSkin then uses
        /// it to choose between the caption and no-caption item styles.
        /// </summary>
        public bool ShowCaptions
        {
            get => showCaptions;
            set
            {
                App.Engine.ShowCaptions = value;
                UpdateToolbarSkin();
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because DoI18n and InitialiseTitleBar set properties
        /// on the named XAML controls. All work that needs the native handle is left to
        /// Window_SourceInitialized.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            DoI18n();

            InitialiseTitleBar();

            if (mTextUnderMouse == null)
            {
                if (App.Engine.SpeakUnderMouse != MouseSpeakStateEnum.Off || FeaturesUtils.IsStava)
                {
                    this.mTextUnderMouse = new Jalnetro.Components.TextUnderMouse.TextUnderMouse();
                }
            }
        }

        /// <summary>
        /// Sets the custom title bar text and picks the icon by build. The exam build and the two
        /// Stava builds each get their own icon file; every other build gets the default icon.
        /// </summary>
        private void InitialiseTitleBar()
        {
            TitleBarText.Text = FeaturesUtils.BuildName;

            switch (FeaturesUtils.RalveVexBuild)
            {
                case RalveVexBuildEnum.ExamToolbar:
                    TitleBarIcon.Source = new BitmapImage(new Uri("../../Resources/Icons/RalveVexSE.ico", UriKind.Relative));
                    break;
                case RalveVexBuildEnum.StavaBeta:
                case RalveVexBuildEnum.StavaCustomer:
                    TitleBarIcon.Source = new BitmapImage(new Uri("../../Resources/Icons/TalsatecStava.ico", UriKind.Relative));
                    break;
                default:
                    TitleBarIcon.Source = new BitmapImage(new Uri("../../Resources/Icons/RalveVex.ico", UriKind.Relative));
                    break;
            }
        }

        /// <summary>
        /// Fills every button's header and tooltip from the localised toolbar resources. The three
        /// font items use the engine's Font1 to Font3 names as both header and tooltip. On a
        /// failure the error is logged, and the controls after the failing step keep their XAML
        /// values.
        /// </summary>
        private void DoI18n()
        {
            try
            {
                // Early DPI reading; Window_SourceInitialized reads it again once the window has a
                // handle.
                DPI = Utils.GetDpiScale_FromDevice(this);

                Title = FeaturesUtils.BuildName;

                Icon = RalveVex.Resources.ResourceHelper.GetProgramIcon();

                // Item Headers

                btnScan.Header = RalveVex.Resources.I18N.Toolbar.BtnScan_Text;
                btnScanPaper.Header = RalveVex.Resources.I18N.Toolbar.BtnScanPaper_Text;
                btnScanFile.Header = RalveVex.Resources.I18N.Toolbar.BtnScanFile_Text;
                btnScanScreen.Header = RalveVex.Resources.I18N.Toolbar.BtnScanScreen_Text;

                btnPlay.Header = RalveVex.Resources.I18N.Toolbar.BtnPlay_Text;
                btnStop.Header = RalveVex.Resources.I18N.Toolbar.BtnStop_Text;
                btnDictate.Header = RalveVex.Resources.I18N.Toolbar.BtnDictate_Text;

                btnFont.Header = RalveVex.Resources.I18N.Toolbar.BtnFont_Text;
                btnFontIncrease.Header = RalveVex.Resources.I18N.Toolbar.BtnFontIncrease_Text;
                btnFontDecrease.Header = RalveVex.Resources.I18N.Toolbar.BtnFontDecrease_Text;
                btnFont1.Header = App.Engine.Font1;
                btnFont2.Header = App.Engine.Font2;
                btnFont3.Header = App.Engine.Font3;
                btnFontForeground.Header = RalveVex.Resources.I18N.Toolbar.BtnFontForeground_Text;

                btnSpacing.Header = RalveVex.Resources.I18N.Toolbar.BtnSpacing_Text;
                btnSpacingCharacters.Header = RalveVex.Resources.I18N.Toolbar.BtnSpacingCharacters_Text;
                btnSpacingLines.Header = RalveVex.Resources.I18N.Toolbar.BtnSpacingLines_Text;
                btnSpacingParagraphs.Header = RalveVex.Resources.I18N.Toolbar.BtnSpacingParagraphs_Text;
                btnSpacingColumns.Header = RalveVex.Resources.I18N.Toolbar.BtnSpacingColumns_Text;

                btnHomophones.Header = RalveVex.Resources.I18N.Toolbar.BtnHomophones_Text;
                btnHomophonesCheck.Header = RalveVex.Resources.I18N.Toolbar.BtnHomophonesCheck_Text;
                btnHomophonesShow.Header = RalveVex.Resources.I18N.Toolbar.BtnHomophonesShow_Text;
                btnHomophonesHide.Header = RalveVex.Resources.I18N.Toolbar.BtnHomophonesClear_Text;

                btnCheck.Header = RalveVex.Resources.I18N.Toolbar.BtnCheck_Text;

                btnPrediction.Header = RalveVex.Resources.I18N.Toolbar.BtnPrediction_Text;

                btnSave.Header = RalveVex.Resources.I18N.Toolbar.BtnSave_Text;
                btnSaveAudio.Header = RalveVex.Resources.I18N.Toolbar.BtnSaveAudio_Text;

                btnExtras.Header = RalveVex.Resources.I18N.Toolbar.BtnExtras_Text;

                btnSettings.Header = RalveVex.Resources.I18N.Toolbar.BtnSettings_Text;

                btnHelp.Header = RalveVex.Resources.I18N.Toolbar.BtnHelp_Text;

                btnUndock.Header = RalveVex.Resources.I18N.Toolbar.BtnUndock_Text;

                btnClose.Header = RalveVex.Resources.I18N.Toolbar.BtnClose_Text;

                // Headings (tooltips)

                btnScan.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnScan_ToolTip;
                btnScanPaper.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnScanPaper_ToolTip;
                btnScanFile.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnScanFile_ToolTip;
                btnScanScreen.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnScanScreen_ToolTip;

                btnPlay.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnPlay_ToolTip;
                btnStop.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnStop_ToolTip;
                btnDictate.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnDictate_ToolTip;

                btnFont.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnFont_ToolTip;
                btnFontIncrease.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnFontIncrease_ToolTip;
                btnFontDecrease.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnFontDecrease_ToolTip;
                btnFont1.ToolTip = App.Engine.Font1;
                btnFont2.ToolTip = App.Engine.Font2;
                btnFont3.ToolTip = App.Engine.Font3;
                btnFontForeground.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnFontForeground_ToolTip;

                btnSpacing.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSpacing_ToolTip;
                btnSpacingCharacters.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSpacingCharacters_ToolTip;
                btnSpacingLines.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSpacingLines_ToolTip;
                btnSpacingParagraphs.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSpacingParagraphs_ToolTip;
                btnSpacingColumns.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSpacingColumns_ToolTip;

                btnHomophones.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnHomophones_ToolTip;
                btnHomophonesCheck.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnHomophonesCheck_ToolTip;
                btnHomophonesShow.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnHomophonesShow_ToolTip;
                btnHomophonesHide.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnHomophonesClear_ToolTip;

                btnCheck.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnCheck_ToolTip;

                btnPrediction.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnPrediction_ToolTip;

                btnSave.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSave_ToolTip;
                btnSaveAudio.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSaveAudio_ToolTip;

                btnExtras.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnExtras_ToolTip;

                btnSettings.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSettings_ToolTip;

                btnHelp.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnHelp_ToolTip;

                btnUndock.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnUndock_ToolTip;

                btnClose.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnClose_ToolTip;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Runs after UpdateToolbarSkin in Window_SourceInitialized, so PlayIcon and DictateIcon
        /// become the skin icons already on the buttons. The classic-skin lookups fill a state icon
        /// only when it is still null at that point.
        /// </summary>
        private void LoadIcons()
        {
            try
            {
                PlayIcon = btnPlay.Icon;
                if (PlayOnIcon == null)
                    PlayOnIcon = RalveVex.Resources.ResourceHelper.Icons_ToolbarClassic["Icon_PlayOn"];
                DictateIcon = btnDictate.Icon;
                if (DictateRecordIcon == null)
                    DictateRecordIcon = RalveVex.Resources.ResourceHelper.Icons_ToolbarClassic["Icon_DictateRecord"];
                if (DictatePauseIcon == null)
                    DictatePauseIcon = RalveVex.Resources.ResourceHelper.Icons_ToolbarClassic["Icon_DictatePause"];
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Sets CanExecute to true with no checks, so every command using this handler is always
        /// enabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The caption-button commands route to SystemCommands, which apply the standard minimise,
        /// maximise, restore and close actions to this window.
        /// </summary>
        private void CommandBinding_Executed_Minimize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_Executed_Maximize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_Executed_Restore(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// The engine call runs first and the analytics post second. If ScanPaper throws, no event
        /// is posted and the error is only logged. BtnScanFile_Click follows the same pattern.
        /// </summary>
        private async void BtnScanPaper_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.ScanPaper();

                GoogleAnalytics4.GA4.PostEvent("ScanFromPaperSelected", "Feature", "NA");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private async void BtnScanFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.ScanFile();

                GoogleAnalytics4.GA4.PostEvent("ScanFromFileSelected", "Feature", "NA");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Unless the bar is docked to the top of the screen, it hides and then pumps Windows Forms
        /// messages for about 200 ms (20 × 10 ms), so the hide can take effect before ScanScreen
        /// runs. When docked, the bar stays visible. The window is not shown again here.
        /// </summary>
        private async void BtnScanScreen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LanguageIndependentSettings.ToolbarDockSetting != LanguageIndependentSettings.ToolbarStatusEnum.toolbar_docked_to_top_of_screen)
                {
                    Hide();
                    for (int i = 0; i < 20; i++)
                    {
                        Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                App.Engine.ScanScreen();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private async void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.PlayTTS();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Resets the play button at once instead of waiting for an UpdateTTSState Inactive message
        /// through WndProc.
        /// </summary>
        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.StopTTS();

                btnPlay.Icon = PlayIcon;
                btnPlay.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// With the Dragon preference, the click writes TOGGLE to the DragonMicInstruction value
        /// under the shared interprocess registry key, and the button icon follows later from
        /// DragonButtonWatcher_Tick. Otherwise dictation is opened with a synthesised Win+H
        /// keystroke.
        /// </summary>
        private async void BtnDictate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Dragon.SpeechRecognitionPreference ==
                    Dragon.SpeechRecognitionPreferenceEnum.Dragon)
                {
                    Registry.SetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\Talsatec Software\Interprocess Communication", "DragonMicInstruction", "TOGGLE");
                }
                else
                {
                    // AutoSpeak is a flag set. The OnScreen flag is cleared while the synthetic
                    // keys are sent, and the saved value is written back afterwards. Example: with
                    // OnScreen and one other flag set, only the other flag is active during the
                    // keystrokes.
                    KEYECHOSTATES kes = App.Engine.AutoSpeak;
                    App.Engine.AutoSpeak = kes & ~KEYECHOSTATES.OnScreen;
                    // Press Windows, press H, release H, release Windows, so the system sees a
                    // single Win+H chord.
                    NativeMethods.keybd_event(VK_LWIN, 0, KEYEVENTF_KEYDOWN, 0);
                    NativeMethods.keybd_event(VK_H, 0, KEYEVENTF_KEYDOWN, 0);
                    NativeMethods.keybd_event(VK_H, 0, KEYEVENTF_KEYUP, 0);
                    NativeMethods.keybd_event(VK_LWIN, 0, KEYEVENTF_KEYUP, 0);

                    GoogleAnalytics4.GA4.PostEvent("DictationStarted", "Feature", "NA", Utility.Analytics.NameValueToDictionary("engine", "windows"));

                    App.Engine.AutoSpeak = kes;                
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Each font and spacing handler forwards one call to App.Engine and only logs failures;
        /// the engine decides what happens in the target document.
        /// </summary>
        private void BtnFontIncrease_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.FontIncrease();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnFontDecrease_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.FontDecrease();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Applies the font name configured as Font1, the same string DoI18n shows as this item's
        /// header and tooltip.
        /// </summary>
        private void BtnFont1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.FontSet(App.Engine.Font1);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnFont2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.FontSet(App.Engine.Font2);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnFont3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.FontSet(App.Engine.Font3);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Fired by the colour picker subscribed in Window_SourceInitialized. The chosen colour is
        /// converted with ToOle before being passed to the engine.
        /// </summary>
        private void ForegroundColourPicker_ColorSelected(object sender, ColorSelectedArgs e)
        {
            try
            {
                App.Engine.FontForeColour(e.Color.ToOle());
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnSpacingCharacters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.SpacingCharacter();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnSpacingLines_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.SpacingLine();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnSpacingParagraphs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.SpacingParagraph();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnSpacingColumns_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.SpacingColumns();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// After the homophone check starts, Topmost is turned off, pending messages are pumped and
        /// Topmost is turned on again. This puts the toolbar back at the top of the topmost
        /// windows, above anything the engine call brought forward.
        /// </summary>
        private async void BtnHomophones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.Homophones();
                this.Topmost = false;
                System.Windows.Forms.Application.DoEvents();
                this.Topmost = true;

                GoogleAnalytics4.GA4.PostEvent("HomophonesCheckStarted", "Feature", "Homophones");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private async void BtnHomophonesShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.HomophonesShow();

                GoogleAnalytics4.GA4.PostEvent("HomophonesShown", "Feature", "Homophones");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private async void BtnHomophonesHide_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.HomophonesClear();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Uses the same Topmost reset as the homophones button. The analytics event is enriched by
        /// AddScreen, and both result properties are sent as Unknown.
        /// </summary>
        private async void BtnCheck_Click(object sender, RoutedEventArgs e)
        {
            App.Engine.SpellCheck();

            this.Topmost = false;
            System.Windows.Forms.Application.DoEvents();
            this.Topmost = true;

            Jalnetro.Components.GoogleAnalytics4.Event e1 =
                new Jalnetro.Components.GoogleAnalytics4.Event("CheckSelected", "Feature", "Spellcheck");
            Utility.Analytics.AddScreen(ref e1);
            e1.AddProperty("homophone", "Unknown");
            e1.AddProperty("spelling_error", "Unknown");
            GoogleAnalytics4.GA4.PostEvent(e1);
        }

        /// <summary>
        /// Shares TogglePrediction with the WM_USER TogglePrediction message handled in WndProc.
        /// </summary>
        private void BtnPrediction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TogglePrediction();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Also attached to btnSave's Click in InitFeatures after its submenu is cleared, so the
        /// top-level Save button saves audio directly.
        /// </summary>
        private void BtnSaveAudio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.SaveAudio();

                GoogleAnalytics4.GA4.PostEvent("ScanFromScreenSelected", "Feature", "Save Audio");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Shares OpenSettings with the WM_USER Options message; BtnHelp_Click likewise shares
        /// OpenHelp with the Help message.
        /// </summary>
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenSettings();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenHelp();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Asks ScreenDockHelper to release the top edge. The floating layout is restored in
        /// DockHelper_Docked when it receives AppBarEdge.None.
        /// </summary>
        private void BtnUndock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ScreenDockHelper.Dock(AppBarEdge.None);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// App.GlobalState.UsePrediction is captured from the engine in Window_SourceInitialized.
        /// Copying it back before ShowPrediction makes each toggle start from that stored value.
        /// </summary>
        private void TogglePrediction()
        {
            try
            {
                // when switching on and off, restore the user setting
                App.Engine.UsePrediction = App.GlobalState.UsePrediction;

                App.Engine.ShowPrediction();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Re-entry guard. ShowDialog runs a nested message loop, so a WM_USER Options message or
        /// another click can reach OpenSettings while the dialog is open, and the flag makes such
        /// calls return at once. The finally block clears it on every exit, including the beep
        /// return.
        /// </summary>
        private bool SettingsWindowAlreadyOpen;
        private void OpenSettings()
        {
            if (SettingsWindowAlreadyOpen)
            {
                return;
            }

            try
            {
                SettingsWindowAlreadyOpen = true;

                // While a spell check wants to be shown, opening settings is refused with a system
                // beep and nothing else changes.
                if (App.Engine.SpellcheckWantsToBeShown)
                {
                    SystemSounds.Beep.Play();
                    return;
                }

                // Speech is stopped and the play button reset before the dialog opens, so no
                // playing state is left showing behind the modal window.
                App.Engine.StopTTS();

                btnPlay.Icon = PlayIcon;
                btnPlay.IsEnabled = true;

                Jalnetro.Components.GoogleAnalytics4.Event e1 = new Jalnetro.Components.GoogleAnalytics4.Event("SettingsOpened", "Settings", "NA");
                GoogleAnalytics4.GA4.PostEvent(e1);

                // The engine is prepared before the modal dialog and told when it has closed.
                // Afterwards the skin and button visibility are re-read from the engine, since the
                // dialog may have changed them.
                App.Engine.PrepareEngineBecauseWeAreOpeningSettings();
                App.SettingsWindow.ShowDialog();
                App.Engine.WeHaveFinishedWithSettings();

                UpdateToolbarSkin();
                UpdateToolbarButtonVisibilityAndDragonMic();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
            finally
            {
                SettingsWindowAlreadyOpen = false;
            }
        }

        private void OpenHelp()
        {
            try
            {
                WebHelper.OpenHelpPage();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// First point where the native handle exists, so all handle-based setup lives here. Every
        /// step shares one try block: an exception at any step is logged, and every later step,
        /// including starting the remaining watchers, is skipped.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                Handle = new WindowInteropHelper(this).Handle;

                wndprocSource = HwndSource.FromHwnd(Handle);
                App.Engine.ToolbarHandle = Handle;
                wndprocSource.AddHook(new HwndSourceHook(WndProc));
                // The no-activate extended style keeps clicks on the toolbar from activating its
                // window, so focus can stay with the window the user is working in.
                Utils.AddStyleEx(Handle, NativeWindowStyleEx.NoActivate);

                // Order matters here. InitFeatures runs before the skin and visibility updates,
                // and LoadIcons runs after the skin so it captures the skin icons from the
                // buttons.
                InitFeatures();

                UpdateToolbarSkin();

                UpdateToolbarButtonVisibilityAndDragonMic();

                // Echo is started only when Dragon.IsDragonInstalled and EchoDragonSetting are
                // both true.
                if (Dragon.IsDragonInstalled)
                {
                    if (LanguageIndependentSettings.EchoDragonSetting)
                    {
                        Dragon.StartOrStopDragonEcho(true);
                    }
                }

                LoadIcons();

                DPI = Utils.GetDpiScale_FromDevice(this);
                // The monitor scale is a percentage. Example: at 175 the ini default difference of
                // 200 becomes 200 * 175 / 100 = 350.
                int monitor1DpiScale = Utils.GetMonitor1DPI();

                // int.Parse throws on a non-numeric ini value. That lands in the outer catch and
                // skips the rest of start-up.
                MinWindowHeightToDockTo = int.Parse(Talsatec.PathUtils.ReadProgramIni("Display", "MinWindowHeight", "300"));
                MinWindowWidthDifferenceToDockTo = int.Parse(Talsatec.PathUtils.ReadProgramIni("Display", "MinWindowWidthDifference", "200"));
                MinWindowWidthDifferenceToDockTo = MinWindowWidthDifferenceToDockTo * monitor1DpiScale / 100;

                // Example: a scale of 125 is above 100 and at most 200, so the gap is 350; a scale
                // of 250 gives 450.
                DistanceLeftOfWindow = 150;
                if (monitor1DpiScale <= 100)
                {
                    DistanceLeftOfWindow = 150;
                }
                else if (monitor1DpiScale <= 200)
                {
                    DistanceLeftOfWindow = 350;
                }
                else
                {
                    DistanceLeftOfWindow = 450;
                }

                // Keeps the engine's prediction setting as the value TogglePrediction writes back
                // later.
                App.GlobalState.UsePrediction = App.Engine.UsePrediction;

                //Hide the undock button since we start in normal mode
                btnUndock.Visibility = Visibility.Collapsed;

                // Initial screen and dock state. ScreenDockEdge stays None until DockHelper_Docked
                // reports an edge.
                CurrentScreen = System.Windows.Forms.Screen.FromHandle(Handle);

                ScreenDockEdge = AppBarEdge.None;

                // ScreenDockHelper must be initialised and its events wired before any Dock call,
                // including the Dock(Top) in the docked-to-top case below.
                ScreenDockHelper.Init(this, DPI);

                ScreenDockHelper.PreviewDocked += DockHelper_PreviewDocked;
                ScreenDockHelper.Docked += DockHelper_Docked;

                // Both dock watchers start now, but their loops idle while App.IsLoading is true.
                ScreenDockWatcher.DoWork += ScreenDockWatcher_DoWork;
                ScreenDockWatcher.RunWorkerCompleted += ScreenDockWatcher_RunWorkerCompleted;
                ScreenDockWatcher.RunWorkerAsync();

                WindowDockWatcher.DoWork += WindowDockWatcher_DoWork;
                WindowDockWatcher.RunWorkerCompleted += WindowDockWatcher_RunWorkerCompleted;
                WindowDockWatcher.RunWorkerAsync();

                // Restores the stored dock mode. Lock-to-window hides the title bar and leaves
                // positioning to WindowDockWatcher; docked-to-top applies the docked layout here
                // and then docks. Any other setting keeps the normal window.
                switch (LanguageIndependentSettings.ToolbarDockSetting)
                {
                    case LanguageIndependentSettings.ToolbarStatusEnum.toolbar_locks_to_current_window:
                        DockToWindowSelected();
                        // A CaptionHeight of 0 leaves no strip of the window acting as a draggable
                        // title bar, matching the collapsed TitleBarArea.
                        MainWindowChrome.CaptionHeight = 0;
                        TitleBarArea.Visibility = Visibility.Collapsed;
                        InvalidateMeasure();
                        break;
                    case LanguageIndependentSettings.ToolbarStatusEnum.toolbar_docked_to_top_of_screen:
                        // DockHelper_PreviewDocked skips its docked layout while loading.
                        MainWindowChrome.CaptionHeight = 0;
                        TitleBarArea.Visibility = Visibility.Collapsed;
                        // Only the height follows content while docked, so content changes do not
                        // resize the width. DockHelper_Docked sets WidthAndHeight again when
                        // undocking.
                        SizeToContent = SizeToContent.Height;
                        btnUndock.Visibility = Visibility.Visible;
                        ScreenDockHelper.Dock(AppBarEdge.Top);
                        break;
                }
                

                // If the hook fails, start-up continues, but ForegroundWindowHandle is never
                // updated, so lock-to-window mode receives no foreground window.
                ForegroundWindowHookForDocking.ForegroundWindowChanged += ForegroundWindowChanged;
                if (!ForegroundWindowHookForDocking.Hook())
                {
                    ErrorHandlerCommon.LogError(new Exception(
                        "Unable to initialize the foreground window hook."));
                }

                EnabledWatcher.DoWork += EnabledWatcher_DoWork;
                EnabledWatcher.RunWorkerCompleted += EnabledWatcher_RunWorkerCompleted;
                EnabledWatcher.RunWorkerAsync();

                TextUnderMouseWatcher.DoWork += TextUnderMouseWatcher_DoWork;
                TextUnderMouseWatcher.RunWorkerCompleted += TextUnderMouseWatcher_RunWorkerCompleted;
                TextUnderMouseWatcher.RunWorkerAsync();

                // Dragon preference: the dictate button starts disabled and a 120 ms
                // DispatcherTimer mirrors the mic state from the registry. Windows preference: the
                // button is enabled at once. Any other value throws, the outer catch logs it, and
                // OnlineStatusWatcher and the colour picker handler are never attached.
                switch (Dragon.SpeechRecognitionPreference)
                {
                    case Dragon.SpeechRecognitionPreferenceEnum.Dragon:
                        EnableDictateButton = false;

                        DragonButtonWatcher = new DispatcherTimer();
                        DragonButtonWatcher.Interval = TimeSpan.FromMilliseconds(120);
                        DragonButtonWatcher.Tick += DragonButtonWatcher_Tick;
                        DragonButtonWatcher.IsEnabled = true;
                        break;
                    case Dragon.SpeechRecognitionPreferenceEnum.Windows:
                        EnableDictateButton = true;
                    break;
                    default:
                        throw new NotImplementedException("Not handled new Dragon state.");
                }

                OnlineStatusWatcher.DoWork += OnlineStatusWatcher_DoWork;
                OnlineStatusWatcher.RunWorkerCompleted += OnlineStatusWatcher_RunWorkerCompleted;
                OnlineStatusWatcher.RunWorkerAsync();

                btnFontForegroundColourPicker.ColorSelected += ForegroundColourPicker_ColorSelected;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Completion handlers run on the UI thread when a DoWork loop returns, and clear the
        /// matching running flag that Window_Closing waits on.
        /// </summary>
        private void TextUnderMouseWatcher_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            TextUnderMouseWatcherRunning = false;
        }

        private void EnabledWatcher_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            EnabledWatcherRunning = false;
        }

        private void WindowDockWatcher_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            WindowDockWatcherRunning = false;
        }

        private void ScreenDockWatcher_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            ScreenDockWatcherRunning = false;
        }

        private void OnlineStatusWatcher_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            OnlineStatusWatcherRunning = false;
        }

        /// <summary>
        /// Polls DragonMicState from the shared interprocess registry key every 120 ms. A missing
        /// value defaults to "0", and a failed read is swallowed and also leaves "0", which
        /// disables the button. States 1, 2 and 3 enable it with the normal, record or pause icon;
        /// any other string leaves the button as it was.
        /// </summary>
        private void DragonButtonWatcher_Tick(object sender, EventArgs e)
        {
            if (App.IsClosing) { return; }
            if (App.IsLoading) { return; }

            String state = "0";
            try
            {
                state = Registry.GetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\Talsatec Software\Interprocess Communication", "DragonMicState", "0").ToString();
            }
            catch { }
            try
            {
                switch (state)
                {
                    case "0":
                        EnableDictateButton = false;
                        break;
                    case "1":
                        EnableDictateButton = true;
                        btnDictate.Icon = DictateIcon;
                        break;
                    case "2":
                        EnableDictateButton = true;
                        btnDictate.Icon = DictateRecordIcon;
                        break;
                    case "3":
                        EnableDictateButton = true;
                        btnDictate.Icon = DictatePauseIcon;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(new Exception("Failed to update Dictate button in DragonButtonWatcher_Tick.", ex));
            }
        }

        /// <summary>
        /// Setting App.IsClosing first makes WndProc, the dock handlers, the Dragon tick and every
        /// worker loop stand down. Each teardown step has its own try, so one failure cannot skip
        /// the rest; such failures are logged as warnings.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                App.IsClosing = true;

                try
                {
                    Hide();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to .Hide() in Window_Closing.", ex));
                }

                // If DockHelper_Docked runs for this undock, it leaves the stored dock setting
                // unchanged because App.IsClosing is already true, so the docked mode is kept for
                // the next start.
                if (ScreenDockEdge != AppBarEdge.None)
                {
                    ScreenDockHelper.Dock(AppBarEdge.None);
                }

                // A failed unhook is only logged; shutdown carries on with the remaining steps.
                if (!ForegroundWindowHookForDocking.Unhook())
                {
                    ErrorHandlerCommon.LogWarning(new Exception(
                        "Unable to uninitialize the foreground window hook. Hook handle may be null/invalid or hook may already removed."));
                }
                try
                {
                    ForegroundWindowHookForDocking.ForegroundWindowChanged -= ForegroundWindowChanged;
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to remove ForegroundWindowChanged event handler in Window_Closing.", ex));
                }

                try
                {
                    ScreenDockWatcher.CancelAsync();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to CancelAsync() on ScreenDockWatcher in Window_Closing.", ex));
                }

                try
                {
                    WindowDockWatcher.CancelAsync();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to CancelAsync() on WindowDockWatcher in Window_Closing.", ex));
                }

                try
                {
                    EnabledWatcher.CancelAsync();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to CancelAsync() on EnabledWatcher in Window_Closing.", ex));
                }

                try
                {
                    TextUnderMouseWatcher.CancelAsync();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to CancelAsync() on TextUnderMouseWatcher in Window_Closing.", ex));
                }
                
                try
                {
                    DragonButtonWatcher?.Stop();
                    // The tick timer is stopped first so it stops reading the mic state. Then EXIT
                    // is written to the shared registry value for the other process to act on.
                    Registry.SetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\Talsatec Software\Interprocess Communication", "DragonMicInstruction", "EXIT");
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to stop Dragon in Window_Closing.", ex));
                }

                try
                {
                    OnlineStatusWatcher.CancelAsync();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to CancelAsync() on OnlineStatusWatcher in Window_Closing.", ex));
                }

                try
                {
                    GoogleAnalytics4.GA4.PostEvent("ApplicationClosed", "Application", "NA");
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogWarning(new Exception("Failed to post ApplicationClosed event in Window_Closing.", ex));
                }

                // Polls every 100 ms until every worker has cleared its running flag. The await
                // lets the dispatcher run the RunWorkerCompleted handlers that clear those flags;
                // a blocking wait on this thread would never see them change.
                while (
                    ScreenDockWatcherRunning
                    || WindowDockWatcherRunning
                    || EnabledWatcherRunning
                    || TextUnderMouseWatcherRunning
                    || OnlineStatusWatcherRunning) await Task.Delay(100);

                // App.Close runs only after every watcher that started has stopped.
                App.Close();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// DpiChanged fires when the window's DPI changes, for example on a monitor with another
        /// scale. DPI is refreshed here, but ScreenDockHelper keeps the value it received in Init.
        /// </summary>
        private void Window_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            try
            {
                DPI = Utils.GetDpiScale_FromDevice(this);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Re-reads size, captions and skin from App.Engine into the backing fields, then picks
        /// item styles and reassigns every button icon from one icon set. A size other than Small,
        /// Medium or Large leaves both styles as they were. The high-contrast theme overrides the
        /// chosen skin.
        /// </summary>
        internal void UpdateToolbarSkin()
        {
            toolbarSize = App.Engine.ToolbarSize;
            showCaptions = App.Engine.ShowCaptions;
            toolbarSkin = App.Engine.ToolbarSkin;

            switch (toolbarSize)
            {
                case ToolbarSizes.Small:
                    // Example: Medium with captions off selects Item_Medium_NoCaptions for items
                    // and SubItem_Medium for submenu items; submenu styles have no caption
                    // variant.
                    ToolbarItemStyle = (ShowCaptions ? RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Small"] : RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Small_NoCaptions"]);
                    ToolbarSubItemStyle = RalveVex.Resources.ResourceHelper.ToolbarStyle["SubItem_Small"];
                    break;
                case ToolbarSizes.Medium:
                    ToolbarItemStyle = (ShowCaptions ? RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Medium"] : RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Medium_NoCaptions"]);
                    ToolbarSubItemStyle = RalveVex.Resources.ResourceHelper.ToolbarStyle["SubItem_Medium"];
                    break;
                case ToolbarSizes.Large:
                    ToolbarItemStyle = (ShowCaptions ? RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Large"] : RalveVex.Resources.ResourceHelper.ToolbarStyle["Item_Large_NoCaptions"]);
                    ToolbarSubItemStyle = RalveVex.Resources.ResourceHelper.ToolbarStyle["SubItem_Large"];
                    break;
            }

            var icons = RalveVex.Resources.ResourceHelper.GetToolbarSkin(toolbarSkin);
            {
                if (App.AppTheme == App.ColorThemes.HighContrastMode)
                {
                    icons = RalveVex.Resources.ResourceHelper.Icons_ToolbarModern_HighContrast;
                }
            }

            // The state icons are refreshed from the same set, so later play and dictate state
            // changes use the current skin.
            PlayIcon = icons["Icon_Play"];
            PlayOnIcon = icons["Icon_PlayOn"];
            DictateIcon = icons["Icon_Dictate"];
            DictateRecordIcon = icons["Icon_DictateRecord"];
            DictatePauseIcon = icons["Icon_DictatePause"];

            // The exam build shows only the Scan Screen icon on the Scan button, because its
            // submenu was removed in HideScanButtonsInRalveVexSE.
            if (FeaturesUtils.RalveVexBuild == RalveVexBuildEnum.ExamToolbar)
            {
                // In SE we do not have the Scan dropdown and the functions do not work.
                // but we should still have the bulb in the toolbar which opens scan from Screen as the extra application.

                btnScan.Icon = icons["Icon_ScanScreen"];
            }
            else
            {
                btnScan.Icon = icons["Icon_Scan"];
                btnScanPaper.Icon = icons["Icon_ScanPaper"];
                btnScanFile.Icon = icons["Icon_ScanFile"];
                btnScanScreen.Icon = icons["Icon_ScanScreen"];
            }

            // btnPlay and btnDictate are reset to their idle icons, dropping any playing or
            // recording icon until the next state message or timer tick.
            btnPlay.Icon = icons["Icon_Play"];
            btnStop.Icon = icons["Icon_Stop"];
            btnDictate.Icon = icons["Icon_Dictate"];

            btnFont.Icon = icons["Icon_Font"];
            btnFontIncrease.Icon = icons["Icon_FontIncrease"];
            btnFontDecrease.Icon = icons["Icon_FontDecrease"];
            btnFont1.Icon = icons["Icon_Font1"];
            btnFont2.Icon = icons["Icon_Font2"];
            btnFont3.Icon = icons["Icon_Font3"];
            btnFontForeground.Icon = icons["Icon_FontForeground"];

            btnSpacing.Icon = icons["Icon_Spacing"];
            btnSpacingCharacters.Icon = icons["Icon_SpacingCharacters"];
            btnSpacingLines.Icon = icons["Icon_SpacingLines"];
            btnSpacingParagraphs.Icon = icons["Icon_SpacingParagraphs"];
            btnSpacingColumns.Icon = icons["Icon_SpacingColumns"];

            btnHomophones.Icon = icons["Icon_Homophones"];
            // The homophones check item reuses the main homophones icon.
            btnHomophonesCheck.Icon = icons["Icon_Homophones"];
            btnHomophonesShow.Icon = icons["Icon_HomophonesShow"];
            btnHomophonesHide.Icon = icons["Icon_HomophonesHide"];

            btnCheck.Icon = icons["Icon_Check"];

            btnPrediction.Icon = icons["Icon_Prediction"];

            btnSave.Icon = icons["Icon_Save"];
            btnSaveAudio.Icon = icons["Icon_SaveAudio"];

            btnExtras.Icon = icons["Icon_Extras"];

            btnSettings.Icon = icons["Icon_Settings"];

            btnHelp.Icon = icons["Icon_Help"];

            btnUndock.Icon = icons["Icon_Undock"];

            btnClose.Icon = icons["Icon_Close"];
        }

        /// <summary>
        /// Chooses the visible buttons per build, then refreshes the separators and starts or stops
        /// the mic controller. It runs after InitFeatures, so the ShowASR ini value set there is
        /// overwritten here.
        /// </summary>
        private void UpdateToolbarButtonVisibilityAndDragonMic()
        {
            switch (FeaturesUtils.RalveVexBuild)
            {
                case RalveVexBuildEnum.ExamToolbar:
                    ShowScanButton = App.Engine.ShowScanButton;
                    // Each build has a fixed set of buttons. Only the P4E builds and those the
                    // program ini selects take every choice from the engine and settings.
                    ShowPlayButton = true;
                    ShowDictateButton = FeaturesUtils.IsExamBuild;
                    ShowFontButton = false;
                    ShowHomophonesButton = false;
                    ShowCheckButton = false;
                    ShowPredictionButton = false;
                    ShowSaveButton = true;
                    ShowExtrasButton = false;
                    ShowHelpButton = true;
                    ShowUndockButton = false;
                    break;
                // In this branch, dictate is the one button that does not come from the engine: it
                // follows LanguageIndependentSettings.ShowDictateButtonSetting.
                case RalveVexBuildEnum.P4EHomophonesBeta:
                case RalveVexBuildEnum.P4EHomophonesCustomer:
                default:
                    ShowScanButton = App.Engine.ShowScanButton;
                    ShowPlayButton = App.Engine.ShowPlayButton;
                    ShowDictateButton = LanguageIndependentSettings.ShowDictateButtonSetting;
                    ShowFontButton = App.Engine.ShowFontButton;
                    ShowHomophonesButton = App.Engine.ShowHomophonesButton;
                    ShowCheckButton = App.Engine.ShowCheckButton;
                    ShowPredictionButton = App.Engine.ShowPredictionButton;
                    ShowSaveButton = App.Engine.ShowSaveButton;
                    ShowExtrasButton = App.Engine.ShowExtrasButton;
                    ShowHelpButton = App.Engine.ShowHelpButton;
                    ShowUndockButton = false;
                    break;
                // Stava builds show only the homophones, check and help buttons.
                case RalveVexBuildEnum.StavaBeta:
                case RalveVexBuildEnum.StavaCustomer:
                    ShowScanButton = false;
                    ShowPlayButton = false;
                    ShowDictateButton = false;
                    ShowFontButton = false;
                    ShowHomophonesButton = true;
                    ShowCheckButton = true;
                    ShowPredictionButton = false;
                    ShowSaveButton = false;
                    ShowExtrasButton = false;
                    ShowHelpButton = true;
                    ShowUndockButton = false;
                    break;
            }

            UpdateSepVisibility();

            // The mic controller is started or stopped according to the final ShowDictateButton
            // value chosen above.
            Dragon.StartOrStopDragonMicControllerIfRequired(ShowDictateButton);
        }

        /// <summary>
        /// Called from every Show... setter and again at the end of
        /// UpdateToolbarButtonVisibilityAndDragonMic, so it runs many times while the visibility is
        /// updated.
        /// </summary>
        private void UpdateSepVisibility()
        {
            try
            {
                sep0.Visibility = (ScanSeparatorVisible) ? Visibility.Visible : Visibility.Collapsed;
                sep1.Visibility = (PlaySeparatorVisible) ? Visibility.Visible : Visibility.Collapsed;
                sep2.Visibility = (FontSeparatorVisible) ? Visibility.Visible : Visibility.Collapsed;
                sep3.Visibility = (ExtrasSeparatorVisible) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Enables or disables the Save Audio item; a failure is only logged.
        /// </summary>
        public void UpdateSaveToAudio(bool enable)
        {
            try
            {
                btnSaveAudio.IsEnabled = enable;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// One-time feature setup from Window_SourceInitialized: exam-build scan changes, the ASR
        /// flag from the ini, Save rewired to save audio, the homophones check disabled under
        /// Hunspell, and the extras menu.
        /// </summary>
        private void InitFeatures()
        {
            try
            {
                HideScanButtonsInRalveVexSE();

                // Default OFF
                try
                {
                    // ShowASR defaults to false. "1" or "true" in any letter case shows the
                    // dictate button and any other text hides it. If reading the ini throws,
                    // ShowDictateButton keeps its previous value.
                    var ini = RalveVex.Utility.IniFiles.GetRalveVexSetting("Toolbar", "ShowASR", "false");
                    if (ini.ToLowerInvariant() == "1" || ini.ToLowerInvariant() == "true")
                    {
                        ShowDictateButton = true;
                    }
                    else
                    {
                        ShowDictateButton = false;
                    }
                }
                catch
                {
                }

                // Deprecated items
                btnSave.Items.Clear();
                // With its submenu removed and Click wired, Save becomes a direct action, and its
                // tooltip switches to the save-audio text to match.
                btnSave.Click += BtnSaveAudio_Click;
                btnSave.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnSaveAudio_ToolTip;

                // Disable these buttons when ignoring native spellcheck functions (Hunspell)
                if (App.Engine.IsUsingHunspell)
                {
                    btnHomophonesCheck.IsEnabled = false;
                }

                // Extras
                InitExtras();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Exam build only: the three scan subitems are collapsed, the submenu is cleared, and the
        /// top-level Scan button becomes a direct Scan Screen action with the matching tooltip.
        /// </summary>
        private void HideScanButtonsInRalveVexSE()
        {
            try
            {
                // In SE we do not have the Scan dropdown and the functions do not work.
                // but we should still have the bulb in the toolbar which opens scan from Screen as the extra application.
                if (FeaturesUtils.RalveVexBuild == RalveVexBuildEnum.ExamToolbar)
                {
                    btnScanPaper.Visibility = Visibility.Collapsed;
                    btnScanFile.Visibility = Visibility.Collapsed;
                    btnScanScreen.Visibility = Visibility.Collapsed;

                    btnScan.Items.Clear();
                    btnScan.ToolTip = RalveVex.Resources.I18N.Toolbar.BtnScanScreen_ToolTip;
                    btnScan.Click += BtnScanScreen_Click;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Extra Applications are programs that are defined in a config and are used for extra purposes
        /// separate to the main RalveVex functionality.
        /// </summary>
        private void InitExtras()
        {
            // Builds one menu item under btnExtras for each extra application that was found. Null
            // or not-found entries are skipped, and a failure on one item is logged without
            // stopping the rest.
            try
            {
                // Having to re-initialise because the Configuration might have been changed
                // within the Settings window every time the Toolbar window is loaded.
                Utility.ExtraApplication.Init();

                foreach (Utility.ExtraApplication app in Utility.ExtraApplication.Extras)
                {
                    try
                    {
                        if (app == null || !app.Found)
                        {
                            continue;
                        }

                        // Binding the style to ToolbarSubItemStyle on this window makes each item
                        // follow later size changes made by UpdateToolbarSkin.
                        Binding bind = new Binding("ToolbarSubItemStyle") { Source = this };
                        var item = new MenuItem
                        {
                            Header = RalveVex.Resources.I18N.GetText(app.Name),
                            Icon = RalveVex.Resources.ResourceHelper.GetExtraIcon(app),
                            Visibility = Visibility.Visible
                        };
                        item.SetBinding(StyleProperty, bind);
                        // The lambda captures the loop variable. Each foreach iteration has its
                        // own variable, so every item launches its own application.
                        item.Click += (_, __) => app.Launch();
                        btnExtras.Items.Add(item);
                    }
                    catch (Exception itemEx)
                    {
                        Talsatec.ErrorHandlerCommon.LogError(itemEx);
                    }
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forces a new layout pass after the window is minimised, maximised or restored.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                this.InvalidateMeasure();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Keeps CurrentScreen matched to the monitor the window now sits on, for
        /// ScreenDockWatcher's top-edge test.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                CurrentScreen = System.Windows.Forms.Screen.FromHandle(this.Handle);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Called by the foreground-window hook. It only records the handle; the positioning work
        /// happens later on the dispatcher inside WindowDockWatcher.
        /// </summary>
        [DebuggerStepThrough]
        private void ForegroundWindowChanged(object sender, IntPtr fgHwnd)
        {
            try
            {
                ForegroundWindowHandle = fgHwnd;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Every 200 ms queues a UI update that enables font and spacing only when
        /// LastFocusWindowType is TEXT_FOCUS_WINDOW_Word; homophones additionally need the current
        /// language to have them. While the focus is on the toolbar itself the update is skipped,
        /// so the buttons keep their last state when clicked.
        /// </summary>
        private void EnabledWatcher_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "EnabledWatcher";
            Talsatec.ErrorHandlerCommon.LogInfo("Thread started: " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId);

            EnabledWatcherRunning = true;

            while (true)
            {
                // Cancellation and App.IsClosing both end the loop with e.Cancel set, which marks
                // the result as cancelled. Returning from DoWork is what triggers
                // RunWorkerCompleted and clears the running flag.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                
                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsLoading)
                {
                    Thread.Sleep(200);
                    continue;
                }

                try
                {
                    // Try updating controls from background thread
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new Action(
                            () =>
                            {
                                try
                                {
                                    if (WindowMonitor.GotMyself)
                                    {
                                        return;
                                    }

                                    if (WindowMonitor.LastFocusWindowType == Jalnetro.Components.Common.WindowTypes.FocusWindowType.TEXT_FOCUS_WINDOW_Word)
                                    {
                                        FontButtonEnabled = true;
                                        SpacingButtonEnabled = true;
                                        HomophonesButtonEnabled = RalveVex.Resources.I18N.CurrentLanguage.HasHomophones;
                                    }
                                    else
                                    {
                                        FontButtonEnabled = false;
                                        SpacingButtonEnabled = false;
                                        HomophonesButtonEnabled = false;
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    Talsatec.ErrorHandlerCommon.LogError(ex2);
                                }
                            }));
                }
                catch (Exception ex)
                {
                    Talsatec.ErrorHandlerCommon.LogError(ex);
                }

                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Every 500 ms checks whether a floating window has been dragged to the top of its screen
        /// and, if so, docks it there. Lock-to-window mode and a minimised window are excluded.
        /// </summary>
        private void ScreenDockWatcher_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "ScreenDockWatcher";
            Talsatec.ErrorHandlerCommon.LogInfo("Thread started: " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId);

            ScreenDockWatcherRunning = true;

            while (true)
            {
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsLoading)
                {
                    Thread.Sleep(500);
                    continue;
                }

                try
                {
                    // Try updating controls from background thread
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new Action(
                            () =>
                            {
                                try
                                {
                                    // Only if main is loaded
                                    if (App.IsClosing || App.IsLoading)
                                    {
                                        return;
                                    }

                                    // Check to see if the top of the toolbar window is less than or equal to the Screen.Top value
                                    
                                    if ((ScreenDockEdge == AppBarEdge.None) &&
                                            LanguageIndependentSettings.ToolbarDockSetting !=
                                            LanguageIndependentSettings.ToolbarStatusEnum.toolbar_locks_to_current_window &&
                                            WindowState != WindowState.Minimized)
                                    {
                                        double topV = Top;

                                        // Example: with the screen's Bounds.Top at 0, a Top of -4
                                        // or 0 docks and a Top of 12 does not. When CurrentScreen
                                        // is null, the lifted comparison is false and nothing
                                        // docks.
                                        if (topV <= CurrentScreen?.Bounds.Top)
                                        {
                                            ScreenDockHelper.Dock(AppBarEdge.Top);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Talsatec.ErrorHandlerCommon.LogError(ex);
                                }
                            }));
                }
                catch (Exception ex)
                {
                    Talsatec.ErrorHandlerCommon.LogError(ex);
                }

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Acts only on the Top edge: it applies the docked layout, stores the docked-to-top
        /// setting and posts a docked analytics event. During loading or closing it does nothing.
        /// </summary>
        async void DockHelper_PreviewDocked(object sender, AppBarEdge edge)
        {
            try
            {
                if (App.IsLoading || App.IsClosing) return;

                if (edge == AppBarEdge.Top)
                {
                    MainWindowChrome.CaptionHeight = 0;
                    TitleBarArea.Visibility = Visibility.Collapsed;
                    SizeToContent = SizeToContent.Height;
                    btnUndock.Visibility = Visibility.Visible;

                    LanguageIndependentSettings.ToolbarDockSetting = 
                        LanguageIndependentSettings.ToolbarStatusEnum.toolbar_docked_to_top_of_screen;

                    Talsatec.GA4Helper.GoogleAnalytics4.GA4.PostEvent("ToolbarDocked", "Controls", "View",
                        Utility.Analytics.NameValueToDictionary("docked", "true"));
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Records the final edge in ScreenDockEdge for WndProc, ScreenDockWatcher and
        /// Window_Closing. For None it restores the floating layout; a docked edge needs no work
        /// here because DockHelper_PreviewDocked has already laid it out.
        /// </summary>
        async void DockHelper_Docked(object sender, AppBarEdge edge)
        {
            try
            {
                ScreenDockEdge = edge;

                if (edge == AppBarEdge.None)
                {
                    btnUndock.Visibility = Visibility.Collapsed;
                    SizeToContent = SizeToContent.WidthAndHeight;

                    // Moving the window down 10 units takes Top below the screen top, so
                    // ScreenDockWatcher's Top <= Bounds.Top test does not dock it again on its
                    // next pass: a Top of 0 becomes 10.
                    Top += 10;

                    // While closing, the stored dock setting is left alone so the docked mode
                    // survives a restart.
                    if (!App.IsClosing)
                    {
                        LanguageIndependentSettings.ToolbarDockSetting =
                            LanguageIndependentSettings.ToolbarStatusEnum.toolbar_normal_window_with_title_bar;

                        Talsatec.GA4Helper.GoogleAnalytics4.GA4.PostEvent("ToolbarDocked", "Controls", "View",
                            Utility.Analytics.NameValueToDictionary("docked", "false"));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Releases any screen-edge dock before lock-to-window positioning takes over; when the bar
        /// is already floating it does nothing.
        /// </summary>
        public void DockToWindowSelected()
        {
            try
            {
                if (ScreenDockEdge != AppBarEdge.None)
                {
                    ScreenDockHelper.Dock(AppBarEdge.None);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Every 200 ms, in lock-to-window mode only, queues a Normal-priority update. That update
        /// moves the toolbar to the top right of the current foreground window when
        /// WindowCanBeLockedTo allows it.
        /// </summary>
        private void WindowDockWatcher_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "WindowDockWatcher";
            Talsatec.ErrorHandlerCommon.LogInfo("Thread started: " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId);

            WindowDockWatcherRunning = true;

            while (true)
            {
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                
                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsLoading)
                {
                    Thread.Sleep(200);
                    continue;
                }

                try
                {
                    if (LanguageIndependentSettings.ToolbarDockSetting == LanguageIndependentSettings.ToolbarStatusEnum.toolbar_locks_to_current_window)
                    {
                        // Try updating controls from background thread
                        this.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        InteropWindow fgWindow = new InteropWindow(ForegroundWindowHandle);

                                        if (WindowCanBeLockedTo(fgWindow))
                                        {
                                            // Positions are computed in device pixels and
                                            // converted to WPF units by multiplying by 96 and
                                            // dividing by the DPI reported for the main window.
                                            // Example at 96 DPI: right edge 1920, toolbar 700 wide
                                            // and a gap of 150 give Left 1070, and a window top of
                                            // 100 gives Top 108. At 144 DPI, Left becomes 1070 ×
                                            // 96 / 144 ≈ 713.3.
                                            NativeMethods.GetWindowRect(Handle, out var r);
                                            double dpiX;
                                            double dpiY;
                                            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle))
                                            {
                                                dpiX = graphics.DpiX;    
                                                dpiY = graphics.DpiY;
                                            }
                                            Left = ((fgWindow.Rect.Right - r.Width) - DistanceLeftOfWindow) * 96 / dpiY;
                                            Top = (fgWindow.Rect.Top + 8) * 96 / dpiX;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Talsatec.ErrorHandlerCommon.LogError(ex);
                                    }
                                }));
                    }
                }
                catch (Exception ex)
                {
                    Talsatec.ErrorHandlerCommon.LogError(ex);
                }

                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Checks run in order and the first match decides. Closing refuses; the program manager
        /// title accepts regardless of size; the listed title, the screenruler process and this
        /// process refuse; then the size thresholds apply. If any check throws, the error is logged
        /// and the window is still accepted.
        /// </summary>
        private bool WindowCanBeLockedTo(InteropWindow window)
        {
            try
            {
                if (App.IsClosing) return false;

                // Within the Program Manager there's no ToolbarWindow
                if (window.Title == "program manager") return true;

                // Don't allow access2text to dock with the toolbar, as the dimensions
                // of worksheets do not fill the window which can cause toolbar issues
                // (such as flickering, or newly opened Vivo spell checker not appearing).
                if (window.Title.Contains("access2text")) return false;

                // Hide when Screen Ruler capturing
                if (window.ProcessName == "screenruler") return false;

                // Don't allow the toolbar to dock with itself
                if ((uint)window.ProcessId == System.Diagnostics.Process.GetCurrentProcess().Id) return false;

                // Example: a toolbar Width of 600 and a difference of 300 require a window at
                // least 900 wide. With the default height of 300, a window 250 tall is refused.
                if (window.Rect.Width < (this.Width + MinWindowWidthDifferenceToDockTo))
                {
                    return false;
                }

                if (window.Rect.Height < MinWindowHeightToDockTo)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }

            return true;
        }

        /// <summary>
        /// Reads the text under the mouse on this worker thread, not through the dispatcher, and
        /// hands it to App.Engine.TextUnderMouse. Failures are swallowed, leaving the previous
        /// value in the engine. Each cycle lasts the call's own time plus a 400 ms sleep.
        /// </summary>
        private void TextUnderMouseWatcher_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "TextUnderMouse";
            Talsatec.ErrorHandlerCommon.LogInfo("Thread started: " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId);

            TextUnderMouseWatcherRunning = true;

            while (true)
            {
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                
                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsLoading)
                {
                    Thread.Sleep(200);
                    continue;
                }

                try
                {
                    // This is the slowest call in the app (400ms)
                    String textUnderMouse = mTextUnderMouse.GetTextUnderMouse();

                    // The engine's MouseSpeakTimer function (500ms) will use this string
                    // and watch it for mouse clicks, to speak it or highlight it onscreen
                	App.Engine.TextUnderMouse = textUnderMouse;
                }
                catch (Exception)
                { }

                System.Threading.Thread.Sleep(400);
            }

        }

        /// <summary>
        /// Once a second copies App.NLM.IsConnectedToInternet into App.Engine.IAmOnline. A failed
        /// query, COM or otherwise, leaves the previous value in place, and a null engine is
        /// skipped.
        /// </summary>
        private void OnlineStatusWatcher_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "OnlineStatusWatcher";
            Talsatec.ErrorHandlerCommon.LogInfo("Thread started: " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId);

            OnlineStatusWatcherRunning = true;

            while (true)
            {
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (App.IsLoading)
                {
                    Thread.Sleep(1000);
                    continue;
                }

                try
                {
                    // Update every second
                    if (App.Engine != null)
                    {
                        App.Engine.IAmOnline = App.NLM.IsConnectedToInternet;
                    }
                }
                catch(System.Runtime.InteropServices.COMException)
                {
                }
                catch
                {
                }

                Thread.Sleep(1000);
            }
        }
    }
}
