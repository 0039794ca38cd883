/*
 * Backs the suggestion popup that appears while the user types or while a document is being
 * checked. It keeps the current list of suggestion items and exposes bound properties for colours,
 * margins, button visibility and check progress, raising PropertyChanged when the mode or the list
 * changes. Callers fill it through UpdateCorrection, UpdatePrediction, UpdateSuggestionsAndView or
 * GramarCheck; each of these sets CurrentVisibilityMode and then rebuilds the items. Hotkey sets
 * kept in the document manager's shared HotKeyCollection send key presses to OnHotKeysDownOnce and
 * OnEvent, which move the selection or insert the chosen item into the active document. In
 * document-check mode, inserting, ignoring and learning a word each hand control back to the
 * spell-check service so it moves to the next word.
 */
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Settings;
using Ixrarel.WindowsAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using TextWrapping = System.Windows.TextWrapping;
using System.Collections.ObjectModel;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.HomophoneDetectorProvider.API;
using TypefaceEx = Ixrarel.Windows.Common.Settings.TypefaceEx;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.CommonHelpers;

namespace Ixrarel.Windows.Common.Wordlists
{
    /// <summary>
    /// Many property notifications go through Invoker.InvokeWithCheckAccess so that bound views are
    /// updated from the right thread. Any new property that depends on the mode or on the list must
    /// be added to the notifications raised in CurrentVisibilityMode's setter or in
    /// UpdateSuggestions.
    /// </summary>
    public class SuggestionsViewModel : INotifyPropertyChanged
    {
        private static readonly Logger.ILogger log = Logger.Logger.Current.Get(typeof(SuggestionsViewModel));

        /// <summary>
        /// Set by UpdateCorrection. HandleInvisibleControlReplacment reads its NextChar to decide
        /// whether a grammar check should follow the inserted word, and resets it to null when
        /// homophone detection finds nothing.
        /// </summary>
        private WordInfo lastWordInfo;
        private int lastKey;
        /// <summary>
        /// These public delegate fields are bound to the private handlers in the constructor.
        /// OnFireEvent calls them with the active word, so replacing one from outside changes what
        /// the Escape key and the menu buttons do.
        /// </summary>
        public Action<string> IgnoreEvent;
        public Action<string> LearnWordEvent;
        public Action<string> AddReplacementEvent;
        private IIxrarelProductConfig productConfig;
        private Ixrarel.Windows.Common.PredictionCorrection.VisibilityMode currentVisibilityMode;
        private Ixrarel.Windows.Common.LanguageProfiles.IAppLanguageProfileService languageProfileService;
        private Ixrarel.Windows.Common.Spellcheck.IAppSpellerService spellerService;
        private IAppWordlistService wordlistService;
        private Ixrarel.Windows.Common.Spellcheck.ISpellCheckService spellCheckService;
        private Ixrarel.Windows.Common.Settings.IUserSettings usettings;
        /// <summary>
        /// Holds the Escape hotkey set, which UpdateHotkeys creates anew on every call. It stays
        /// null until the first call, which is why IsEscapeActive and SetActiveForHotKeys check for
        /// null first.
        /// </summary>
        private Ixrarel.Windows.Interop.HookListeners.HotKeys.HotKeySet onQuitUCHotKeys;
        private Ixrarel.Windows.Common.Licensing.ILicensingHelper licensingHelper;
        private Ixrarel.Windows.Common.Reading.IReadingService readingService;
        private Ixrarel.Windows.Common.Reading.IApplicationRoutine appContainer;
        private Ixrarel.Windows.Common.LanguageProfiles.ICommonReplacementsHelper replacementsHelper;
        private Ixrarel.Windows.Common.PredictionCorrection.IPredictionAndSuggestionService predictionAndSuggestionService;
        private Ixrarel.Windows.Common.BrowserSupport.IMessageBroadcaster broadcaster;
        /// <summary>
        /// Holds at most one replacement dialog at a time. OnAddReplacementEvent closes any dialog
        /// left from before, and SpellCheckDocumentFinished closes it if it is still visible.
        /// </summary>
        private ReplacementDialog replacementDialog;

        /// <summary>
        /// BottomRoundedThickness returns this padding only in Prediction mode; every other mode
        /// gets a zero bottom thickness.
        /// </summary>
        public Thickness BottomPadding { get; set; } = new Thickness(0, 0, 0, 9);
        public SuggestionsViewModel(Ixrarel.Windows.Common.LanguageProfiles.IAppLanguageProfileService languageProfileService, Ixrarel.Windows.Common.Spellcheck.IAppSpellerService spellerService,
                IAppWordlistService wordlistService, Ixrarel.Windows.Common.Spellcheck.ISpellCheckService spellCheckService, IAutofacContainersBridge documentManager,
                Ixrarel.Windows.Common.Settings.IUserSettings settings, Ixrarel.Windows.Common.Licensing.ILicensingHelper licensingHelper, Ixrarel.Windows.Common.Reading.IApplicationRoutine appContainer, Ixrarel.Windows.Common.LanguageProfiles.ICommonReplacementsHelper replacementsHelper,
                Ixrarel.Windows.Common.Reading.IReadingService readingService, Ixrarel.Windows.Common.BrowserSupport.IMessageBroadcaster broadcaster,
                Ixrarel.Windows.Common.PredictionCorrection.IPredictionAndSuggestionService predictionAndSuggestionService, IIxrarelProductConfig ixrarelProductConfig)
        {
            this.languageProfileService = languageProfileService;
            this.spellerService = spellerService;
            this.wordlistService = wordlistService;
            this.spellCheckService = spellCheckService;
            this.predictionAndSuggestionService = predictionAndSuggestionService;

            this.IgnoreEvent = this.Suggestions_IgnoreEvent;
            this.AddReplacementEvent = this.OnAddReplacementEvent;
            this.LearnWordEvent = this.Suggestions_LearnWordEvent;

            DocumentManager = documentManager;

            this.usettings = settings;
            // The stored setting is multiplied by ten, so a setting of 5 gives a
            // HoverDelayForVoice of 50.
            HoverDelayForVoice = usettings.HoverDelayForVoice * 10;
            this.licensingHelper = licensingHelper;
            this.appContainer = appContainer;
            this.replacementsHelper = replacementsHelper;
            this.readingService = readingService;

            this.broadcaster = broadcaster;
            this.productConfig = ixrarelProductConfig;
            // The focus-change subscription sits inside this null check as well. Without hotkey
            // settings, nothing ever sets the wait event, so
            // SetMainWindowForegroundWithVerification always runs to its 300 ms timeout.
            if (usettings.HotKeysSettings != null)
            {
                ((INotifyPropertyChanged)usettings.HotKeysSettings).PropertyChanged += HotKeyMonitorOnOnProperyChanged;
                appContainer.FocusChanged += AppContainerOnFocusChanged;
            }
        }

        private void AppContainerOnFocusChanged(object sender, FocusChangedEventArgs e)
        {
            log.Debug($"AppContainerOnFocusChanged hwnd {e.HwndNew},LastActiveProcessId {e.LastActiveProcessId}, OwnProcessId {e.OwnProcessId}, ProcessId {e.ProcessId}");
             // The active document's handle is cut to 32 bits before it is compared with the newly
             // focused handle. Only focus moving to that document window releases a thread waiting
             // in SetMainWindowForegroundWithVerification.
             if (DocumentManager.ActiveDocumentHandler?.Hwnd.ToInt32() == e.HwndNew)
            {
                log.Debug($"AppContainerOnFocusChanged to {DocumentManager.ActiveDocumentHandler?.Hwnd}");
                window_handle_manual_reset_event.Set();
            }
        }
        private void HotKeyMonitorOnOnProperyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change to any hotkey setting rebuilds the registrations in Advanced view mode,
            // whichever view mode was in use before.
            UpdateHotkeys(SuggestionView.SuggestionViewMode.Advanced);
        }

