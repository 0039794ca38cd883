/*
 * Maps hotkey command names to the handlers that read text aloud, open the editor, run spell
 * checks, look up words in the dictionary, toggle prediction and switch language profiles for the
 * active document. Static builders produce the default global and suggestion hotkey groups and the
 * numbered suggestion-selection keys, and GetHendlerByOperationName returns the instance handler
 * for a stored command name. Each handler takes the active document from a containers bridge,
 * moves focus to its window, and gets text from the selection, the dictionary window or the
 * clipboard before passing it to the application routine or the reading service. When the sender
 * is an EventProcessor, handlers route UI work through _appContainer.Invoke; otherwise they call
 * directly. The play/stop toggle relies on a reading status field that the reading service's
 * SpeakChanged event keeps current.
 */
using Autofac;
using Ixrarel.Authorization.Client;
using Ixrarel.Dictionaries.API;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.HookListeners;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using Ixrarel.SpellCheckProvider.API;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Ixrarel.Windows.Interop.HookListeners.HotKeys.HotKeySet;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class AppHotkeysMethodsHolder
    {
        /// <summary>
        /// Command names. Each one is used as a HotKeySet.Name, as a key into the hotKeyOrders
        /// dictionary and as a case in GetHendlerByOperationName, so renaming one changes which
        /// saved order and which handler it matches.
        /// </summary>
        public const string HotKeyUC_ChangeProfile = "HotKeyUC_ChangeProfile";
        public const string HotKeyUC_PlayStop = "HotKeyUC_PlayStop";
        public const string HotKeyUC_SpeedUp = "HotKeyUC_SpeedUp";
        public const string HotKeyUC_SpeedDown = "HotKeyUC_SpeedDown";
        public const string HotKeyUC_OpenEditor = "HotKeyUC_OpenEditor";
        public const string HotKeyUC_PredictionOnOff = "HotKeyUC_PredictionOnOff";
        public const string HotKeyUC_SpellCheckDoc = "HotKeyUC_SpellCheckDoc";
        public const string HotKeyUC_CompoundCheck = "HotKeyUC_CompoundCheck";
        public const string HotKeyUC_SaveToMp3 = "HotKeyUC_SaveToMp3";
        public const string HotKeyUC_Dictionary = "HotKeyUC_Dictionary";
        public const string HotKeyUC_Settings = "HotKeyUC_Settings";
        public const string HotKeyUC_Help = "HotKeyUC_Help";
        public const string HotKeyUC_Exit = "HotKeyUC_Exit";
        public const string HotKeyUC_LookUpSuggestions = "HotKeyUC_LookUpSuggestions";
        public const string HotKeyUC_ChoseSuggestion = "HotKeyUC_ChoseSuggestion";
        public const string HotKeyUC_NextSuggestion = "HotKeyUC_NextSuggestion";
        public const string HotKeyUC_PreviousSuggestion = "HotKeyUC_PreviousSuggestion";
        /// <summary>
        /// Used only as a prefix. InitializeSelectSuggestionHKeys appends "_0" through "_8" to it,
        /// so no handler lookup matches the bare value.
        /// </summary>
        public const string HotKeyUC_Suggestion = "HotKeyUC_Suggestion";
        readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(AppHotkeysMethodsHolder));
        IApplicationRoutine _appContainer;
        IUserSettings _settings;
        readonly IReadingService _readingService;
        ILicensingHelper _licensingHelper;
        /// <summary>
        /// _containersBridge and _documentManager are separate constructor arguments of the same
        /// interface. Handlers read ActiveDocumentHandler from both, and the two may be different
        /// instances.
        /// </summary>
        IAutofacContainersBridge _containersBridge;
        IMessageBroadcaster _messageBroadcaster;
        IAppDictionariesService _dictionariesService;
        IAppLanguageProfileService _languageProfileService;
        IAppSpellerService _spellerService;
        IAutofacContainersBridge _documentManager;
        IIxrarelProductConfig _ixrarelProductConfig;

        /// <summary>
        /// Builds two groups. The global group pairs LControlKey with a digit key ('D') or a
        /// function key ('F'), and each command's number comes from hotKeyOrders. The suggestion
        /// group holds single keys with no modifier. For example, hotKeyOrders[HotKeyUC_Help] = 1
        /// yields "F1" and Keys.F1, so the binding is Ctrl+F1. If hotKeyOrders is null, every
        /// global key is Keys.None. Otherwise the dictionary must contain every name used here, or
        /// GetKey throws. HotKeyUC_CompoundCheck and HotKeyUC_LookUpSuggestions have no default
        /// binding.
        /// </summary>
        public static List<HotkeyGroup> GetDefaultHotkeys(Dictionary<string,int> hotKeyOrders, bool changeOpenEditor = false)
        {
            List<HotkeyGroup> strokes = new List<HotkeyGroup>();

            strokes.Add(new HotkeyGroup()
            {
                Name = HotKeyGroupType.HkgGlobal,
                HotkeyItems = new ItemsChangeObservableCollection<HotKeySet>()
                {
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_PlayStop) },EventProcessingMode.Global){Name =HotKeyUC_PlayStop},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_SpeedDown)},EventProcessingMode.Global){Name =HotKeyUC_SpeedDown},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_SpeedUp)},EventProcessingMode.Global){Name =HotKeyUC_SpeedUp},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_SpellCheckDoc)},EventProcessingMode.Global){Name =HotKeyUC_SpellCheckDoc},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_Dictionary)},EventProcessingMode.Global){Name =HotKeyUC_Dictionary},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_PredictionOnOff)},EventProcessingMode.Global){Name =HotKeyUC_PredictionOnOff},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, (changeOpenEditor ?  HotKeyUC_SaveToMp3 :HotKeyUC_OpenEditor))},EventProcessingMode.Global){Name =changeOpenEditor?HotKeyUC_SaveToMp3:HotKeyUC_OpenEditor},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_ChangeProfile)},EventProcessingMode.Global){Name =HotKeyUC_ChangeProfile},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('D', hotKeyOrders, HotKeyUC_Settings)},EventProcessingMode.Global){Name =HotKeyUC_Settings},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('F', hotKeyOrders, HotKeyUC_Help)},EventProcessingMode.Global){Name =HotKeyUC_Help},
                    new HotKeySet(new[] {Keys.LControlKey, GetKey('F', hotKeyOrders, HotKeyUC_Exit)},EventProcessingMode.Global){Name =HotKeyUC_Exit}
                }
            });


            // This constructor call passes no EventProcessing mode, unlike the global group. The
            // three keys are Return, Down and Up, with no modifier.
            strokes.Add(new HotkeyGroup()
            {
                Name = HotKeyGroupType.HkgSuggestion,
                HotkeyItems = new ItemsChangeObservableCollection<HotKeySet>()
                {
                    new HotKeySet(new[] {Keys.Return}) {Name = HotKeyUC_ChoseSuggestion},
                    new HotKeySet(new[] {Keys.Down}) {Name = HotKeyUC_NextSuggestion},
                    new HotKeySet(new[] {Keys.Up}) {Name = HotKeyUC_PreviousSuggestion},
                }
            });

            return strokes;
            
        }

        /// <summary>
        /// Builds an enum member name from the prefix character and the stored order, then parses
        /// it. 'D' with 3 gives "D3", which is Keys.D3. 'F' with 12 gives "F12", which is Keys.F12.
        /// A name that Keys does not define, such as "F0" or "D10", makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        private static Keys GetKey(char key,Dictionary<string,int> hotKeyOrders, string commandName)
        {
            if (hotKeyOrders== null)
            {
                return Keys.None;
            }
            // A command that is missing from a non-null dictionary throws
            // InvalidEnumArgumentException and does not fall back to Keys.None.
            return hotKeyOrders.TryGetValue(commandName, out int order)
                 ? (Keys)Enum.Parse(typeof(Keys), $"{key}{order}")
                 : throw new InvalidEnumArgumentException($"Command does not present in the HotKeyOrders");
        }

        /// <summary>
        /// Starts as Stopped and changes only in ActiveVoiceSpeakChanged. OnPlayStopHotKey treats
        /// Reading as a request to stop and treats every other status as a request to play.
        /// </summary>
        ReadingStatus _readingStatus = ReadingStatus.Stopped;

        /// <summary>
        /// Stores the dependencies and subscribes to SpeakChanged. Status changes raised before
        /// construction are not seen, so _readingStatus stays Stopped until the service next
        /// reports one.
        /// </summary>
        public AppHotkeysMethodsHolder(
            IApplicationRoutine appContainer,
            IUserSettings settings, 
            IReadingService readingService,
            ILicensingHelper licensingHelper,
            IAutofacContainersBridge containersBridge,
            IMessageBroadcaster messageBroadcaster,
            IAppDictionariesService dictionariesService,
            IAppLanguageProfileService languageProfileService,
            IAppSpellerService spellerService,
            IAutofacContainersBridge documentManager, IIxrarelProductConfig config)
        {
            _readingService = readingService;
            _settings = settings;
            _appContainer = appContainer;
            _readingService.SpeakChanged += ActiveVoiceSpeakChanged;
            _licensingHelper = licensingHelper;
            _containersBridge = containersBridge; 
            _messageBroadcaster = messageBroadcaster;
            _dictionariesService = dictionariesService;
            _languageProfileService = languageProfileService;
            _spellerService = spellerService;
            _documentManager = documentManager;
            _ixrarelProductConfig = config;
        }

        /// <summary>
        /// Produces nine global hotkey sets for picking a suggestion by position. Didgits uses
        /// Keys.D1 to D9 and Fkeys uses F1 to F9. For example, Fkeys with a modifier gives a first
        /// set of [modifier, F1] named "HotKeyUC_Suggestion_0", and the last set is F9 named
        /// "HotKeyUC_Suggestion_8". DontUse keeps the starting values 0 and 9, so the loop still
        /// yields nine sets, built from the raw Keys values 0 through 8.
        /// </summary>
        public static List<HotKeySet> InitializeSelectSuggestionHKeys(SelectSuggestionOptions combokeys, KeyModifiers keyModifiers)
        {
            var strokes = new List<HotKeySet>();

            var rangeMinValue = 0;
            var rangeCount = 9;

            switch (combokeys)
            {
                case SelectSuggestionOptions.Didgits:
                    {
                        rangeMinValue = (int)Keys.D1;
                        rangeCount = 9;
                        break;
                    }

                case SelectSuggestionOptions.Fkeys:
                    {
                        rangeMinValue = (int)Keys.F1;
                        rangeCount = 9;
                        break;
                    }

                case SelectSuggestionOptions.DontUse:
                    {

                        break;
                    }
            }
            var j = 0;
            for (var i = rangeMinValue; i < rangeMinValue + rangeCount; i++)
            {
                var lst = new List<Keys>();
                // if combinationKey is not empty push it to hots keys
                if (keyModifiers != KeyModifiers.ModifierNone)
                    lst.Add((Keys)keyModifiers);

                var key = (Keys)i;
                lst.Add(key);
                // Every set starts with IsActive false. j counts from 0 whatever the key range, so
                // the names always run from _0 to _8.
                strokes.Add(new HotKeySet(lst, EventProcessingMode.Global) { IsActive = false, Name = $"{HotKeyUC_Suggestion}_{j}" });
                j++;
            }

            return strokes;
        }

        /// <summary>
        /// Caches the latest status reported by the reading service. OnPlayStopHotKey reads this
        /// cached value to decide between stopping and playing.
        /// </summary>
        private void ActiveVoiceSpeakChanged(object sender, ReadingEventArgs e)
        {
            Logger.Debug($"ActiveVoiceSpeakChanged hk {e.Status}");
            _readingStatus = e.Status;
        }
        /// <summary>
        /// Returns null for any unknown name, including the suggestion-group names and the numbered
        /// suggestion names, so callers must handle null. HotKeyUC_OpenEditor and
        /// HotKeyUC_SaveToMp3 both map to OnOpenEditorKey. No name here returns
        /// OnGrammarCheckpHotKey or OnScanHotKey.
        /// </summary>
        public HotKeySet.HotKeyHandler GetHendlerByOperationName(string name)
        {
            switch (name)
            {
                case HotKeyUC_Help:
                    return OnHelpHotKey;
                case HotKeyUC_ChangeProfile:
                    return OnChangeLangProfileHoKey;
                case HotKeyUC_Dictionary:
                    return OnDictionaryLookUpHotKey;
                case HotKeyUC_Exit:
                    return OnExitHotKey;
                case HotKeyUC_CompoundCheck:
                    return OnCompoundCheckpHotKey;
                case HotKeyUC_LookUpSuggestions:
                    return OnLookUpSuggestionHotKey;
                case HotKeyUC_OpenEditor:
                    return OnOpenEditorKey;
                case HotKeyUC_SaveToMp3:
                    return OnOpenEditorKey;
                case HotKeyUC_PlayStop:
                    return OnPlayStopHotKey;
                case HotKeyUC_PredictionOnOff:
                    return OnPredictionOnOffHoKey;
                case HotKeyUC_Settings:
                    return OnSettingsHotKey;
                case HotKeyUC_SpeedDown:
                    return OnAdjustReadingSpeedDownHotKey;
                case HotKeyUC_SpeedUp:
                    return OnAdjustReadingSpeedUpHotKey;
                case HotKeyUC_SpellCheckDoc:
                    return OnSpellCheckHotKey;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sends a click event to both analytics helpers, then starts the process at
        /// QuickGuidePath. A failure to start is logged and swallowed. An empty or null path logs
        /// only a warning.
        /// </summary>
        public void OnHelpHotKey(object sender, EventArgs e)
        {
            // The null-conditional guards a null container and a null result. With Autofac,
            // however, Resolve throws when the service is not registered. The same pattern repeats
            // in the other handlers.
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "HelpButton", "Click");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "HelpButton", "Click");

            if (!string.IsNullOrEmpty(_licensingHelper.QuickGuidePath))
            {
                try
                {
                    Process.Start(_licensingHelper.QuickGuidePath);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Failed to start Help", ex);
                }
            }
            else
            {
                Logger.Warn($"No help resource was provided");
            }
        }

        /// <summary>
        /// Moves to the profile after the first active one and wraps at the end. With three
        /// profiles, an active index of 0 selects 1 and an active index of 2 selects 0. If no
        /// profile is active, or the list is empty, pr2Activate stays -1 and nothing changes. Only
        /// the first active profile found counts.
        /// </summary>
        public void OnChangeLangProfileHoKey(object sender, EventArgs e)
        {
            var pr2Activate = -1;
            for (int i = 0; i < _settings.LanguageProfiles.Count; i++)
            {
                if (_settings.LanguageProfiles[i].Active)
                {
                    pr2Activate = (i + 1) == _settings.LanguageProfiles.Count ? 0 : i + 1;
                    break;
                }
            }
            // The range check stops the -1 from the case where no profile is active.
            if (pr2Activate >= 0 && pr2Activate < _settings.LanguageProfiles.Count)
            {
                _appContainer.ActiveLanguageProfile = _settings.LanguageProfiles[pr2Activate];
            }
        }


        /// <summary>
        /// Toggles reading. When _readingStatus is Reading, the handler stops it with
        /// StopReading(true). Otherwise it starts PerformReading, through _appContainer.Invoke when
        /// the sender is an EventProcessor and directly for any other sender. Each branch posts its
        /// own analytics event first.
        /// </summary>
        public void OnPlayStopHotKey(object sender, EventArgs e)
        {
            if (_readingStatus == ReadingStatus.Reading)
            {
                CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "StopReadingButton", "Click");
                CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "StopReadingButton", "Click");
                _readingService.StopReading(true);
            }
            else
            {
                CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "PlayButton", _documentManager?.ActiveDocumentHandler);
                CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "PlayButton", _documentManager?.ActiveDocumentHandler);
                if (sender is EventProcessor)
                {
                    _appContainer.Invoke(() =>
                    {
                        PerformReading();
                    });
                }
                else
                {
                    PerformReading();
                }
            }
        }
        /// <summary>
        /// Because this method is async void, callers cannot await it, and the handler returns at
        /// the first await that yields. The dictionary window takes precedence over the document.
        /// After that comes the document selection, or a Google Docs request, with the clipboard as
        /// a last resort.
        /// </summary>
        async void PerformReading()
        {
            string selectedText = string.Empty;
            // When the dictionary window is shown, its article text is read together with the
            // window's rectangle in place of the document selection. An empty article means
            // nothing is read.
            if (_appContainer.DictionaryWindowIsVisible)
            {
                // Position and size are cast to int, which truncates fractions, so an X of 10.7
                // becomes 10.
                var p1 = new Point((int)_appContainer.DictionaryWindowPosition.X, (int)_appContainer.DictionaryWindowPosition.Y);
                var rect = new Rectangle(p1, new Size((int)_appContainer.DictionaryWindowSize.Width, (int)_appContainer.DictionaryWindowSize.Height));
                if (string.IsNullOrEmpty(_appContainer.DictionaryWindowArticleText))
                    return;
                selectedText = _appContainer.DictionaryWindowArticleText;
                Logger.DebugFormat("Text to read: {0}", selectedText);
                if (_containersBridge.ActiveDocumentHandler != null)
                {
                    NativeMethods.SetForegroundWindow(_containersBridge.ActiveDocumentHandler.Hwnd);
                    NativeMethods.SetFocus(_containersBridge.ActiveDocumentHandler.Hwnd);
                }
                // Read runs on the thread pool and is awaited, so the Invoke call that started
                // PerformReading is not blocked for the whole reading.
                await Task.Run(() =>
                {
                     _readingService.Read(selectedText, rect, _appContainer.MainViewModel.MainWindowArea);
                }
               );

                return;
            }

            // dh is captured once. The later steps read ActiveDocumentHandler again, but focus is
            // given to this captured window.
            var dh = _containersBridge.ActiveDocumentHandler;
            if (dh == null)
            {
                return;
            }
            // For Google Docs, a true result from GoogleDocPerformReading ends the method. A false
            // result leaves selectedText empty, and the clipboard fallback below then runs,
            // because GoogleDocs is not Body.
            if(dh.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                if(await _appContainer.GoogleDocPerformReading())
                { return; }
            }
            else
            {
                 selectedText = _containersBridge.ActiveDocumentHandler?.GetSelectedTextWithMetaData();
            }
            // Body documents never use the clipboard fallback. For every other type, an empty or
            // null selection triggers the clipboard copy.
            if (_containersBridge.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.Body &&
                string.IsNullOrEmpty(selectedText))
            {
               selectedText = GetTextFromClipboard();
            }

            Logger.DebugFormat("Text to read: {0}", selectedText);

            NativeMethods.SetForegroundWindow(dh.Hwnd);
            NativeMethods.SetFocus(dh.Hwnd);

            // An empty string still reaches ReadSelectedText; nothing filters it here.
            _readingService.ReadSelectedText(selectedText, _appContainer.MainViewModel.MainWindowArea);
        }

        /// <summary>
        /// Copies the selection of the active document window and returns the clipboard text, or an
        /// empty string. It works only on an STA thread, which WinForms clipboard access requires,
        /// and returns empty elsewhere. It also returns empty when there is no active handle. The
        /// method blocks the caller with Sleep calls. The worst case is six attempts of about 230
        /// ms each, or roughly 1.4 seconds.
        /// </summary>
        string GetTextFromClipboard()
        {
            Logger.Debug($"GetTextFromClipboard ");
            var textFromDocument = string.Empty;
            var threadState = Thread.CurrentThread.GetApartmentState();

            if (threadState == ApartmentState.STA)
            {
                // The window comes from _documentManager here, not from _containersBridge.
                if (_documentManager == null) return string.Empty;

                IntPtr currwin = this._documentManager.ActiveDocumentHandler!= null && this._documentManager.ActiveDocumentHandler.Hwnd!= IntPtr.Zero  ? this._documentManager.ActiveDocumentHandler.Hwnd  : IntPtr.Zero;

                if (currwin == IntPtr.Zero) return string.Empty;

                // Clearing first means any text found afterwards must come from this copy and not
                // from earlier clipboard contents. The user's previous clipboard contents are
                // lost.
                System.Windows.Forms.Clipboard.Clear();
                Logger.Debug($"GetTextFromClipboard hwnd {currwin}");
                // Sends message 0x0301 to the window once before the keystroke attempts begin.
                NativeMethods.SendMessage(currwin, 0x0301, IntPtr.Zero, IntPtr.Zero);
                var c = 0;

                // c runs from 0 to 5, which is six attempts. Attempts 0 to 2 send Ctrl+Insert and
                // attempts 3 to 5 send Ctrl+C. Each attempt refocuses the window, waits 80 ms,
                // sends the keys, waits 150 ms and checks for text. The first text found ends the
                // loop. ExternalException and ThreadStateException from any step are swallowed, so
                // the loop moves on to the next attempt.
                do
                {
                    try
                    {
                        NativeMethods.SetForegroundWindow(currwin);

                        Thread.Sleep(80);
                        if (c <= 2)
                        {
                            System.Windows.Forms.SendKeys.SendWait("^{INSERT}");
                        }
                        else
                        {
                            Logger.Debug("Try To send ctrl c");
                            try { System.Windows.Forms.SendKeys.SendWait("^(c)"); }
                            catch (InvalidOperationException ie)
                            {
                                Logger.Warn("Try To send ctrl c failed", ie);
                            }
                        }

                        Thread.Sleep(150);
                        if (System.Windows.Forms.Clipboard.ContainsText())
                        {
                            textFromDocument = System.Windows.Forms.Clipboard.GetText();
                            break;
                        }
                    }
                    catch (System.Runtime.InteropServices.ExternalException)
                    {
                    }
                    catch (ThreadStateException)
                    {
                    }
                } while (c++ < 5);
            }
            else
            {
                Logger.Debug("GetTextFromClipboard was called not from STA thred");
            }

            // The log records only whether text was found, not the text itself.
            Logger.Debug($"GetTextFromClipboard IsNullOrEmpty {string.IsNullOrEmpty(textFromDocument)}");
            return textFromDocument;
        }

        /// <summary>
        /// ReadingSpeed is held between 0 and 5, and each press moves it by one step. At 5 the
        /// press does nothing.
        /// </summary>
        public void OnAdjustReadingSpeedUpHotKey(object sender, EventArgs e)
        {
            if (_settings.SpeechSettings.ReadingSpeed < 5)
            {
                _settings.SpeechSettings.ReadingSpeed++;
            }
        }

        /// <summary>
        /// Stops at 0, so the speed never drops below the lower bound.
        /// </summary>
        public void OnAdjustReadingSpeedDownHotKey(object sender, EventArgs e)
        {
            if (_settings.SpeechSettings.ReadingSpeed > 0)
            {
                _settings.SpeechSettings.ReadingSpeed--;
            }
        }

        /// <summary>
        /// Gathers text and passes it to ShowEditorOrSaveToMp3. The dictionary article comes first
        /// and sets skipClipboard to true. Next comes a known document type, which gets focus, may
        /// take the Google Docs path, and otherwise gets its selection from GetSelectedText. With
        /// no handler, or an Unknown type, selectedText stays empty and CopyAndReadText falls back
        /// to the clipboard.
        /// </summary>
        public void OnOpenEditorKey(object sender, EventArgs e)
        {
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "EditorButton", _containersBridge?.ActiveDocumentHandler);
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "EditorButton", _containersBridge?.ActiveDocumentHandler);
            var invokeNeeded = sender is EventProcessor;
            var skipClipboard = false;
            Logger.Debug($"OnOpenEditorKey sender {sender} ");
            var selectedText = string.Empty;

            // RestoreActiveDocument clears IsOwnProcWindowInFocus before any focus changes are
            // made.
            RestoreActiveDocument();

            if (_appContainer.DictionaryWindowIsVisible)
            {
                var p1 = new Point((int)_appContainer.DictionaryWindowPosition.X, (int)_appContainer.DictionaryWindowPosition.Y);
                var rect = new Rectangle(p1, new Size((int)_appContainer.DictionaryWindowSize.Width, (int)_appContainer.DictionaryWindowSize.Height));
                // An empty dictionary article ends the handler without opening anything.
                if (string.IsNullOrEmpty(_appContainer.DictionaryWindowArticleText))
                {
                    return;
                }
                skipClipboard = true;
                selectedText = _appContainer.DictionaryWindowArticleText;
                Logger.DebugFormat("DictionaryWindowArticleText: {0}", selectedText);
            }
            else if (_containersBridge.ActiveDocumentHandler != null &&
                   _containersBridge.ActiveDocumentHandler.DocumentType != DocumentHandlerType.Unknown)
            {
                if (_containersBridge.ActiveDocumentHandler.Hwnd != IntPtr.Zero)
                {
                    NativeMethods.SetForegroundWindow(_containersBridge.ActiveDocumentHandler.Hwnd);
                    NativeMethods.SetFocus(_containersBridge.ActiveDocumentHandler.Hwnd);
                }
                // For Google Docs the text arrives asynchronously through
                // CheckAndGetTextFromChrome, so this handler stops here.
                if (CheckAndGetTextFromChrome(invokeNeeded))
                {
                    return;
                }
                selectedText = _containersBridge.ActiveDocumentHandler.GetSelectedText(out skipClipboard);
                Logger.Debug(" GetSelectedText = " + selectedText);
                // Body documents are cast to TXTextControlDocument, which throws
                // InvalidCastException for any other handler type. The selection is read a second
                // time after Copy and shown with hotKeyActive false, and CopyAndReadText is
                // skipped.
                if (_containersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Body)
                {

                    ((CommonHelpers.TXTextControlDocument)_containersBridge.ActiveDocumentHandler).Copy();
                    selectedText = _containersBridge.ActiveDocumentHandler.GetSelectedText(out skipClipboard);
                    _appContainer.ShowEditorOrSaveToMp3(selectedText, hotKeyActive:false);
                    return;
                }
            }

           
            CopyAndReadText(selectedText,skipClipboard,invokeNeeded);
        }

        /// <summary>
        /// Runs GetTextFromClipboard even when text is already known. In that case its result is
        /// dropped, but the copy keystrokes are still sent. Only an empty selectedText is replaced
        /// by the clipboard text. skipClipboard is passed on as hotKeyActive. When invokeNeeded is
        /// true, the whole sequence, including the clipboard access, runs inside
        /// _appContainer.Invoke.
        /// </summary>
        void CopyAndReadText(string selectedText,bool skipClipboard,bool invokeNeeded)
        {
            if (invokeNeeded)
            {
                _appContainer.Invoke(() =>
                { 
                    if (string.IsNullOrEmpty(selectedText))
                    {
                        selectedText = GetTextFromClipboard();
                    }
                    else
                    {
                        GetTextFromClipboard();
                    }
                    Logger.Warn($"CheckAccess = true selectedText= " + selectedText);
                    _appContainer.ShowEditorOrSaveToMp3(selectedText, hotKeyActive: skipClipboard);
                });
            }
            else
            {
                if (string.IsNullOrEmpty(selectedText))
                {
                    selectedText = GetTextFromClipboard();
                }
                else
                {
                    GetTextFromClipboard();
                }
                Logger.Warn($"CheckAccess = true selectedText= " + selectedText);
                _appContainer.ShowEditorOrSaveToMp3(selectedText, hotKeyActive: skipClipboard);
            }
        }

        /// <summary>
        /// Returns false for any type other than GoogleDocs. For GoogleDocs it registers a one-shot
        /// text handler, broadcasts a getText command and returns true at once. The editor then
        /// opens from the handler, or from the timeout fallback.
        /// </summary>
        bool CheckAndGetTextFromChrome(bool invokeNeeded)
        {
            if (_containersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                AppJsonService.removeAllListeners();

                // The handler is declared as null first so the lambda can refer to itself and
                // unsubscribe after its first call. It unsubscribes even when the text it receives
                // is empty.
                AppJsonService.TextRecivedHandler handler = null;
                var resultOk = false;
                handler = text =>
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        Logger.Debug($"Recived text from chrome lenth {text.Length}");
                        resultOk = true;
                        _appContainer.Invoke(() =>
                        {
                            _appContainer.ShowEditorOrSaveToMp3(text, hotKeyActive: true);
                        });
                    }
                    AppJsonService.OnTextRecived -= handler;
                };
                AppJsonService.OnTextRecived += handler;
                _messageBroadcaster.Broadcast("{command:'getText'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                var skipClipboard = false;
                var selectedText = string.Empty;
                // The timeout runs on the thread pool. For example, a reply with text at 300 ms
                // sets resultOk and opens the editor, and at 600 ms the timeout only unsubscribes.
                // With no reply, or an empty one, by 600 ms, it falls back to CopyAndReadText with
                // empty text.
                Task.Run(() =>
                {
                    Thread.Sleep(600);
                    AppJsonService.OnTextRecived -= handler;
                    if (!resultOk)
                    {
                        _appContainer.Invoke(() =>
                        {
                            // CopyAndReadText is called with invokeNeeded true from inside Invoke,
                            // so it calls Invoke again, nested inside the first.
                            CopyAndReadText(selectedText, skipClipboard, true);
                        });
                    }
                });
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only an EventProcessor sender flips PredictionEnabled here. From any other sender the
        /// setting is left as it is and the rest of the handler still runs. Miscellaneous documents
        /// get focus back. Prediction is then refreshed with empty text, Google Docs receives the
        /// current settings JSON, the layout is updated, and IsOwnProcWindowInFocus is cleared
        /// last.
        /// </summary>
        public void OnPredictionOnOffHoKey(object sender, EventArgs e)
        {
            Logger.Debug("OnPredictionOnOffHoKey PostEventRequest started");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "PredictionButton", _documentManager?.ActiveDocumentHandler);
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "PredictionButton", _documentManager?.ActiveDocumentHandler);
            Logger.Debug("OnPredictionOnOffHoKey PostEventRequest ended");
            if (sender is EventProcessor)
            {
                // The new value is computed before Invoke, so the lambda writes a fixed value. The
                // toggle button is set on the calling thread, not inside Invoke.
                var newPredictionValue = !_settings.CorrectionAndPredictionSettings.PredictionEnabled;
                _appContainer.Invoke(() =>
                {
                    _settings.CorrectionAndPredictionSettings.PredictionEnabled = newPredictionValue;
                });
                _appContainer.MainViewModel.PredictionToggleButtonChecked = newPredictionValue;
            }
            if (_documentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Miscellaneous)
            {
                NativeMethods.SetForegroundWindow(_documentManager.ActiveDocumentHandler.Hwnd);
                NativeMethods.SetFocus(_documentManager.ActiveDocumentHandler.Hwnd);
            }
            try
            {
                // Errors from UpdatePrediction are logged at debug level and do not stop the steps
                // that follow.
                _appContainer.UpdatePrediction(string.Empty, new PredictionEventArgs(false)
                {
                    IsPredictionTurnedOn = true
                });
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }

            if (_containersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                var settings= _appContainer.GetJsonSettings(_settings, _licensingHelper);
                Logger.Debug("settings " + settings);
                _messageBroadcaster.Broadcast(settings, BroadcasterMessegeType.Setting, "ixrarelBroadcast");
            }

            _appContainer.UpdateLayout();

            _documentManager.IsOwnProcWindowInFocus = false;
        }

        /// <summary>
        /// Only clears IsOwnProcWindowInFocus on _documentManager; it moves no focus itself.
        /// </summary>
        public void RestoreActiveDocument()
        {
            _documentManager.IsOwnProcWindowInFocus = false;
        }

        /// <summary>
        /// Takes the check mode from settings. With a School license that is not Pluss, a
        /// CheckGrammar setting is downgraded to AdvancedSpellCheck. For Google Docs the mode is
        /// broadcast as a command such as {command:'SpellCheck',mode:'AdvancedSpellCheck'}. The
        /// local SpellCheckDocument still runs for every document type, Google Docs included.
        /// </summary>
        public void OnSpellCheckHotKey(object sender, EventArgs e)
        {
            var mode = _settings.CorrectionAndPredictionSettings.CurrentCheckMode;
            if (!_licensingHelper.IsPluss &&
                _licensingHelper.IsSchool &&
                mode == SpellCheckMode.CheckGrammar)
            {
                mode = SpellCheckMode.AdvancedSpellCheck;
            }
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "SpellcheckDocButton", _documentManager?.ActiveDocumentHandler);
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "SpellcheckDocButton", _documentManager?.ActiveDocumentHandler);
            if (_containersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                // Focus moves to the Google Docs window only when PredictionFollowCaret is set.
                if (_settings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                {
                    NativeMethods.SetForegroundWindow(_containersBridge.ActiveDocumentHandler.Hwnd);
                    NativeMethods.SetFocus(_containersBridge.ActiveDocumentHandler.Hwnd);
                }
                _messageBroadcaster.Broadcast("{command:'SpellCheck',mode:'" + mode.ToString() + "'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
            }
            if (sender is EventProcessor)
            {
                _appContainer.Invoke(() =>
                {
                    _appContainer.SpellCheckDocument(mode);
                });
            }
            else
            {
                _appContainer.SpellCheckDocument(mode);
            }
        }

        /// <summary>
        /// Works like OnSpellCheckHotKey but always uses CheckGrammar, with no license downgrade
        /// and no analytics.
        /// </summary>
        public void OnGrammarCheckpHotKey(object sender, EventArgs e)
        {
            Logger.Debug("OnGrammarCheckpHotKey");
            if (_containersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                _messageBroadcaster.Broadcast("{command:'SpellCheck',mode:'" + SpellCheckMode.CheckGrammar.ToString() + "'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
            }
            if (sender is EventProcessor)
            {
                _appContainer.Invoke(() =>
                {
                    _appContainer.SpellCheckDocument(SpellCheckMode.CheckGrammar);
                });
            }
            else
            {
                _appContainer.SpellCheckDocument(SpellCheckMode.CheckGrammar);
            }
        }
        /// <summary>
        /// Does nothing for Google Docs. For every other document, including none, it runs
        /// AdvancedSpellCheck.
        /// </summary>
        public void OnCompoundCheckpHotKey(object sender, EventArgs e)
        {
            Logger.Debug("OnGrammarCheckpHotKey");
            if (_containersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.GoogleDocs)
            {
                return;
            }
            if (sender is EventProcessor)
            {
                _appContainer.Invoke(() =>
                {
                    _appContainer.SpellCheckDocument(SpellCheckMode.AdvancedSpellCheck);
                });
            }
            else
            {
                _appContainer.SpellCheckDocument(SpellCheckMode.AdvancedSpellCheck);
            }
        }

        /// <summary>
        /// Hides the suggestion form before any check. With no active dictionaries it shows a
        /// message and stops. DictionaryButtonEnabled works as a busy flag: a press while it is
        /// false is ignored, and the flag is set back to true in PerformOpenDictionary's finally
        /// block.
        /// </summary>
        public void OnDictionaryLookUpHotKey(object sender, EventArgs e)
        {
            CommonHelpers.BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>().HideSuggestionForm("OnDictionaryLookUpHotKey");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "DictionaryButton", _documentManager?.ActiveDocumentHandler);
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "DictionaryButton", _documentManager?.ActiveDocumentHandler);

            if (!_dictionariesService.ActiveDictionaries.Any())
            {
                MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBox_DictionariesTurnedOff"], _ixrarelProductConfig);
                return;
            }

            if (!_appContainer.MainViewModel.DictionaryButtonEnabled)
            {
                return;
            }
            _appContainer.MainViewModel.DictionaryButtonEnabled = false;
            PerformOpenDictionary(sender);
        }

        async void PerformOpenDictionary(object sender)
        {
            // Focus moves to the active document, if there is one. The 500 ms sleep
            // blocks the calling thread while focus moves.
            if (_containersBridge.ActiveDocumentHandler != null)
            {
                NativeMethods.SetForegroundWindow(_containersBridge.ActiveDocumentHandler.Hwnd);
                NativeMethods.SetFocus(_containersBridge.ActiveDocumentHandler.Hwnd);
            }
            // This sleep also runs when there is no active document.
            Thread.Sleep(500);

            try
            {
                var selectedText = string.Empty;
                if (_containersBridge.ActiveDocumentHandler!= null)
                {
                    if(_containersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.GoogleDocs)
                    {
                        // A true result from GoogleDocOpenDictionary ends the lookup, and the
                        // finally block still re-enables the button. A false result falls through
                        // to GetSelectedText.
                        if (await _appContainer.GoogleDocOpenDictionary())
                        { return; }
                    }
                    selectedText = _containersBridge.ActiveDocumentHandler.GetSelectedText(out bool skipClipboard);
                }
                    

                if (!string.IsNullOrEmpty(selectedText))
                {
                    // Multi-word selections are cut to the first non-empty piece after splitting
                    // on spaces. For example, "  hello world" splits into "", "", "hello" and
                    // "world", giving "hello". Tabs and line breaks are not separators here.
                    var parts = selectedText.Split(' ');
                    if (parts.Length > 1)
                    {
                        selectedText = parts.FirstOrDefault(w => !string.IsNullOrEmpty(w));
                    }
                }

                if (!string.IsNullOrEmpty(selectedText))
                {
                    // Strips the document manager's separator characters from both ends. If ',' is
                    // among them, "hello," becomes "hello".
                    selectedText = selectedText.Trim(_documentManager.SeparatorSymbols.ToCharArray());
                }
                Logger.InfoFormat("Text to LookUp: {0}", selectedText);
                if (sender is EventProcessor)
                {
                    _appContainer.Invoke(() =>
                    {
                        // Clipboard text that is used as a fallback is passed to OpenDictionary as
                        // it is, without the split or the trim.
                        if (string.IsNullOrEmpty(selectedText))
                        {
                            selectedText = GetTextFromClipboard();
                        }
                        _appContainer.OpenDictionary(selectedText);
                    });
                }
                else
                {
                    if (string.IsNullOrEmpty(selectedText))
                    {
                        selectedText = GetTextFromClipboard();
                    }
                    _appContainer.OpenDictionary(selectedText);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to get selected text", ex);
            }
            finally
            {
                _appContainer.MainViewModel.DictionaryButtonEnabled = true;
            }
        }
        /// <summary>
        /// Passes whether the call came from an EventProcessor, and OnSettingsShow receives that
        /// flag.
        /// </summary>
        public void OnSettingsHotKey(object sender, EventArgs e)
        {
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "SettingsButton", "Click");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "SettingsButton", "Click");
            _appContainer.OnSettingsShow(sender is EventProcessor);
        }

        /// <summary>
        /// Posts the scan analytics event and calls ScanAndRead. No command name in
        /// GetHendlerByOperationName maps to this handler.
        /// </summary>
        public void OnScanHotKey(object sender, EventArgs e)
        {
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "ScanButton", "Click");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "ScanButton", "Click");
            _appContainer.ScanAndRead();
        }

        /// <summary>
        /// Closes the main window through Invoke for every sender. With no current application or
        /// main window, the null-conditionals make it do nothing.
        /// </summary>
        public void OnExitHotKey(object sender, EventArgs e)
        {
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Toolbar", "ExitButton", "Click");
            CommonHelpers.BaseApplication.AppComponentContainer?.Resolve<IxrarelAnalyticsHelper>()?.PostEventRequest("Toolbar", "ExitButton", "Click");
            _appContainer.Invoke(() =>
            {
                System.Windows.Application.Current?.MainWindow?.Close();
            });
        }

        /// <summary>
        /// Checks the word at the cursor and, if it has spelling errors, sends it for correction. A
        /// LanguageId above 0 gives a culture from that identifier. That culture's provider is used
        /// only when some language profile's MainCulture equals it; otherwise the active provider
        /// is used. A null or empty word ends the handler, and a word with no errors changes
        /// nothing.
        /// </summary>
        public void OnLookUpSuggestionHotKey(object sender, EventArgs e)
        {
            var wordInfo = _containersBridge.ActiveDocumentHandler.GetWordAtCursor('\0', out var preffix, out var previousText);

            // When LanguageId is 0 or less, correctWordCulture stays at CurrentCulture. The
            // profile check below then compares against CurrentCulture even though the errors came
            // from the active provider.
            var correctWordCulture = CultureInfo.CurrentCulture;
            if (wordInfo == null || String.IsNullOrEmpty(wordInfo.Text))
            {
                return;
            }

            IEnumerable<ISpellingError> errors;
            if (wordInfo.LanguageId > 0)
            {
                correctWordCulture = new CultureInfo(wordInfo.LanguageId);

                if (_languageProfileService.LanguageProfiles.Any(lp => lp.MainCulture.Equals(correctWordCulture)))
                    errors = _spellerService.GetSpellCheckProvider(correctWordCulture).Check(wordInfo.Text);
                else
                    errors = _spellerService.ActiveSpellCheckProvider.Check(wordInfo.Text);
            }
            else
            {
                errors = _spellerService.ActiveSpellCheckProvider.Check(wordInfo.Text);
            }

            if (errors.Any())
            {
                // If a profile matches, suggestions with replacements are fetched and sent along
                // with PreviousText. If none matches, only the plain word info is sent.
                if (_languageProfileService.LanguageProfiles.Any(lp => lp.MainCulture.Equals(correctWordCulture)))
                {
                    var all_sugg = _spellerService.GetSuggestionsWithReplacements(wordInfo.Text, correctWordCulture, null, null);
                    var wi_ep = new WordinfoEventArgsEx(wordInfo, all_sugg) { PreviousText = previousText };
                    _appContainer.UpdateCorrection(sender, wi_ep);
                    return;
                }
                _appContainer.UpdateCorrection(sender, new WordInfoEventArgs(wordInfo));
            }
        }
    }
}
