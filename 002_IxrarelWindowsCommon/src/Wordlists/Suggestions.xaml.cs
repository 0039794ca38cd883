/*
 * A WPF popup window that hosts a SuggestionView inside PopupHighlighting and uses a
 * SuggestionsViewModel as its DataContext. Model PropertyChanged events drive resizing
 * (SuggestItems) and view switching (CurrentVisibilityMode), and showing or hiding the window
 * turns the model's hot keys on or off. Callers place the window from caret coordinates through
 * UpdateSuggestionsWindowPosition. The window's last position in device pixels is kept in
 * LastActualDeviceWindowRect. Closing only hides the window unless DestroyWindow was called first.
 */
using Autofac;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using SuggestionsViewModel = Ixrarel.Windows.Common.Wordlists.SuggestionsViewModel;

namespace Ixrarel.Windows.Common.Wordlists
{
    /// <summary>
    /// Interaction logic for Suggestions.xaml
    /// </summary>
    public partial class Suggestions : IUIWindow
    {
        private readonly SuggestionView _suggestionView;
        /// <summary>
        /// Explicit cast, so a DataContext of any other type throws InvalidCastException on first
        /// use.
        /// </summary>
        private SuggestionsViewModel SuggestionsDataContext => Invoker.InvokeWithCheckAccess(() => (SuggestionsViewModel)this.DataContext);
        /// <summary>
        /// Fallback size in WPF units, applied by UpdateSuggestionsWindowPosition when Height is
        /// still NaN (unset).
        /// </summary>
        private static readonly double DefaultHeight = 214;
        private static readonly double DefaultWidth = 180;
        public IBehaviourRulesManager RulesManager { get; set; }

        private static readonly ILogger Logger = global::Ixrarel.Windows.Logger.Logger.Current.Get(typeof(Suggestions));


        /// <summary>
        /// Dispatcher.Invoke reads the mode synchronously on the UI thread; with no Application or
        /// Dispatcher the result is Correction.
        /// </summary>
        private VisibilityMode CurrentVisibilityMode =>
           Application.Current?.Dispatcher?.Invoke(() => SuggestionsDataContext.CurrentVisibilityMode) ?? VisibilityMode.Correction;

        /// <summary>
        /// Same pattern as CurrentVisibilityMode, falling back to false.
        /// </summary>
        public bool IsCheckDocumentMode =>
            Application.Current?.Dispatcher?.Invoke(() => SuggestionsDataContext.IsCheckDocumentMode) ?? false;

        /// <summary>
        /// Set only by DestroyWindow; OnClosing lets a close go through only when this is true.
        /// </summary>
        private bool IsDestroy { get; set; }

        public bool IsEmpty => _suggestionView.IsEmpty;
        /// <summary>
        /// WPF units truncated to int; ActualWidth and ActualHeight are 0 before the first layout
        /// pass.
        /// </summary>
        public Rectangle ActualWindowRect => new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight);
        public Rectangle ActualDeviceWindowRect
        {
            get
            {
                // Copies the rectangle and converts it to device pixels.
                var rect = ActualWindowRect;
                PointToWpfCoordinateConverter.TransformToDevice(ref rect);
                return rect;
            }
        }
        /// <summary>
        /// Written by UpdateArea, from a background task, and by UpdateSuggestionsWindowPosition.
        /// </summary>
        public System.Drawing.Rectangle LastActualDeviceWindowRect { get; set; }

        public System.Windows.Forms.Keys LastSymbol
        {
            set => Invoker.InvokeWithCheckAccess(this, () =>  SuggestionsDataContext.LastSymbol = value);
        }

        /// <summary>
        /// Null when nothing is selected; a selected value that is not a SuggestItem throws on the
        /// cast.
        /// </summary>
        public string SelectedItemText => this._suggestionView.SuggestionsListView.SelectedValue == null ? null : ((SuggestItem)this._suggestionView.SuggestionsListView.SelectedValue).Word;

        /// <summary>
        /// DataContext must be set before InitializeComponent, because InitializeComponent raises
        /// OnInitialized, which reads SuggestionsDataContext.
        /// </summary>
        public Suggestions(SuggestionsViewModel model, IBehaviourRulesManager rulesManager, SuggestionView view = null)
        {
            DataContext = model;
            RulesManager = rulesManager;
            InitializeComponent();
            // Without a supplied view, an Advanced-mode view is built on the same model.
            _suggestionView = view ?? new SuggestionView(model, SuggestionView.SuggestionViewMode.Advanced);
            model.OwnerWnd = this;
            PopupHighlighting.Children.Add(_suggestionView);
            SuggestionsDataContext.IgnoreEvent += IgnoreWordHandler;
        }

