/*
 * Base WPF toolbar control. Derived classes supply the play/stop toggle, speed slider, dictionary
 * button and spell-check button through abstract getters. Most click handlers resolve
 * AppHotkeysMethodsHolder from the Autofac container and call the matching hotkey method, so
 * toolbar clicks and hotkeys share one path. The constructor subscribes to the application's
 * DocumentChanged and SpeakChanged events, and their handlers update the activation state, which
 * buttons are enabled, and the play/stop state and tooltip. Many handlers finish with
 * RestoreActiveDocument so focus goes back to the user's document. DataContext is expected to be
 * an IMainViewModel.
 */
namespace Ixrarel.Windows.Common.UI.Toolbar
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;

    using Ixrarel.Windows.Common.BrowserSupport;
    using Ixrarel.Windows.Common.CommonHelpers;
    using Ixrarel.Windows.Common.GoogleAnalytics;
    using Ixrarel.Windows.Common.Licensing;
    using Ixrarel.Windows.Common.Localization;
    using Ixrarel.Windows.Common.PredictionCorrection;
    using Ixrarel.Windows.Common.UI.Helpers;
    using Ixrarel.Windows.Common.Voices;
    using Ixrarel.Windows.Interop.Documents;
    using Ixrarel.Windows.Interop.Documents.BehaviourRules;
    using Ixrarel.Windows.Logger;

    using log4net;

    using DocumentSupportMode = Ixrarel.Windows.Interop.Documents.BehaviourRules.DocumentSupportMode;
    using Autofac;
    using Ixrarel.Windows.Common.Reading;
    using Ixrarel.Voices.API;

    public abstract class BaseToolbarControl : UserControl
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(BaseToolbarControl));

        protected readonly IAppVoiceService _appVoiceService;
        protected readonly Common.Settings.ISpeechsettings _speechsettings;
        /// <summary>
        /// This brush is reset onto the view model's CircleBrush on every document change. It is a
        /// field initializer, so it runs before the constructor's try block, and a failure here is
        /// not caught by that block.
        /// </summary>
        private SolidColorBrush colorInitial = (SolidColorBrush)Application.Current.Resources["GrayBrush2"];

        public IMainViewModel MainViewModel
        {
            // DataContext is cast directly, so a DataContext of another type throws
            // InvalidCastException when MainViewModel is read.
            get { return (IMainViewModel)this.DataContext; }
        }

        public SolidColorBrush ColorInitial
        {
            get
            {
                return this.colorInitial;
            }

            set
            {
                this.colorInitial = value;
            }
        }

        protected BaseToolbarControl()
        {
            // Any failure is logged and swallowed. Members assigned after the failing step, such
            // as _appVoiceService and the event subscriptions, then stay unset.
            try
            {
                var app = (BaseApplication)Application.Current;

                this._speechsettings = app.UserSettings.SpeechSettings;
                this._appVoiceService = BaseApplication.AppComponentContainer.Resolve<IAppVoiceService>();

                ((BaseApplication)Application.Current).DocumentChanged += this.OnDocumentChanged;

                app.SpeakChanged += this.ActiveVoiceSpeakChanged;

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Default speech settings, there are special setting for Spell check window
        /// </summary>
        public Ixrarel.Windows.Common.Settings.ISpeechsettings Speechsettings
        {
            get
            {
                // This reads the application's settings on every call, while _speechsettings keeps
                // the object captured at construction.
                return ((BaseApplication)Application.Current).UserSettings.SpeechSettings;
            }
        }

        /// <summary>
        /// Change icon of read speech button, when reading finished
        /// </summary>
        protected void ActiveVoiceSpeakChanged(object sender, ReadingEventArgs e)
        {
            // The button is checked only for Started. Any other status unchecks it and sets the
            // tooltip to the start text, looked up through TranslationSource.
            Invoker.InvokeWithCheckAccess(this.GetPlayStopReadingTextButton(), () =>
            {
                this.GetPlayStopReadingTextButton().IsChecked = e.Status == ReadingStatus.Started;
                ((IMainViewModel)this.DataContext).PlayStopToolTip = e.Status == ReadingStatus.Started ?
                            TranslationSource.Instance["PauseReadingTextButtonTooltip"] :
                            TranslationSource.Instance["StartReadingTextButtonTooltip"];


                // After the button update, focus is handed back to the active document.
                var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>(); // Fix: Focus stay on the toolbar
                hotkeyMethodsHolder.RestoreActiveDocument();
            });
        }

        /// <summary>
        /// EnablePredictionAndSpellcheckButtons accepts a null slider. The other handlers
        /// dereference these getters directly.
        /// </summary>
        protected abstract System.Windows.Controls.Primitives.ToggleButton GetPlayStopReadingTextButton();

        protected abstract System.Windows.Controls.Slider GetSpeechSpeedSlider();

        protected abstract System.Windows.Controls.Button GetOpenDictionaryButton();

        protected abstract System.Windows.Controls.Button GetSpellCheckDocButton();

        /// <summary>
        /// Close this application
        /// </summary>
        protected void ShutDownButton_OnClick(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnExitHotKey(sender, e);
        }

        /// <summary>
        /// Change application settings
        /// </summary>
        protected void SettingsButton_OnClick(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnSettingsHotKey(sender, e);
        }

        protected void ScanSubmenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnScanHotKey(sender, e);
        }

        protected void PredictionToggleButton_Click(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnPredictionOnOffHoKey(sender, e);
        }

        protected void SpellCheckDocButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until OnSpellCheckDocumentFinished re-enables it.
            this.GetSpellCheckDocButton().IsEnabled = false;

            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnSpellCheckHotKey(sender, e);
        }

        /// <summary>
        /// Read selected text
        /// </summary>
        protected void ReadSelectedTextButton_Click(object sender, RoutedEventArgs e)
        {
            // ToggleButton flips IsChecked before raising Click. A checked state here therefore
            // means the user asked to start reading, and an unchecked state means stop.
            var playStopReadingButton = sender as ToggleButton;
            if (playStopReadingButton == null)
            {
                return;
            }

            // The indeterminate state is ignored, and focus is not restored in that case.
            if (playStopReadingButton.IsChecked == null)
            {
                return;
            }

            if (playStopReadingButton.IsChecked.Value)
            {
                var documentManger = BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>();

                // With no active document handler and no visible dictionary window there is
                // nothing to read. The toggle is unchecked and the method returns without
                // restoring focus.
                if (documentManger.ActiveDocumentHandler == null && (BaseApplication._dictionaryWindow == null || !BaseApplication._dictionaryWindow.IsVisible))
                {
                    playStopReadingButton.IsChecked = false;
                    return;
                }

                var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
                hotkeyMethodsHolder.OnPlayStopHotKey(sender, e);
            }
            else
            {
                // Stopping records an analytics event and then stops the reading service.
                var googleAnalyticsHelper = BaseApplication.AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
                googleAnalyticsHelper?.PostEventRequest("Toolbar", "StopReadingButton", "Click", -1, "");

                var readingService = BaseApplication.AppComponentContainer.Resolve<IReadingService>();
                readingService.StopReading(true);
            }

            // Both the start path and the stop path end by returning focus to the document.
            var hotkeyMethodsHolder1 = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>(); // Fix: Focus stay on the toolbar
            hotkeyMethodsHolder1.RestoreActiveDocument();
        }

        /// <summary>
        /// Open common word dictionary, use offline dictionary
        /// </summary>
        protected async void OpenDictionaryButton_Click(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnDictionaryLookUpHotKey(sender, e);
        }

        protected void SpeechSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only the integer part of the slider is compared. For example, a slider value of 5.7
            // becomes 5, so with ReadingSpeed already 5 neither the analytics event nor the save
            // happens.
            if (this._speechsettings.ReadingSpeed != (int)this.GetSpeechSpeedSlider().Value)
            {
                var googleAnalyticsHelper = BaseApplication.AppComponentContainer.Resolve<GoogleAnalyticsHelper>();

                googleAnalyticsHelper?.PostEventRequest("Toolbar", "SpeechSpeedSlider", $"Speed: {this.GetSpeechSpeedSlider().Value}", -1, "");

                this._speechsettings.ReadingSpeed = (int)this.GetSpeechSpeedSlider().Value;
            }

            // The active voice's rate is reapplied on every change, converted from the saved
            // integer speed into Rate.
            if (this._appVoiceService.ActiveVoice != null)
                this._appVoiceService.ActiveVoice.Rate = (Rate)this._speechsettings.ReadingSpeed;


            // Unlike the other handlers, this one checks the registration first, so a container
            // without AppHotkeysMethodsHolder does not make Resolve throw here.
            if (BaseApplication.AppComponentContainer.IsRegistered(typeof(AppHotkeysMethodsHolder)))
            {
                var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();// Fix: Focus stay on the toolbar
                hotkeyMethodsHolder.RestoreActiveDocument();
            }
        }

        /// <summary>
        /// Open editor on writing text
        /// </summary>
        protected void OpenEditorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnOpenEditorKey(sender, e);
        }

        /// <summary>
        /// Help information for all application
        /// </summary>
        protected void HelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            hotkeyMethodsHolder.OnHelpHotKey(sender, e);
        }
        public void ActivateButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The view model's flag is taken as the state to apply. Checked maps to
            // CorrectionAndPredictionEnabled and unchecked maps to DefaultBehaviour.
            var buttonIsChecked = this.MainViewModel.ActivationButtonChecked;

            var documentsManager = BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>();
            var googleAnalyticsHelper = BaseApplication.AppComponentContainer.Resolve<GoogleAnalyticsHelper>();
            googleAnalyticsHelper?.PostEventRequest("Toolbar",
                $"ActivateButton({buttonIsChecked})",
                "Proc: " + documentsManager?.ActiveDocumentHandler?.ProcessName + "|Class:"
                + documentsManager?.ActiveDocumentHandler?.ClassName,
                -1, "");

            // The process and class names go through null-conditional access, so a missing manager
            // or handler logs empty names instead of throwing.
            Logger.Debug("ActivateButton_OnClick ProcessName " + documentsManager?.ActiveDocumentHandler?.ProcessName
                                     + "  ClassName " + documentsManager?.ActiveDocumentHandler?.ClassName);

            var hotkeyMethodsHolder = BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();// Fix: Focus stay on the toolbar
            // Focus is restored before the mode change, so this runs even if the mode change later
            // fails.
            hotkeyMethodsHolder.RestoreActiveDocument();

            if (documentsManager != null)
            {
                if (documentsManager.ActiveDocumentHandler != null && documentsManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Browser)
                {
                    // Browser documents get a command string instead of a mode change. For
                    // example, true produces {command:'activate',activate:'True'}, because bool
                    // formats as "True".
                    var data = $"{{command:'activate',activate:'{buttonIsChecked}'}}";

                    Logger.Debug("ActivateButton_OnClick " + data);
                    BaseApplication.AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast(data, BroadcasterMessegeType.Activate, "ixrarelBroadcast");
                    this.EnablePredictionAndSpellcheckButtons(buttonIsChecked ? DocumentSupportMode.CorrectionAndPredictionEnabled : DocumentSupportMode.DefaultBehaviour, false);
                }
                else
                {
                    try
                    {
                        // Non-browser documents change mode through DocumentsManager, and the
                        // handlers for the active window are then refreshed.
                        documentsManager.SetActiveDocumentSupportMode(buttonIsChecked ? DocumentSupportMode.CorrectionAndPredictionEnabled : DocumentSupportMode.DefaultBehaviour);

                        if (documentsManager.ActiveDocumentHandler?.Hwnd != null)
                        {
                            documentsManager.ManageDocumentHandlersProxy(documentsManager.ActiveDocumentHandler.Hwnd, false);
                        }

                        this.EnablePredictionAndSpellcheckButtons(buttonIsChecked ? DocumentSupportMode.CorrectionAndPredictionEnabled : DocumentSupportMode.DefaultBehaviour, false);
                    }
                    catch (InvalidOperationException)
                    {
                        // If the mode change throws InvalidOperationException, the view model flag
                        // is reverted so the toggle shows the previous state. The button
                        // enablement is left unchanged.
                        this.MainViewModel.ActivationButtonChecked = !buttonIsChecked;
                    }
                }
            }
        }

        /// <summary>
        /// Block prediction and spellcheck buttons, if document is not supported
        /// </summary>
        /// <param name="documentEnabled">Is document supported</param>
        protected void EnablePredictionAndSpellcheckButtons(DocumentSupportMode documentEnabled, bool isWeb)
        {
            // Disabled and MadeReadOnlyByUser disable everything. CorrectionAndPredictionEnabled
            // enables everything. DefaultBehaviour keeps reading, the slider and the dictionary on
            // but turns prediction and spell check off. Any other value throws.
            switch (documentEnabled)
            {
                case DocumentSupportMode.Disabled:
                    this.MainViewModel.PredictionToggleButtonEnabled = false;
                    this.GetPlayStopReadingTextButton().IsEnabled = false;
                    if (this.GetSpeechSpeedSlider() != null)
                    {
                        this.GetSpeechSpeedSlider().IsEnabled = false;
                    }

                    this.GetOpenDictionaryButton().IsEnabled = false;
                    this.GetSpellCheckDocButton().IsEnabled = false;
                    break;
                case DocumentSupportMode.CorrectionAndPredictionEnabled:
                    this.MainViewModel.PredictionToggleButtonEnabled = true;
                    this.GetPlayStopReadingTextButton().IsEnabled = true;
                    if (this.GetSpeechSpeedSlider() != null)
                    {
                        this.GetSpeechSpeedSlider().IsEnabled = true;
                    }

                    this.GetOpenDictionaryButton().IsEnabled = true;
                    this.GetSpellCheckDocButton().IsEnabled = true;
                    break;
                case DocumentSupportMode.DefaultBehaviour:
                    this.MainViewModel.PredictionToggleButtonEnabled = false;
                    this.GetPlayStopReadingTextButton().IsEnabled = true;
                    if (this.GetSpeechSpeedSlider() != null)
                    {
                        this.GetSpeechSpeedSlider().IsEnabled = true;
                    }

                    this.GetOpenDictionaryButton().IsEnabled = true;
                    this.GetSpellCheckDocButton().IsEnabled = false;
                    break;
                case DocumentSupportMode.MadeReadOnlyByUser:
                    this.MainViewModel.PredictionToggleButtonEnabled = false;
                    this.GetPlayStopReadingTextButton().IsEnabled = false;
                    if (this.GetSpeechSpeedSlider() != null)
                    {
                        this.GetSpeechSpeedSlider().IsEnabled = false;
                    }

                    this.GetOpenDictionaryButton().IsEnabled = false;
                    this.GetSpellCheckDocButton().IsEnabled = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(documentEnabled), documentEnabled, null);
            }
        }

        protected void OnDocumentChanged(object sender,
            DocumentChangedEventArgs documentChangedEventArgs)
        {
            // The handler runs its work through Invoker with this control. It resets the circle
            // brush and returns early when there is no active handler, which leaves the buttons as
            // they were.
            Invoker.InvokeWithCheckAccess(this, () =>
            {
                Logger.Debug($"OnDocumentChanged {documentChangedEventArgs.ClassName} {documentChangedEventArgs.Mode}");

                this.MainViewModel.CircleBrush = this.colorInitial;

                var documentsManager = BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>();
                if (documentsManager.ActiveDocumentHandler == null)
                {
                    return;
                }

                var isWeb = documentsManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Browser;
                // The activation toggle is on only for CorrectionAndPredictionEnabled.
                var isButtonChecked = documentChangedEventArgs.Mode == DocumentSupportMode.CorrectionAndPredictionEnabled;

                var licensingHelper = BaseApplication.AppComponentContainer.Resolve<ILicensingHelper>();
                // The product name is compared in lower case. When it matches, the two listed
                // process names in DefaultBehaviour go through SetActivateButtonState. Every other
                // case sets ActivationButtonChecked directly.
                if (licensingHelper.ProductName.ToLower().Contains("textpilot"))
                {
                    if (documentChangedEventArgs.ProcessName == "POWERPNT" || documentChangedEventArgs.ProcessName == "OUTLOOK")
                    {
                        if (documentChangedEventArgs.Mode == DocumentSupportMode.DefaultBehaviour)
                        {
                            this.MainViewModel.SetActivateButtonState(isButtonChecked);
                        }
                        else
                        {
                            this.MainViewModel.ActivationButtonChecked = isButtonChecked;
                        }
                    }
                    else
                    {
                        this.MainViewModel.ActivationButtonChecked = isButtonChecked;
                    }
                }
                else
                {
                    this.MainViewModel.ActivationButtonChecked = isButtonChecked;
                }

                // The button set always follows the mode carried by the event, not the toggle
                // state.
                this.EnablePredictionAndSpellcheckButtons(documentChangedEventArgs.Mode, isWeb);
            });
        }

        protected void SpellCheckDocButton_TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.GetSpellCheckDocButton().IsEnabled = false;

            // The sender must be a Label whose Tag is a SpellCheckMode or null. A null Tag falls
            // back to OnlySpellCheck.
            var mode = ((SpellCheckMode?)((Label)sender).Tag) ?? SpellCheckMode.OnlySpellCheck;

            Logger.Debug($"SpellCheckDocButton_TextBlock_MouseDown mode {mode}");

            // The suggestion form is hidden only when prediction does not follow the caret.
            if (!((BaseApplication)Application.Current).UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>().HideSuggestionForm("SpellCheckDocButton_TextBlock_MouseDown");
            }

            // The spell check starts after a 100 ms sleep on a task, so this handler returns at
            // once. The button stays disabled until the finish event arrives.
            Task.Factory.StartNew(() => Thread.Sleep(100)).ContinueWith(async (reading) =>
            {
                await ((BaseApplication)Application.Current).SpellCheckDocument(mode);
            });
        }

        public void OnSpellCheckDocumentFinished(object sender, EventArgs e)
        {
            // Re-enables the button that SpellCheckDocButton_OnClick and
            // SpellCheckDocButton_TextBlock_MouseDown disable.
            this.GetSpellCheckDocButton().IsEnabled = true;
        }
    }
}