        /// <summary>
        /// Works on ActiveWord rather than on the word argument. The word goes into the speller's
        /// user dictionary and into the wordlist for the main culture of the active language
        /// profile, and after that the check continues or the popup closes, depending on the mode.
        /// </summary>
        private void Suggestions_LearnWordEvent(string word)
        {
            try
            {
                var culture = languageProfileService.ActiveLanguageProfile.MainCulture;
                spellerService.ActiveSpellCheckProvider.AddUserWord(ActiveWord);
                wordlistService.CreateWord(culture.Name, ActiveWord, 1, 0);
                // During a document check, only non-browser documents move on here, and only while
                // the check is not already running. For an invisible browser the broadcast below
                // carries the event instead.
                if (IsCheckDocumentMode)
                {
                    if (DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.InvisibleBrowser && !spellCheckService.IsRunCheckDocument)
                    {
                        ReleaseOwnProcWindowInFocus();
                        appContainer.HideSuggestionForm("Suggestions_LearnWordEvent");
                        spellCheckService.SpellcheckNextWord();
                    }
                }
                else
                {
                    // While typing, the popup is hidden first. For Native and TextControl
                    // documents the document window is then brought back to the front and given
                    // keyboard focus before prediction is refreshed.
                    IsVisible = false;
                    if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Native || DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.TextControl)
                    {
                        SetMainWindowForegroundWithVerification();
                        NativeMethods.SetFocus(DocumentManager.ActiveDocumentHandler.Hwnd);
                    }
                    appContainer.UpdatePrediction(this, new PredictionEventArgs(false));
                    ReleaseOwnProcWindowInFocus();
                }
                // This check reads the static BaseApplication.DocumentManager rather than the
                // injected bridge. It sends a command with empty data so the browser side knows
                // the word was learned.
                if (BaseApplication.DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InvisibleBrowser)
                {
                    log.Debug($"broadcast {BroadcasterCommandType.SpellCheckLearnedWord}");
                    broadcaster.Broadcast("{command:'" + BroadcasterCommandType.SpellCheckLearnedWord + "', data:'" + "'}",
                         BroadcasterMessegeType.Command);
                }
            }
            catch (Exception ex)
            {
                log.Error("Suggestions_LearnWordEvent", ex);
            }
        }

        public void ReleaseOwnProcWindowInFocus()
        {
            // Returns at once. The flag is cleared on a task about 200 ms later, so it stays set
            // while focus moves away from this process's windows.
            Task.Factory.StartNew(() => Thread.Sleep(200)).ContinueWith(reading =>
            {
                DocumentManager.IsOwnProcWindowInFocus = false;
            });
        }

        public bool UseUnderlines
        {
            get
            {
                // Homophone sentence items carry a null LookUpType, so dividing lines appear only
                // when every item is a spelling or prediction word. An empty list counts as all
                // items passing, so the lines stay on when the setting is on.
                if (UserSettings.CorrectionAndPredictionSettings.ShowDividingLines)
                    return SuggestItems.All(c => c.LookUpType != null);
                return false;
            }
        }

        /// <summary>
        /// Wraps as soon as one item is a homophone sentence, because sentences are longer than
        /// single words. An empty list gives NoWrap.
        /// </summary>
        public TextWrapping TextWrapping => SuggestItems.Any(c => c.LookUpType == null) ? TextWrapping.Wrap : TextWrapping.NoWrap;

        private void OnAddReplacementEvent(string word)
        {
            try
            {
                // While a document check is actively running, the add-replacement action is
                // ignored completely.
                if (IsCheckDocumentMode && spellCheckService.IsRunCheckDocument)
                    return;
                IsVisible = false;
                appContainer.HideSuggestionForm("OnAddReplacementEvent");
                // Prediction is switched off while the modal dialog is open so that typing in the
                // dialog does not produce predictions. The previous value is put back after
                // ShowDialog returns.
                var predictionEnabled = predictionAndSuggestionService.Enabled;
                predictionAndSuggestionService.Enabled = false;
                // The finally block clears the field even if Close throws, so a dialog that failed
                // to close is never reused.
                if (replacementDialog != null)
                {
                    try
                    {
                        replacementDialog.Close();
                    }
                    finally
                    {
                        replacementDialog = null;
                    }
                }
                replacementDialog = new ReplacementDialog(replacementsHelper, productConfig, null);
                // For TextControl documents the dialog is owned by the control's active source,
                // and for every other type it has no owner. After the dialog closes, focus is
                // restored only for the non-TextControl types.
                if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.TextControl)
                    replacementDialog.Owner = ((TXTextControlDocument)DocumentManager.ActiveDocumentHandler).ActiveSource();
                else
                    replacementDialog.Owner = null;
                System.Windows.Application.Current.MainWindow.Activate();
                // The document handle is captured before the modal dialog opens, so that after it
                // closes focus goes back to the same window even if the active handler changes in
                // the meantime.
                var hwnd = DocumentManager.ActiveDocumentHandler.Hwnd;
                replacementDialog.TXSWord.Text = word;
                replacementDialog.Topmost = true;
                replacementDialog.ShowDialog();
                if (DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.TextControl)
                {
                    NativeMethods.SetForegroundWindow(hwnd);
                    NativeMethods.SetFocus(hwnd);
                }
                predictionAndSuggestionService.Enabled = predictionEnabled;
                log.Debug("OnAddReplacementEvent ReplacementDialog shown for word " + word);
                // In check mode, the case of the word is rebuilt from the check service's last
                // preceding text. The suggestions are then fetched again so that a replacement
                // just added shows up in the list.
                if (IsCheckDocumentMode)
                    PreviousText = spellCheckService.LastPreviousText;
                IEnumerable<Suggestion> suggestions = spellerService.GetSuggestionsWithReplacements(ActiveWord?.UpdateUpperCase(PreviousText));
                UpdateSuggestions(suggestions);
                replacementDialog.Close();
            }
            catch (Exception ex)
            {
                log.Error("OnAddReplacementEvent", ex);
            }
            finally
            {
                // Runs on success and on failure alike: the popup is shown again, the dialog
                // reference is dropped, the focus flag is released and an invisible browser is
                // notified.
                if (!IsVisible)
                    IsVisible = true;
                replacementDialog = null;
                ReleaseOwnProcWindowInFocus();
                if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InvisibleBrowser)
                {
                    log.Debug($"broadcast {BroadcasterCommandType.SpellCheckAddedReplacement}");
                    broadcaster.Broadcast("{command:'" + BroadcasterCommandType.SpellCheckAddedReplacement + "', data:'" + "'}",
                         BroadcasterMessegeType.Command);
                }
            }
            // Runs after the finally block. In check mode, a non-browser document is rechecked
            // from the last checked word and its preceding text, so the new replacement can apply
            // to it at once.
            if (IsCheckDocumentMode)
            {
                if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                    IsVisible = true;
                if (DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.InvisibleBrowser)
                    spellCheckService.SpellCheckNextWord(spellCheckService.LastCheckedWord, spellCheckService.LastPreviousText, null, null, true);
            }
        }

        private void Suggestions_IgnoreEvent(string word)
        {
            log.Debug("Suggestions_IgnoreEvent");
            try
            {
                // Outside a browser, and only when the document check is not already running, the
                // popup is hidden and the check service moves to the next word. The word itself is
                // not recorded as ignored in this branch.
                if (IsCheckDocumentMode)
                {
                    if (DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.InvisibleBrowser && !spellCheckService.IsRunCheckDocument)
                    {
                        ReleaseOwnProcWindowInFocus();
                        appContainer.HideSuggestionForm("Suggestions_IgnoreEvent");
                        spellCheckService.SpellcheckNextWord();
                    }
                }
                else
                {
                    // When no word is active yet, the word at the cursor is read, with '\0' passed
                    // as the character argument and both out strings thrown away.
                    if (string.IsNullOrEmpty(ActiveWord))
                    {
                        var wordInfo = DocumentManager.GetWordAtCursor('\0', out string _, out string __);
                        ActiveWord = wordInfo.Text;
                    }
                    // In Correction mode with a caret-following popup, the popup is simply hidden.
                    // With a fixed popup, the list is emptied instead, and for Native documents
                    // focus goes back to the document window.
                    if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Correction)
                    {
                        if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                        {
                            IsVisible = false;
                        }
                        else
                        {
                            UpdateSuggestions(Enumerable.Empty<Suggestion>());
                            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Native)
                            {
                                SetMainWindowForegroundWithVerification();
                                NativeMethods.SetFocus(DocumentManager.ActiveDocumentHandler.Hwnd);
                            }
                        }
                    }
                    // PrepareSuggestions clears this value again each time the list is rebuilt.
                    LastIgnoredWord = ActiveWord;
                    ReleaseOwnProcWindowInFocus();
                }
                if (BaseApplication.DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InvisibleBrowser)
                {
                    log.Debug($"broadcast {BroadcasterCommandType.SpellCheckIgnored}");
                    broadcaster.Broadcast("{command:'" + BroadcasterCommandType.SpellCheckIgnored + "', data:'" + "'}",
                         BroadcasterMessegeType.Command);
                }
            }
            catch (Exception ex)
            {
                // Any failure here ends the document check through the application routine, called
                // with the arguments true and false.
                log.Error("Suggestions_IgnoreEvent -> SpellCheckDocumentFinished", ex);
                appContainer.SpellCheckDocumentFinished(true, false);
            }
        }

        /// <summary>
        /// Calls the action with ActiveWord. If no word is active, it uses the word at the cursor
        /// and also stores it as ActiveWord; if there is no such word, it returns without calling
        /// the action at all.
        /// </summary>
        public void OnFireEvent(Action<string> operation)
        {
            log.Debug("OnFireEvent :" + operation?.Method.Name);
            if (operation != null)
            {
                if (string.IsNullOrEmpty(ActiveWord))
                {
                    var wordInfo = DocumentManager.GetWordAtCursor('\0', out string _, out string __);
                    if (wordInfo == null)
                        return;
                    ActiveWord = wordInfo.Text;
                    operation(wordInfo.Text);
                    return;
                }
                operation(ActiveWord);
            }
        }

        /// <summary>
        /// An AutoResetEvent: AppContainerOnFocusChanged sets it and
        /// SetMainWindowForegroundWithVerification waits on it. A successful wait resets it
        /// automatically.
        /// </summary>
        private readonly AutoResetEvent window_handle_manual_reset_event = new AutoResetEvent(false);

        /// <summary>
        /// The mutable list behind SuggestItems. UpdateSuggestions assigns Ids 0, 1, 2 and so on in
        /// list order, and MoveSelectedItem relies on each Id matching its position.
        /// </summary>
        private List<SuggestItem> suggestItems = new List<SuggestItem>();
        /// <summary>
        /// By default key hints show on the left side; the right-side flag starts out false.
        /// </summary>
        private bool inKeysViewSelectLeft = true;
        private bool inKeysViewSelectRight;
        /// <summary>
        /// Describes the font of the quit button. QuitButtonFont and QuitButtonFontSize read the
        /// family and size from it.
        /// </summary>
        private TypefaceEx quitUCTypeface = new TypefaceEx("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false");
        /// <summary>
        /// Select keys by position: the set at index i inserts suggestItems[i]. UpdateHotkeys
        /// rebuilds the list, and UpdateSuggestions uses it to label the items and switch their
        /// keys on.
        /// </summary>
        private List<Ixrarel.Windows.Interop.HookListeners.HotKeys.HotKeySet> ListSelectSuggestionCloneKeys = new List<Ixrarel.Windows.Interop.HookListeners.HotKeys.HotKeySet>();

        /// <summary>
        /// A declaration of the Win32 SendMessageTimeout function, which returns the message result
        /// through the out parameter.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(
     IntPtr windowHandle,
     uint Msg,
     IntPtr wParam,
     IntPtr lParam,
     SendMessageTimeoutFlags flags,
     uint timeout,
     out IntPtr result);

        /// <summary>
        /// The flag values are the Win32 SMTO_* constants, and they may be combined.
        /// </summary>
        [Flags]
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8,
            SMTO_ERRORONEXIT = 0x20
        }
        public Ixrarel.Windows.Common.PredictionCorrection.SpellCheckMode CurrentSpellCheckMode { get; set; }
        public event EventHandler SpellCheckDocumentFinishedEvent;
        public bool IsSelectMode { get; set; } = false;
        public Keys? LastSymbol { get; set; }
        public string ActiveWord { get; set; }
        /// <summary>
        /// Grammar mode shows whole rewritten sentences. The ignore, learn-word and add-replacement
        /// buttons below depend on this value and are hidden in that mode.
        /// </summary>
        public bool IsNotGramarCheckMode => CurrentVisibilityMode != Common.PredictionCorrection.VisibilityMode.Gramar;

        public bool IsAddReplacementButtonEnabled => licensingHelper.ReplacementsEnabled && IsNotGramarCheckMode;
        public bool IgnoreButtonVisible => IsNotGramarCheckMode;
        public bool IsAddReplacementButtonVisible => licensingHelper.IsAddreplacementButtonAvaliable && IsNotGramarCheckMode;
        public bool LearnWordButtonVisible => IsNotGramarCheckMode;
        public string LeftContext { get; set; }
        /// <summary>
        /// Makes a case-insensitive substring test on the product name from licensing.
        /// ListBackground uses the result, and GramarCheck repeats the same test inline.
        /// </summary>
        public bool IsTP => licensingHelper.ProductName.ToLower().Contains("textpilot");

        public Thickness SuggestionsListMargin
        {
            get
            {
                // The compact view pulls the list out with negative side margins of 5 and 6; the
                // Advanced view uses no margin.
                if (!suggestionViewMode)
                    return new Thickness(-5, 0, -6, 0);
                else
                    return new Thickness(0, 0, 0, 0);

            }


        }

        public Thickness BottomRoundedThickness
        {
            get
            {
                if (CurrentVisibilityMode != Common.PredictionCorrection.VisibilityMode.Prediction)
                    return new Thickness(0);
                else
                    return BottomPadding;
            }
        }

        public int LastKey
        {
            get { return lastKey; }
            set { lastKey = value; }
        }

        public string LastIgnoredWord { get; set; }
        public string CompoundWord { get; set; }
        public string PreviousText { get; set; }

        private SuggestItem selectedValue;
        public SuggestItem SelectedValue
        {
            get { return selectedValue; }
            set { selectedValue = value; }

        }

        public IUIWindow OwnerWnd { get; set; }
        public bool IsVisible
        {
            // A missing owner window reads as hidden, and a write is dropped until OwnerWnd is
            // assigned.
            get { return OwnerWnd?.Visible ?? false; }
            set { if (OwnerWnd != null) OwnerWnd.Visible = value;  }
        }


        /// <summary>
        /// Each read builds a new collection copied from suggestItems, so changes made to the
        /// result are lost. Views refresh only when PropertyChanged is raised for SuggestItems.
        /// </summary>
        public ObservableCollection<SuggestItem> SuggestItems => new ObservableCollection<SuggestItem>(suggestItems);

        private bool IsKeysWisible
        {
            get
            {
                // Key hints are shown only when the show-combos setting for the current mode is on
                // and a select-suggestion key type is in use.
                if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Prediction)
                    return UserSettings.CorrectionAndPredictionSettings.ShowKeyCombosPrediction && UserSettings.HotKeysSettings.ActiveSelectSuggestionType != SelectSuggestionOptions.DontUse;
                else
                    return UserSettings.CorrectionAndPredictionSettings.ShowKeyCombosCorrection && UserSettings.HotKeysSettings.ActiveSelectSuggestionType != SelectSuggestionOptions.DontUse;

            }
        }
        public bool IsKeysAtRight
        {
            // When key hints are hidden this returns false whatever was stored. The setter always
            // keeps the stored value and raises the notification.
            get => IsKeysWisible ? inKeysViewSelectRight : false;
            set
            {
                inKeysViewSelectRight = value;
                OnPropertyChanged("IsKeysAtRight");
            }
        }
        /// <summary>
        /// KeysViewMode asign for view mode
        /// </summary>
        public bool IsKeysAtLeft
        {
            // Same rule as IsKeysAtRight, but for the left-side flag, which starts out true.
            get => IsKeysWisible ? inKeysViewSelectLeft : false;
            set
            {
                inKeysViewSelectLeft = value;
                OnPropertyChanged("IsKeysAtLeft");
            }
        }
        public Brush ListBackground
        {
            get
            {
                if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Prediction)
                {
                    // Prediction always uses a fixed light gray. Other modes use SelectedItemColor
                    // when IsTP is true or the popup follows the caret, and the same gray
                    // otherwise.
                    return new SolidColorBrush(Utilities.MakeColorFromHex("#f7f7f7"));
                }
                return IsTP || usettings.CorrectionAndPredictionSettings.PredictionFollowCaret ? SelectedItemColor : new SolidColorBrush(Utilities.MakeColorFromHex("#f7f7f7"));
            }
        }
        public System.Windows.Media.FontFamily QuitButtonFont
        {
            get { return quitUCTypeface.FontFamily; }
        }

        public double QuitButtonFontSize
        {
            get
            {
                return quitUCTypeface.FontSize;
            }
        }
        public Brush AlphaBrush
        {
            get
            {
                // The transparent brush is only the fallback when the lookup throws. The setter is
                // empty, so values written by a binding are discarded.
                Color c = Colors.Transparent;
                try
                {
                    // Prediction mode looks up the prediction background key, and every other mode
                    // looks up the correction one; both go through the correction and prediction
                    // colour map.
                    var colorKey = CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Prediction ? usettings.CorrectionAndPredictionSettings.BackgroundcolorPrediction :
                    usettings.CorrectionAndPredictionSettings.BackgroundColorCorrection;
                    return Utilities.GetAlphaBrush(CommonSettingsConstants.ColorsCorrectionPredictionMap, colorKey);
                }
                catch (Exception)
                {
                    log.Error("Failed to get color key");
                }
                return new SolidColorBrush(c);
            }
            set
            {

            }
        }

        public Brush SelectedItemColor
        {
            get
            {
                // A new brush is built on every read from the configured colour for the current
                // mode.
                if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Prediction)
                    return new SolidColorBrush(usettings.CorrectionAndPredictionSettings.BackgroundcolorPrediction);
                return new SolidColorBrush(usettings.CorrectionAndPredictionSettings.BackgroundColorCorrection);
            }
        }

        public Ixrarel.Windows.Common.PredictionCorrection.VisibilityMode CurrentVisibilityMode
        {
            get { return currentVisibilityMode; }
            set
            {
                // The new mode is stored inside the invoked delegate, and every dependent property
                // is notified there each time, even if the value has not changed.
                Invoker.InvokeWithCheckAccess(() =>
                {
                    currentVisibilityMode = value;
                    OnPropertyChanged("SelectedItemColor");
                    OnPropertyChanged("AlphaBrush");
                    OnPropertyChanged("ListBackground");
                    OnPropertyChanged("CurrentVisibilityMode");
                    OnPropertyChanged("IsNotGramarCheckMode");
                    OnPropertyChanged("IsAddReplacementButtonEnabled");
                    OnPropertyChanged("IgnoreButtonVisible");
                    OnPropertyChanged("LearnWordButtonVisible");
                    OnPropertyChanged("IsAddReplacementButtonVisible");

                    OnPropertyChanged("IsKeysAtRight");
                    OnPropertyChanged("IsKeysAtLeft");
                    OnPropertyChanged("SuggestionsListMargin");
                    OnPropertyChanged("BottomRoundedThickness");
                });
            }
        }

        private bool isCheckDocumentMode = false;
        public bool IsCheckDocumentMode
        {
            get { return isCheckDocumentMode; }
            set
            {
                // IsNotGramarCheckMode is notified only on a real change, while
                // IsCheckDocumentMode and IsProgressVisible are notified on every assignment.
                if (isCheckDocumentMode != value )
                {
                    isCheckDocumentMode = value;
                    OnPropertyChanged("IsNotGramarCheckMode");
                }
                OnPropertyChanged("IsCheckDocumentMode");
                OnPropertyChanged("IsProgressVisible");
            }
        }

        /// <summary>
        /// The progress bar shows only during a document check in grammar or advanced spell-check
        /// mode.
        /// </summary>
        public bool IsProgressVisible => IsCheckDocumentMode && (CurrentSpellCheckMode == SpellCheckMode.CheckGrammar ||CurrentSpellCheckMode == SpellCheckMode.AdvancedSpellCheck) ;

        /// <summary>
        /// SpellCheckStatuUpdate updates both progress values and raises their notifications; the
        /// auto-properties raise none by themselves.
        /// </summary>
        public double CheckDocumentProgressValue { get; set; }

        public double CheckDocumentProgressMaximum { get; set; }

        public int HoverDelayForVoice { get; set; }
        public Ixrarel.Windows.Common.Settings.IUserSettings UserSettings { get { return usettings; } }

        /// <summary>
        /// The injected bridge. It supplies the active document handler, the shared hotkey
        /// collection, the caret position, and the text reading and replacing calls used
        /// throughout.
        /// </summary>
        private IAutofacContainersBridge DocumentManager { get; set; }

        #region Icons for menu in UC
        #region AddWordVoiceAccess

        public System.Windows.Media.ImageSource AddWordButtonImage { get; set; }

        #endregion
        public System.Windows.Media.ImageSource ReplacementButtonImage { get; set; }
        public System.Windows.Media.ImageSource IgnoreButtonImage { get; set; }


        #endregion
        public System.Windows.Media.ImageSource WindowIcon { get; set; }

        /// <summary>
        /// True when the last UpdateHotkeys call was made in Advanced view mode.
        /// SuggestionsListMargin reads it.
        /// </summary>
        private bool suggestionViewMode = true;

        public void UpdateHotkeys(SuggestionView.SuggestionViewMode currentViewMode)
        {
            suggestionViewMode = currentViewMode == SuggestionView.SuggestionViewMode.Advanced;
            var hmonitor = DocumentManager.HotKeyCollection;
            // InitializeMode is true while entries are added and removed, and is set back to false
            // once every group is done.
            hmonitor.InitializeMode = true;
            // Replaces the select-key list with fresh sets built for the active select type with
            // no modifier. Sets from the previous list that still sit in the collection under the
            // same name are swapped out by the loop below.
            ListSelectSuggestionCloneKeys = AppHotkeysMethodsHolder.InitializeSelectSuggestionHKeys(usettings.HotKeysSettings.ActiveSelectSuggestionType, Settings.KeyModifiers.ModifierNone);
            // Only enabled items of the suggestion hotkey group are visited. In Advanced mode each
            // one is updated in place or added as an inactive set wired to OnHotKeysDownOnce; in
            // the other mode it is unhooked and removed.
            foreach (var key in usettings.HotKeysSettings.OperationHKeys.FirstOrDefault(c => c.Name == HotKeyGroupType.HkgSuggestion).HotkeyItems.Where(c => c.Enabled))
            {
                if (key.Enabled && currentViewMode == SuggestionView.SuggestionViewMode.Advanced)
                {
                    if (hmonitor.ContainsKey(key.Name))
                    {
                        hmonitor[key.Name].UpdateHotkeys(key.HotKeys);
                    }
                    else
                    {
                        hmonitor.Add(key.Name, new Ixrarel.Windows.Interop.HookListeners.HotKeys.HotKeySet(key.HotKeys, Interop.HookListeners.Events.EventProcessingMode.TelexAndHotKey) { IsActive = false, Name = key.Name });
                        hmonitor[key.Name].OnHotKeysActivate += OnHotKeysDownOnce;
                    }

                }
                else if (hmonitor.ContainsKey(key.Name))
                {
                    hmonitor[key.Name].OnHotKeysActivate -= OnHotKeysDownOnce;
                    hmonitor.Remove(key.Name);
                }

            }
            // A new Escape set is made on each call. In Advanced mode it replaces any earlier
            // entry through the indexer; in the other mode the stored entry is unhooked and
            // removed.
            onQuitUCHotKeys = new HotKeySet(new Keys[] { Keys.Escape }, Interop.HookListeners.Events.EventProcessingMode.TelexAndHotKey) { IsActive = false, Name = "Escape" };
            if (currentViewMode == SuggestionView.SuggestionViewMode.Advanced)
            {
                onQuitUCHotKeys.OnHotKeysActivate += OnHotKeysDownOnce;
                hmonitor[onQuitUCHotKeys.Name] = onQuitUCHotKeys;
            }
            else if (hmonitor.ContainsKey(onQuitUCHotKeys.Name))
            {
                hmonitor[onQuitUCHotKeys.Name].OnHotKeysActivate -= OnHotKeysDownOnce;
                hmonitor.Remove(onQuitUCHotKeys.Name);
            }
            foreach (var hsk in ListSelectSuggestionCloneKeys)
            {
                // With DontUse, every select key is unhooked and removed. Otherwise any entry of
                // the same name is dropped and the new set is added with
                // OnSelectSuggestionHotKeysDownOnce attached.
                if (usettings.HotKeysSettings.ActiveSelectSuggestionType == SelectSuggestionOptions.DontUse)
                {
                    if (hmonitor.ContainsKey(hsk.Name))
                    {
                        hsk.OnHotKeysActivate -= OnSelectSuggestionHotKeysDownOnce;
                        hmonitor.Remove(hsk.Name);
                    }
                }
                else
                {
                    if (hmonitor.ContainsKey(hsk.Name))
                    {
                        hmonitor.Remove(hsk.Name);
                    }
                    hsk.OnHotKeysActivate += OnSelectSuggestionHotKeysDownOnce;
                    hmonitor.Add(hsk.Name, hsk);
                }
            }
            // Clearing the list leaves UpdateSuggestions with no key labels to assign and
            // OnSelectSuggestionHotKeysDownOnce with nothing to match.
            if (usettings.HotKeysSettings.ActiveSelectSuggestionType == SelectSuggestionOptions.DontUse)
            {
                ListSelectSuggestionCloneKeys.Clear();
            }
            hmonitor.InitializeMode = false;
        }
        /// <summary>
        /// Select and enter suggestion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectSuggestionHotKeysDownOnce(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            // The first position whose set contains the key wins, and it inserts only if an item
            // exists at that position. For example, with 3 suggestions, the key for position 4
            // does nothing.
            var key = e.KeyCode;

            for (int i = 0; i < ListSelectSuggestionCloneKeys.Count; i++)
            {
                if (ListSelectSuggestionCloneKeys[i].HotKeys.Contains(key) && i < suggestItems.Count)
                {
                    var selectedSugestion = suggestItems[i];
                    log.Debug($"OnSelectSuggestionHotKeysDownOnce  InsertSuggestionIntoDocument");
                    InsertSuggestionIntoDocument(selectedSugestion);
                    break;
                }
            }


        }

        public void SetActiveForHotKeys(bool isActive, bool isEscapeActive = true)
        {
            log.Debug($"SetActiveForHotKeys isActive {isActive}  isEscapeActive {isEscapeActive} CurrentSpellCheckMode {CurrentSpellCheckMode}" );
            // The Escape set follows isEscapeActive whether or not a spell check is running.
            if (onQuitUCHotKeys != null) onQuitUCHotKeys.IsActive = isEscapeActive;

            // While any spell-check mode is active, the navigation keys follow the Escape setting
            // rather than isActive.
            if (CurrentSpellCheckMode != SpellCheckMode.NoSpellCheck) isActive = isEscapeActive;

            if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_PreviousSuggestion"))
                DocumentManager.HotKeyCollection["HotKeyUC_PreviousSuggestion"].IsActive = isActive;

            if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_NextSuggestion"))
                DocumentManager.HotKeyCollection["HotKeyUC_NextSuggestion"].IsActive = isActive;

            // The choose key is switched on only when navigation is active and the list has items;
            // otherwise it is switched off.
            if (isActive && SuggestItems.Count > 0)
            {
                if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_ChoseSuggestion"))
                    DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].IsActive = isActive;
            }
            else
            {
                if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_ChoseSuggestion"))
                    DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].IsActive = false;
            }
        }

        public void PrepareSuggestions()
        {
            // Empties the list and switches off every select key before the list is filled again.
            // In check mode, navigation is switched on again; because the list is empty at this
            // point, the choose key stays off.
            LastIgnoredWord = null;
            log.Debug("ClearSuggestions");
            suggestItems.Clear();
            
            foreach(var key in ListSelectSuggestionCloneKeys)
            {
                key.IsActive = false;
            }
            if (IsCheckDocumentMode)
            {
                    SetActiveForHotKeys(true);

            }
        }
       

        public void UpdateSuggestions(IEnumerable<Suggestion> suggestions)
        {
            // Only the first NumberOfSuggestions items are kept. For example, a setting of 5 with
            // 8 suggestions gives Ids 0 to 4. The matching select keys are labelled and switched
            // on only for positions that exist in both lists.
            int numberOfSuggestions = usettings.CorrectionAndPredictionSettings.NumberOfSuggestions;
            PrepareSuggestions();
            suggestions = suggestions.Take(numberOfSuggestions).ToList();
            int id = 0;
            foreach (var remostring in suggestions)
            {
                // A reversed compound suggestion gets a capital first letter when CompoundWord
                // starts with one; every other suggestion keeps its DisplayText unchanged.
                SuggestItem si = new SuggestItem()
                {Id = id,
                    Key = ListSelectSuggestionCloneKeys.Count > id ? ListSelectSuggestionCloneKeys[id].HotkeyDisplayString : string.Empty,
                    LookUpType = remostring.LookUpType,
                    Word = remostring.LookUpType == LookupType.SpellingCompoundReversed && !string.IsNullOrEmpty(CompoundWord) && char.IsUpper(CompoundWord[0]) ? remostring.DisplayText.FirstLetterToUpper() : remostring.DisplayText
                };
                suggestItems.Add(si);
                if (ListSelectSuggestionCloneKeys.Count> id)
                {
                    ListSelectSuggestionCloneKeys[id].IsActive = true;
                }
                id++;

            }
            Invoker.InvokeWithCheckAccess(() => { OnPropertyChanged("SuggestItems"); });
        }
        /// <summary>
        /// Builds one sentence item per homophone result, with no count limit and a null
        /// LookUpType. It notifies directly rather than through the invoker, which is why
        /// GramarCheck calls it inside InvokeWithCheckAccess.
        /// </summary>
        public void UpdateSuggestions(IEnumerable<IDetectionResult> detectHomophones, string originalSentence)
        {
            PrepareSuggestions();
            int id = 0;
            foreach (var homophone in detectHomophones)
            {
                SuggestItem si = new SuggestItem()
                {
                    Id = id,
                    Key = ListSelectSuggestionCloneKeys.Count > id ? ListSelectSuggestionCloneKeys[id].HotkeyDisplayString : string.Empty,
                    LookUpType = null,
                    WordPositionInfos = homophone.MatchedWords(),
                    Word = homophone.Sentence
                };
                suggestItems.Add(si);
                if (ListSelectSuggestionCloneKeys.Count > id)
                {
                    ListSelectSuggestionCloneKeys[id].IsActive = true;
                }
                id++;
            }
            OnPropertyChanged("SuggestItems");
            OnPropertyChanged("IsCheckDocumentMode");
            OnPropertyChanged("IsProgressVisible");
            
            appContainer.UpdateLayout();
        }

        public void OnHotKeysDownOnce(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Any key other than Escape, pressed while a visible popup has items, first enters
            // select mode and then runs OnEvent on the UI thread.
            if (e.KeyData != Keys.Escape && !suggestItems.IsEmpty() && IsVisible)
            {
                if (!IsSelectMode)
                {
                    EnableSelectSuggestionHotKeys();
                }
                Invoker.InvokeWithCheckAccess(()=>OnEvent(e));

            }
            else
            {
                // Otherwise, check mode passes every key, Escape included, to OnEvent. During
                // typing, Escape empties and hides the popup and Return only hides it.
                if (IsCheckDocumentMode)
                    Invoker.InvokeWithCheckAccess(() => OnEvent(e));
                else
                    if (e.KeyData == Keys.Escape)
                {
                    UpdateSuggestions(Enumerable.Empty<Suggestion>());
                    appContainer.Invoke(() => IsVisible = false);
                }
                else
                    if (e.KeyData == Keys.Return)
                      appContainer.Invoke(() => IsVisible = false);

            }
        }

        private void EnableSelectSuggestionHotKeys()
        {
            // Select mode makes the choose key live. InsertSuggestionIntoDocument and
            // SpellCheckDocumentFinished switch select mode off again.
            IsSelectMode = true;
            
            if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_ChoseSuggestion"))
                DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].IsActive = true;
        }

        public void InsertSuggestionIntoDocument(SuggestItem item, bool insertedFromMouse = false)
        {
            // The command is worked out before anything else, from the current mode and the item's
            // type.
            var command = GetCommandType(item);
            IsSelectMode = false;
            log.Debug("InsertSuggestionIntoDocument command " + command + " " + item.Word);
            // Priorities are raised only for spelling and prediction words; homophone sentences
            // have no LookUpType.
            if (item.LookUpType != null)
            {
                UpdateDictionarPriorities(item.Word);
            }

            // In check mode, replacing goes through the document-check path and never reaches
            // InsertSuggestionValue.
            if (IsCheckDocumentMode)
            {
                HandleInvisibleControlReplacment(item, command);
                return;
            }
            // A mouse insertion runs on a pool task so the click handler returns first; a keyboard
            // insertion runs on the caller's thread.
            if (insertedFromMouse)
            {
                Task.Run(()=>InsertSuggestionValue(item, insertedFromMouse, command));
            }
            else
                InsertSuggestionValue(item, insertedFromMouse, command);

        }

        private string GetCommandType(SuggestItem item)
        {
            // In Correction mode the returned text also carries a LookUpType field. Wrapped by
            // InvokeInvisibleControl, it produces a message of the form {command:'InsertText',
            // LookUpType:'<type>', word:'<word>'}.
            switch (CurrentVisibilityMode)
            {
                case VisibilityMode.Correction:
                    return BroadcasterCommandType.InsertText.ToString() + "', LookUpType:'" + item.LookUpType.ToString();
                case VisibilityMode.Gramar:
                    return BroadcasterCommandType.SentenceReplace.ToString();
                default:
                    return BroadcasterCommandType.ReplaceWord.ToString();
            }

        }

        private bool HandleInvisibleControlReplacment(SuggestItem item, string command)
        {
            // For a spelling item, a reversed compound keeps CompoundWord only as a single space
            // when one was set, and null otherwise. The last active word is then replaced.
            if (item.LookUpType != null)
            {
                if (item.LookUpType == LookupType.SpellingCompoundReversed)
                {
                    CompoundWord = CompoundWord != null ? " " : CompoundWord;
                }
                else
                {
                    CompoundWord = null;
                }
                DocumentManager.ReplaceLastActiveWord(item.Word, CompoundWord);
            }
            else
            {
                // A homophone sentence replaces the selection. Apart from Deleted, InvisibleEditor
                // and Word documents, the last active word and then its sentence are selected
                // first.
                if (DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.Deleted
                    && DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.InvisibleEditor &&
                    DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.Word)
                {

                    DocumentManager.ActiveDocumentHandler?.SelectLastActiveWord(false);

                    DocumentManager.ActiveDocumentHandler?.SelectLastActiveSentence();
                }
                DocumentManager.ReplaceTextAtCursor(item.Word, 0, 0);
            }
            InvokeInvisibleControl(item.Word, command);
            if (DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.InvisibleBrowser)
            {
                // In advanced spell check, the word at the cursor is read again, using '\xffff'
                // for Deleted documents and '\0' otherwise. If its suggestions include a reversed
                // compound, they are shown and the check moves on.
                if (CurrentSpellCheckMode == SpellCheckMode.AdvancedSpellCheck)
                {
                    string leftWord;
                    string compounWord = string.Empty;
                    var wi = DocumentManager.GetWordAtCursor(
                        DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Deleted ? '\xffff' : '\x0'
                        , out compounWord, out leftWord);

                    IEnumerable<Suggestion> suggstions = spellerService.GetSuggestionsWithReplacements(wi.Text?.UpdateUpperCase(leftWord), leftContext: leftWord);

                    if (suggstions.Any(c => c.LookUpType == LookupType.SpellingCompoundReversed))
                    {
                        CompoundWord = compounWord;
                        UpdateSuggestions(suggstions);
                        spellCheckService.SpellcheckNextWord();
                        return true;
                    }
                }
                // A grammar check runs only after a word that ends a sentence, and only outside
                // Native documents.
                if (lastWordInfo != null && DocumentManager.EndSentenceSymbols.Contains(lastWordInfo.NextChar) && CurrentSpellCheckMode == SpellCheckMode.CheckGrammar && DocumentManager?.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.Native)
                {
                    var str = DocumentManager.GetSentenceAtCursorWrapper();
                    var resultsList = spellerService.ActiveSpellCheckProvider;
                    // The sentence is split on the separator symbols. Homophones are looked for
                    // only when the speller's Check returns nothing for every token in it.
                    if (str.Split(DocumentManager.SeparatorSymbols.ToCharArray()).Where(c => !string.IsNullOrEmpty(c)).ToArray().All(c => resultsList.Check(c).Any() == false))
                    {

                        var resultsHomophones = spellerService.ActiveHomophoneDetectorProvider.DetectHomophones(str);
                        if (resultsHomophones != null && resultsHomophones.Any())
                        {
                            List<IDetectionResult> result = new List<IDetectionResult>();
                            // Each result is wrapped in DetectionResultEx before the list is
                            // handed to the application routine, which shows the grammar popup.
                            foreach (DetectionResult newWord in resultsHomophones)
                            {
                                result.Add(new DetectionResultEx(newWord));
                            }
                            appContainer.GramarCheck(str, lastWordInfo, result);
                            return true;
                        }
                        else
                        {
                            lastWordInfo = null;
                        }

                    }
                }
                // When no compound or grammar popup took over, the form is hidden and the check
                // moves to the next word.
                appContainer.HideSuggestionForm("InsertInSpellCheckMode");
                spellCheckService.SpellcheckNextWord();
            }

            return true;
        }

        private void InvokeInvisibleControl(string word, string command)
        {
            // Only invisible browser documents receive a broadcast. JavaScriptStringEncode escapes
            // quotes and backslashes so the text fits inside the single-quoted value; for example,
            // it's becomes it\'s.
            if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.InvisibleBrowser)
            {
                log.Debug(
                    $"IsCheckDocumentMode command {command} Word {word}{(LastSymbol == Keys.Space ? (char)LastSymbol.Value : ' ')}'");
                word = System.Web.HttpUtility.JavaScriptStringEncode(word);
                if (CurrentVisibilityMode == VisibilityMode.Gramar)
                    broadcaster.Broadcast("{command:'" + command + "', sentence:'" + word + "'}", BroadcasterMessegeType.Command);
                else
                    broadcaster.Broadcast("{command:'" + command + "', word:'" + word + "'}", BroadcasterMessegeType.Command);
            }
        }

        private void InsertSuggestionValue(SuggestItem item, bool insertedFromMouse, string commandType)
        {
            // Nothing is inserted when there is no active document handler or its type is None.
            if (DocumentManager.ActiveDocumentHandler == null || DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.None) return;
            if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Correction)
            {
                appContainer.Invoke(() => IsVisible = false);

                if (item.LookUpType == LookupType.SpellingCompoundReversed)
                {
                    // When reading with '\0' returns no word, the word is read again with '.' as
                    // the character argument.
                    var wordInfo = DocumentManager.GetWordAtCursor('\0', out var compoundWord, out var leftWord);

                    log.Debug("Compound words '" + item.Word + (LastSymbol == Keys.Space ? (char)LastSymbol.Value : ' ') + "' leftWord = " + compoundWord);
                    if (wordInfo == null)
                    {
                        wordInfo = DocumentManager.GetWordAtCursor('.', out compoundWord, out leftWord);
                    }
                    // A next character of '\0' is treated as a space. Any next character other
                    // than a space, '\0' included, is appended to both item.Word and
                    // wordInfo.Text, and in that case the left offset used below becomes 0 instead
                    // of -1.
                    var nexSheChar = wordInfo.NextChar == '\0' ? ' ' : wordInfo.NextChar;

                    int offsetleft = -1;
                    if (wordInfo.NextChar != ' ')
                    {
                        item.Word += nexSheChar.ToString();
                        wordInfo.Text += nexSheChar.ToString();
                        offsetleft = 0;
                    }

                    // With the cursor inside the word, the right offset is the number of
                    // characters after the cursor. For example, text "house" with CursorIndex 2
                    // gives 5 - 2 = 3.
                    int offsetNext = wordInfo.IsCursorOnWord ? wordInfo.Text.Length - wordInfo.CursorIndex : offsetleft;

                    int offsetLeft = GetOfsetToLeft(wordInfo, leftWord, compoundWord);
                    DocumentManager.ReplaceTextAtCursor(wordInfo.Text, offsetLeft, offsetNext);

                    InvokeInvisibleControl(item.Word, commandType);
                    // After replacing, the caret moves forward one word with Ctrl+Right, or two
                    // words in an InvisibleEditor.
                    SendKeys.SendWait(DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InvisibleEditor ? "^{RIGHT}^{RIGHT}" : "^{RIGHT}");


                }
                else
                {
                    log.Debug(" Not adding extra space since now we do not have case with navigation on document word = '" + item.Word + "'");
                    InvokeInvisibleControl(item.Word, commandType);
                    DocumentManager.ReplaceLastActiveWord(item.Word);
                }
                // When the last symbol typed was not a letter, such as a space or punctuation, the
                // caret moves one character right; otherwise prediction is refreshed for the
                // inserted word.
                if (LastSymbol != null && !char.IsLetter((char)LastSymbol))
                {
                    log.Debug("SendWait{ RIGHT});");
                    if (insertedFromMouse)
                        SetMainWindowForegroundWithVerification();
                    SendKeys.SendWait("{RIGHT}");

                }
                else
                {
                    log.Debug("++++      UpdatePredictionAfterInsertWord ");
                    if (insertedFromMouse)
                        SetMainWindowForegroundWithVerification();
                    appContainer.UpdatePredictionAfterInsertWord(item.Word);
                }

            }
            else
            {

                // With no partial word, the suggestion and a trailing space are inserted at the
                // caret.
                if (string.IsNullOrEmpty(ActiveWord))
                {
                    log.Debug($"InsertText is {item.Word}{" "}");
                    InvokeInvisibleControl(item.Word + " ", commandType);
                    DocumentManager.InsertText(item.Word + " ");
                    if (insertedFromMouse)
                        SetMainWindowForegroundWithVerification();
                    appContainer.UpdatePredictionAfterInsertWord(item.Word);
                }
                else
                {
                    log.Debug($"LastKey == '{LastKey}'");
                    // A LastKey of 0, or one that is not a letter or digit, replaces the word with
                    // no trailing space and hides the form. A letter or digit adds a space, and
                    // then the prediction type and caret-following settings decide whether to
                    // hide, clear or refresh.
                    if (LastKey == default(int) || !char.IsLetterOrDigit((char)LastKey))
                    {
                        InvokeInvisibleControl(item.Word, commandType);
                        DocumentManager.ReplaceWordAtCursor(item.Word);

                        DocumentManager.GetWordAtCursor(item.Word.Last(), out string _, out string __);
                        appContainer.HideSuggestionForm("InsertCorectionPrediction");

                    }
                    else
                    {
                        InvokeInvisibleControl(item.Word + " ", commandType);
                        DocumentManager.ReplaceWordAtCursor(item.Word + " ");
                        if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                        {
                            if (UserSettings.CorrectionAndPredictionSettings.PredictionType == Common.Settings.PredictionMode.Nothing)
                            {
                                appContainer.HideSuggestionForm("InsertCorectionPrediction");
                            }
                            else
                            {
                                appContainer.UpdatePredictionAfterInsertWord(item.Word);
                            }
                        }
                        else
                        {
                            if (UserSettings.CorrectionAndPredictionSettings.PredictionType == Common.Settings.PredictionMode.Nothing)
                            {
                                UpdateSuggestions(new Suggestion[0]);
                            }
                            else
                            {
                                appContainer.UpdatePredictionAfterInsertWord(item.Word);
                            }
                        }

                    }
                    if (insertedFromMouse)
                        SetMainWindowForegroundWithVerification();

                }
                // When LeftContext spells correctly, its last token and the inserted word are
                // stored as a bigram. For example, " good morning" with space as a separator gives
                // the pair morning and the inserted word.
                if (item.Word != null && !string.IsNullOrEmpty(LeftContext))
                    if (!spellerService.ActiveSpellCheckProvider.Check(LeftContext).Any())
                {
                    var wordToBigram = LeftContext.TrimStart(" ".ToCharArray()).Split(DocumentManager.SeparatorSymbols.ToCharArray()).Where(c => !string.IsNullOrEmpty(c)).Last();

                    if (!string.IsNullOrEmpty(wordToBigram))
                    {
                        if (wordToBigram.IsValidWord())
                        {
                            spellerService.ActiveSpellCheckProvider.ActivateBigram(wordToBigram, item.Word);
                        }
                    }
                }
            }
            // The selection is cleared. The inserted word is read aloud only when the setting is
            // on and the document is neither an invisible browser nor None.
            SelectedValue = null;
            if (DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.InvisibleBrowser && DocumentManager.ActiveDocumentHandler.DocumentType != DocumentHandlerType.None)
            {

                if (usettings.SpeechSettings != null && usettings.SpeechSettings.ReadCorrectWords)
                    readingService.ReadWord(item.Word);
            }
        }

        private int GetOfsetToLeft(WordInfo wordInfo, string compoundWord, string leftWord)
        {
            // When leftWord occurs after position 0, the offset is the length minus its last index
            // plus 1; a match at position 0 or no match uses leftWord.Length + 1 instead.
            // CursorIndex is added to either result. For example, "foot ball" with "ball" at 5
            // gives 9 - 5 + 1 = 5, plus the cursor index.
            int left = 0;
            if (compoundWord.LastIndexOf(leftWord) > 0)
            {
                left = compoundWord.Length - compoundWord.LastIndexOf(leftWord) + 1;
            }
            else
            {
                log.Warn("CantFind leftWord " + leftWord + " in text " + compoundWord);
                left = leftWord.Length + 1;
            }
            return left + wordInfo.CursorIndex;
        }

        private void SetMainWindowForegroundWithVerification()
        {
            // With a handler, its window is brought to the front. Without one, the event is reset
            // first so an old signal cannot end the wait, and the call waits up to 300 ms for
            // focus to change.
            if (DocumentManager.ActiveDocumentHandler != null)
            {
                NativeMethods.SetForegroundWindow(DocumentManager.ActiveDocumentHandler.Hwnd);
            }
            else
            {
                window_handle_manual_reset_event.Reset();
                var waitingResult = window_handle_manual_reset_event.WaitOne(300);
                log.Debug($"SetForegroundWithVerification waitingResult {waitingResult}");
            }
        }
        private void UpdateDictionarPriorities(string word)
        {
            // Words that are null or not valid are skipped.
            if (word == null || !word.IsValidWord()) return;
            var allUserWords = spellerService.ActiveSpellCheckProvider.GetUserWordsBoosts();
            var allUserBoosts = spellerService.ActiveSpellCheckProvider.GetActivatedWords();
            var userWords = allUserWords.FirstOrDefault(c => c.Word == word);
            var plattformWords = allUserBoosts.FirstOrDefault(c => c.Word == word);
            // An activated word has its Boost raised by one and is activated with that value plus
            // one; a boost of 3 is stored as 4 and passed as 5. A user word is added again and
            // activated with its current boost, because the post-increment hands over the old
            // value. Any other word is activated with the default.
            if (userWords != null || plattformWords != null)
            {
                if (plattformWords != null)
                {
                    plattformWords.Boost += 1;
                    spellerService.ActiveSpellCheckProvider.ActivateWord(plattformWords.Word, plattformWords.Boost + 1);
                }
                else
                {
                    spellerService.ActiveSpellCheckProvider.AddUserWord(userWords.Word);
                    spellerService.ActiveSpellCheckProvider.ActivateWord(userWords.Word, userWords.Boost++);
                }

            }
            else
            {
                spellerService.ActiveSpellCheckProvider.ActivateWord(word);
            }
        }
        public void UpdateCorrection(string compoundWord, IEnumerable<Suggestion> suggestions, WordInfo wordInfo, string previousText = "")
        {
            PreviousText = previousText;
            // The mode is set first so that colours and buttons are notified before the list is
            // rebuilt.
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Correction;
            CompoundWord = compoundWord;
            if (wordInfo != null)
            {
                lastWordInfo = wordInfo;
                ActiveWord = wordInfo.Text;
                UpdateSuggestions(suggestions);
                // A popup that follows the caret is hidden when the word asks to skip positioning;
                // otherwise it moves to the word's left edge, top and bottom.
                if (usettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                {
                    if (wordInfo.SkipUpdatingPosition)
                    {
                        IsVisible = false;
                    }
                    else
                    {
                        appContainer.UpdateSuggestionsWindowPosition(wordInfo.Left, wordInfo.Top, wordInfo.Bottom);
                    }
                }
            }
            else
            {
                UpdateSuggestions(suggestions);
            }
            // A null wordInfo counts as not skipping here. The popup then shows in toolbar view or
            // when it follows the caret.
            if (wordInfo?.SkipUpdatingPosition != true)
                if (UserSettings.CurrentViewMode == AppViewMode.ToolBarApp || UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                    IsVisible = true;

        }

        public bool IsEscapeActive
        {
            // True only after UpdateHotkeys has created the Escape set and that set is active.
            get => (onQuitUCHotKeys != null && onQuitUCHotKeys.IsActive == true);
            set
            {
                var hmonitor = DocumentManager.HotKeyCollection;
                if (onQuitUCHotKeys != null)
                {
                    // Enabling registers the set if it is missing. If it is already there, the
                    // handler is removed and added again, so it ends up attached once. Disabling
                    // unhooks it and removes it from the collection. Before UpdateHotkeys has run,
                    // the setter does nothing.
                    if (value)
                    {
                        if (!hmonitor.ContainsKey(onQuitUCHotKeys.Name))
                        {
                            hmonitor.Add(onQuitUCHotKeys.Name, onQuitUCHotKeys);
                            hmonitor[onQuitUCHotKeys.Name].OnHotKeysActivate += OnHotKeysDownOnce;
                            hmonitor[onQuitUCHotKeys.Name] = onQuitUCHotKeys;
                        }
                        else
                        {
                            hmonitor[onQuitUCHotKeys.Name].OnHotKeysActivate -= OnHotKeysDownOnce;
                            hmonitor[onQuitUCHotKeys.Name].OnHotKeysActivate += OnHotKeysDownOnce;
                        }
                    }
                    else if (hmonitor.ContainsKey(onQuitUCHotKeys.Name))
                    {

                        hmonitor[onQuitUCHotKeys.Name].OnHotKeysActivate -= OnHotKeysDownOnce;
                        hmonitor.Remove(onQuitUCHotKeys.Name);
                    }
                    log.Debug($"IsEscapeActive {value}");
                    onQuitUCHotKeys.IsActive = value;

                }
            }
        }
        public void GramarCheck(string currentSentence, IEnumerable<IDetectionResult> detectHomophones, WordInfo wordInfo)
        {
            // The whole sentence becomes the active word, and any compound context is cleared.
            // wordInfo must not be null, because its SkipUpdatingPosition is read.
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Gramar;
            ActiveWord = currentSentence;
            CompoundWord = null;

            Invoker.InvokeWithCheckAccess(() =>
            {
                UpdateSuggestions(detectHomophones, currentSentence);
                if (!wordInfo.SkipUpdatingPosition)
                    if (licensingHelper.ProductName.ToLower().Contains("textpilot") || usettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                        IsVisible = true;
            });
        }

        public void UpdateSuggestionsAndView(IEnumerable<Suggestion> suggestions)
        {
            // Switches to Prediction mode and rebuilds the list, without moving the popup or
            // changing its visibility.
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Prediction;
            UpdateSuggestions(suggestions);
        }
        public void UpdatePrediction(List<Suggestion> predictions, string activeWord, string leftContext, int key, WordInfo wordAtCursor)
        {
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Prediction;
            // The list is rebuilt before ActiveWord, LeftContext and LastKey are stored.
            // PrepareSuggestions also clears LastIgnoredWord here.
            UpdateSuggestions(predictions);
            ActiveWord = activeWord;
            LeftContext = leftContext;
            LastKey = key;
            if (usettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                if (wordAtCursor != null)
                {
                    // Browser documents position the popup at the word's right edge and Deleted
                    // documents at its left edge; other types use the caret. With no word, the
                    // caret is used only when both X and Top are non-zero.
                    if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Browser)
                    {
                        appContainer.UpdateSuggestionsWindowPosition(wordAtCursor.Right, wordAtCursor.Top, wordAtCursor.Bottom);
                    }
                    else if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Deleted)
                    {
                        appContainer.UpdateSuggestionsWindowPosition(wordAtCursor.Left, wordAtCursor.Top, wordAtCursor.Bottom);
                    }
                    else
                        appContainer.UpdateSuggestionsWindowPosition(DocumentManager.CaretPosition.X, DocumentManager.CaretPosition.Top, DocumentManager.CaretPosition.Bottom);
                }
                else if (DocumentManager.CaretPosition.X != default(int) && DocumentManager.CaretPosition.Top != default(int))
                    appContainer.UpdateSuggestionsWindowPosition(DocumentManager.CaretPosition.X, DocumentManager.CaretPosition.Top, DocumentManager.CaretPosition.Bottom);
            }
            if (UserSettings.CurrentViewMode == AppViewMode.ToolBarApp || usettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                IsVisible = true;
        }

        public void SpellCheckDocument(Common.PredictionCorrection.SpellCheckMode mode = Common.PredictionCorrection.SpellCheckMode.Default)
        {
            // The mode is stored before IsCheckDocumentMode is set, so the IsProgressVisible
            // notification raised by that setter sees the new mode. Escape is armed only for
            // Editor documents.
            CurrentSpellCheckMode = mode;
            IsCheckDocumentMode = true;
            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Editor)
                IsEscapeActive = true;
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Correction;
        }

        public void SpellCheckDocumentFinished(bool isInterrupted, bool showMessageBox, Common.PredictionCorrection.SpellCheckMode mode)
        {
            // A replacement dialog that is still open is closed before the check ends.
            if (replacementDialog != null && replacementDialog.IsVisible)
            {
                replacementDialog.Close();
                replacementDialog = null;
            }
            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InvisibleBrowser)
            {
                log.Debug($"broadcast {BroadcasterCommandType.SpellCheckStop}");
                broadcaster.Broadcast("{command:'" + BroadcasterCommandType.SpellCheckStop + "', data:'" + "'}",
                     BroadcasterMessegeType.Command);
            }
            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Editor)
                IsEscapeActive = false;

            SpellCheckDocumentFinishedEvent?.Invoke(this, null);
            // The spell-check mode is captured before it is reset; the message box appears only if
            // a check mode was active before this call.
            var isEnabledSpellCheckBeforeInterrupt = CurrentSpellCheckMode != SpellCheckMode.NoSpellCheck;
            log.Debug($"CurrentSpellCheckMode {CurrentSpellCheckMode}");
            CurrentSpellCheckMode = SpellCheckMode.NoSpellCheck;
            IsCheckDocumentMode = false;
            ActiveWord = string.Empty;
            CompoundWord = null;
            UpdateSuggestions(Enumerable.Empty<Suggestion>());
            IsSelectMode = false;

            // Chooses the interrupted or the finished text by isInterrupted and shows it in a
            // dialog with an OK button.
            if (showMessageBox && isEnabledSpellCheckBeforeInterrupt)
                MessageDialogWithCheckbox.Show(isInterrupted ? TranslationSource.Instance["SpellCheckInterruptedMessage"] : TranslationSource.Instance["SpellCheckFinishedMessage"], productConfig, MessageBoxButton.OK, MessageBoxImage.Information);

            // Focus goes back to the document window and SetSelectedText(-1, 0) is called on its
            // handler. The focus flag is cleared on the UI thread about 200 ms later.
            var hwnd = DocumentManager.ActiveDocumentHandler?.Hwnd;
            if (hwnd.HasValue)
            {
                NativeMethods.SetForegroundWindow(hwnd.Value);
                NativeMethods.SetFocus(hwnd.Value);
                DocumentManager.ActiveDocumentHandler?.SetSelectedText(-1, 0);
            }
            CurrentVisibilityMode = Common.PredictionCorrection.VisibilityMode.Correction;
            Task.Factory.StartNew(() => Thread.Sleep(200)).ContinueWith(reading =>
            {
                appContainer.Invoke(() => DocumentManager.IsOwnProcWindowInFocus = false);
            });
        }
        
        public void QuitSpellcheckDocument()
        {
            try
            {
                IsVisible = false;
                IsCheckDocumentMode = false;
                // ImmediateExit is set before Stop is called, and the application routine is then
                // told the check ended with the arguments false and false.
                spellCheckService.ImmediateExit = true;
                spellCheckService.Stop();
                log.Debug("SpellCheckDocumentFinished: QuitSpellcheckDocument");
                appContainer.SpellCheckDocumentFinished(false, false);
            }
            catch (Exception ex)
            {
                log.Error("QuitSpellcheckDocument failed", ex);
            }
        }
        public void OnEvent(System.Windows.Forms.KeyEventArgs e)
        {
            var key = e.KeyCode;
        if (key == Keys.Escape)
        {
            // Escape means ignore in Correction and Grammar modes, and means clear the list in
            // Prediction mode.
            if (CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Correction || CurrentVisibilityMode == Common.PredictionCorrection.VisibilityMode.Gramar)
                OnFireEvent(IgnoreEvent);
            else
                UpdateSuggestions(Enumerable.Empty<Suggestion>());
        }

        // Each branch below is checked on its own, so a key that belongs to more than one hotkey
        // set runs every matching action. Next and previous also switch on the choose key.
        if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_NextSuggestion") &&
            DocumentManager.HotKeyCollection["HotKeyUC_NextSuggestion"].HotKeys.Contains(key))
        {
            DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].IsActive = true;
            MoveSelectedItem(true);
            log.Debug("Down");
        }
        if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_PreviousSuggestion") &&
           DocumentManager.HotKeyCollection["HotKeyUC_PreviousSuggestion"].HotKeys.Contains(key))
        {
            DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].IsActive = true;
                MoveSelectedItem(false);
            log.Debug("Up");
        }
        if (DocumentManager.HotKeyCollection.ContainsKey("HotKeyUC_ChoseSuggestion") &&
           DocumentManager.HotKeyCollection["HotKeyUC_ChoseSuggestion"].HotKeys.Contains(key))
        {
            // With an item selected, choosing inserts it. With no selection, the popup is hidden,
            // and the concrete AutofacContainersBridge type gets an Enter key sent on to the
            // document.
            if (SelectedValue != null)
            {
                InsertSuggestionIntoDocument(SelectedValue);

                log.Debug($"HotKeyUC_ChoseSuggestion" );
                
            }
            else
            {
                IsVisible = false;
                if(DocumentManager is Reading.AutofacContainersBridge)
                        SendKeys.SendWait("{ENTER}");
            }
        }
    }
    private void MoveSelectedItem(bool forward)
        {
            // Selection wraps around by Id. With 3 items, forward from Id 2 goes to 0 and backward
            // from 0 goes to 2. With no selection, or a selected Id that is missing, forward
            // starts at the first item and backward at the last.
            if (SuggestItems.Count == 0)
            {
                return;
            }

            if (SelectedValue != null)
            {
                var selectedIndex = SelectedValue != null ? SuggestItems.FirstOrDefault(b => b.Id == SelectedValue.Id) : null;
                if (selectedIndex == null)
                {
                    SelectedValue = forward ? SuggestItems.First() : SuggestItems.Last();
                    OnPropertyChanged("SelectedValue");
                    return;
                }
                var index = forward ? selectedIndex.Id < SuggestItems.Count - 1 ? selectedIndex.Id + 1 : 0 : selectedIndex.Id > 0 ? selectedIndex.Id - 1 : SuggestItems.Count - 1;
                selectedIndex = SuggestItems.FirstOrDefault(b => b.Id == index);
                SelectedValue = selectedIndex;
                OnPropertyChanged("SelectedValue");
            }
            else
            {
                SelectedValue = forward ? SuggestItems.First() : SuggestItems.Last();
                OnPropertyChanged("SelectedValue");
            }
        }
        protected internal void Suggestions_READ_Execute(Ixrarel.Windows.Interop.Documents.WordInfo wordInfo)
        {
            // Reads on a pool task with the single-word voice, and only when a word is given and
            // licensing allows reading suggestions.
            if (wordInfo != null && licensingHelper.SuggestionsReadingEnabled)
            {
                var useSingleWordVoice = true;
                Task.Factory.StartNew(() => readingService.ReadWord(wordInfo.Text, useSingleWordVoice));
            }

        }
        /// <summary>
        /// Lets outside code raise a notification for any property name, for example after changing
        /// a value that notifies nothing by itself.
        /// </summary>
        public void Update(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SpellCheckStatuUpdate(double current, double? total)
        {

            // A null total keeps the previous maximum. SuggestItems is notified too, so the list
            // is bound again on every progress update.
            CheckDocumentProgressValue = current;
            if (total != null)
            {
                CheckDocumentProgressMaximum = (double)total;
                OnPropertyChanged("CheckDocumentProgressMaximum");
            }
            OnPropertyChanged("CheckDocumentProgressValue");
            OnPropertyChanged("SuggestItems");
        }
    }
    }