        public void Unsubscribe() =>  _suggestionView.Unsubscribe();

        /// <summary>
        /// Sets the flag first so that OnClosing does not cancel the Close call.
        /// </summary>
        public void DestroyWindow()
        {
            IsDestroy = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancels the close and hides instead, so the same window instance is reused.
            if (!IsDestroy) // hide instead of close
            {
                e.Cancel = true;
                Hide();
                // Prediction is switched off, then switched back on 100 ms later in a task
                // continuation. Enabled is only touched if it was on, so a disabled service stays
                // disabled.
                if (CommonHelpers.BaseApplication.AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled)
                {
                    CommonHelpers.BaseApplication.AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled = false;
                    Task.Factory.StartNew(() => Thread.Sleep(100)).ContinueWith(_ => CommonHelpers.BaseApplication.AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled = true);
                }
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Detaching PropertyChanged stops this window from resizing or switching views while the
        /// view is out of its panel.
        /// </summary>
        public void RemoveView()
        {
            Logger.Debug($"RemoveView");
            SuggestionsDataContext.PropertyChanged -= SuggestionsDataContextOnPropertyChanged;
            this._suggestionView.HotkeyButtonsPosition = HorizontalAlignment.Right;
            PopupHighlighting.Children.Remove(_suggestionView);
        }

        /// <summary>
        /// Adds this window's own view back to the panel; the parameter only gets its hotkey
        /// buttons moved to the left. Removing the handler before adding it keeps it attached once,
        /// even after repeated calls.
        /// </summary>
        public void AddView(SuggestionView suggestionView)
        {
            PopupHighlighting.Children.Add(_suggestionView);
            suggestionView.HotkeyButtonsPosition = HorizontalAlignment.Left;
            SuggestionsDataContext.PropertyChanged -= SuggestionsDataContextOnPropertyChanged;
            SuggestionsDataContext.PropertyChanged += SuggestionsDataContextOnPropertyChanged;
        }

        private void IgnoreWordHandler(string word)
        {

        }

        /// <summary>
        /// Handlers are attached here rather than in the constructor, because this runs inside
        /// InitializeComponent after DataContext is set.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            
            IsVisibleChanged += VisibilityChangedHandler;
            LocationChanged += this.LocationChangedHandler;
            SuggestionsDataContext.PropertyChanged += SuggestionsDataContextOnPropertyChanged;
            // A window that follows the caret is placed by code, so only a free-floating window
            // gets its position bound to the saved MainWindowState.
            if (!SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                WindowPositionBindingHelper.BindWindowState(this, SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.MainWindowState);
            }
        }

        /// <summary>
        /// Any move of the window, including a DragMove, notifies the model.
        /// </summary>
        private void LocationChangedHandler(object sender, EventArgs e) => SuggestionsDataContext.ReleaseOwnProcWindowInFocus();

        private void SuggestionsDataContextOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two checks are independent; a SuggestItems change recalculates size with a
            // non-static width.
            if (e.PropertyName == nameof(SuggestionsDataContext.SuggestItems))
            {
                UpdateArea(false);
            }
            if (e.PropertyName == nameof(SuggestionsDataContext.CurrentVisibilityMode))
            {
                ChangeView(SuggestionsDataContext.CurrentVisibilityMode);
            }
        }

        private void VisibilityChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding disables hot keys and clears LastSymbol; showing enables them again.
            if ((bool)e.NewValue == false)
            {
                SuggestionsDataContext.SetActiveForHotKeys(false, false);
                SuggestionsDataContext.LastSymbol = null;
            }
            else
            {
                SuggestionsDataContext.SetActiveForHotKeys(true, true);
            }
        }

        /// <summary>
        /// Empties the list and disables hot keys but leaves the window visible, so only progress
        /// remains.
        /// </summary>
        public void ShowProgressOnly()
        {
            SuggestionsDataContext.UpdateSuggestions(Enumerable.Empty<Suggestion>());
            SuggestionsDataContext.SetActiveForHotKeys(false, false);
            SuggestionsDataContext.LastSymbol = null;
        }

        private void ChangeView(VisibilityMode mode)
        {
            // WindowStyle is forced back to None on every mode change, and UpdateLayout measures
            // the new content at once.
            _suggestionView.UpdateView(mode);
            WindowStyle = WindowStyle.None;
            Logger.Debug($"UpdateView {mode} WindowStyle {WindowStyle}");
            this.UpdateLayout();
        }

        protected override void  OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = new WindowInteropHelper(this);
            // ORs WS_EX_NOACTIVATE into the existing extended style, so showing or clicking the
            // popup does not take focus from the edited window. The HWND exists only from this
            // override onward.
            int exstyle = NativeMethods.GetWindowLong(source.Handle, (int)NativeMethods.GetWindowLongFields.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(source.Handle, (int)NativeMethods.GetWindowLongFields.GWL_EXSTYLE, (exstyle | (int)NativeMethods.ExWindowStyles.WS_EX_NOACTIVATE));
            ToolTipService.SetInitialShowDelay(_suggestionView.SuggestionsListView, SuggestionsDataContext.HoverDelayForVoice);
            // Registers the popup's handle with the rules manager in Sapi51 mode.
            RulesManager.SetWindowSupportMode(new IntPtr?(source.Handle), DocumentSupportMode.Sapi51, string.Empty, string.Empty, true);
        }

        public void UpdateArea(bool staticWidth)
        {
            // Width is recalculated first, and UpdateLayout then makes Height reflect the new
            // content before the comparison.
            _suggestionView.CalculateWidth(staticWidth);
            this.UpdateLayout();
            // The rectangle is stored only when the window is taller than the menu plus the list's
            // minimum height, so a collapsed window never overwrites the last size.
            if (this.Height > _suggestionView.Menu.Height + _suggestionView.SuggestionsListView.MinHeight)
            {
                // The rectangle is captured on the calling thread; only the device conversion and
                // the store run in the background.
                var rect = new Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
                Task.Factory.StartNew(() =>
                {
                    PointToWpfCoordinateConverter.TransformToDevice(ref rect);
                    LastActualDeviceWindowRect = rect;
                });
            }
        }

        protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
        {
            Logger.Debug($"OnDpiChanged oldDpi {oldDpi.DpiScaleX} newDpi {newDpi.DpiScaleX} ");
            // Later device conversions in this class use the new DPI scale.
            PointToWpfCoordinateConverter.ScaleToUse = newDpi;
        }

        /// <summary>
        /// Takes caret coordinates (left, top, bottom) and sets Left and Top in WPF units.
        /// </summary>
        public void UpdateSuggestionsWindowPosition(int left, int top, int bottom)
        {
            if (double.IsNaN(this.Height))
            {
                this.Height = DefaultHeight;
            }
            if (double.IsNaN(this.Width))
            {
                // Grammar checking gets a third of the virtual screen width; other modes get
                // DefaultWidth.
                this.Width = SuggestionsDataContext.IsNotGramarCheckMode ? DefaultWidth :
                    SystemParameters.VirtualScreenWidth / 3;
            }
            Left = PointToWpfCoordinateConverter.CalculateLeft(left, this.Width, false);
            if (SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret && _suggestionView.IsGrammarView)
            {
                Logger.Debug($"IsGrammarView UpdateSuggestionsWindowPosition Left {Left} left {left} VirtualScreenWidth {SystemParameters.VirtualScreenWidth}, Width {Width}  ");
                // A Left beyond the primary work area means a secondary monitor, so the right edge
                // is clamped to the virtual screen instead. Example: WorkArea width 1920, Width
                // 600, Left 1500 gives 2100 > 1920, so Left becomes 1920 - 600 - 50 = 1270.
                if (Left > SystemParameters.WorkArea.Width)
                {
                    if (Left + Width > SystemParameters.VirtualScreenWidth)
                    {
                        Left = SystemParameters.VirtualScreenWidth - Width - 50;
                    }
                }
                else
                {
                    if (Left + Width > SystemParameters.WorkArea.Width)
                    {
                        Left = SystemParameters.WorkArea.Width - Width - 50;
                    }
                }
            }

            // ActualHeight may still be 0 before layout, so the larger of the two heights is
            // passed on.
            var height = Math.Max(ActualHeight, this.Height);
            Top = PointToWpfCoordinateConverter.CalculateTop(top, left, bottom, height, false);
            var rect = new Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
            // This stores device pixels, as UpdateArea does.
            PointToWpfCoordinateConverter.TransformToDevice(ref rect);
            LastActualDeviceWindowRect = rect;
        }
        
        public bool Visible
        {
            // The getter goes through the invoker, while the setter calls Show or Hide directly.
            get => Invoker.InvokeWithCheckAccess(this, () => IsVisible);
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// In check-document mode, the model is told that the check has ended. Close then only
        /// hides the window, unless DestroyWindow set the flag.
        /// </summary>
        private void Suggestions_OnClosed(object sender, RoutedEventArgs e)
        {
            if (SuggestionsDataContext.IsCheckDocumentMode)
            {
                SuggestionsDataContext.SpellCheckDocumentFinished(false, true, SuggestionsDataContext.CurrentSpellCheckMode);
            }
            Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A window that follows the caret cannot be dragged; a free-floating one moves with
            // the mouse.
            if (!SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                DragMove();
            }
        }
    }
}
