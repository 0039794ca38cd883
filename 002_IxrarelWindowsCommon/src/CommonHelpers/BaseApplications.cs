/*
 * Part of the WPF application base class. It reacts to mouse-up events by spell-checking the word
 * under the cursor and showing or hiding suggestions. It broadcasts and saves settings, and it
 * shuts the application down. It can force a window into the foreground and reset correction and
 * prediction styling. Its members share static state: the logger, the queue processor, the reading
 * hotkey set and the isClosing flag. OnClose sets isClosing before anything else, so any later
 * UpdateSettings call returns without doing work.
 */
using Autofac;
using Ixrarel.Authorization.Client;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public abstract partial class BaseApplication : Application, IApplicationRoutine, IAppLanguageProfileService
    {
        #region Declarations
        readonly static ILogger logger = Logger.Logger.Current.Get(typeof(BaseApplication));
        static string clsName = "includee";
        protected static ParallelOptions po = new ParallelOptions();
        public static Ixrarel.Windows.Common.Dictionary.UI.DictionaryWindow _dictionaryWindow = null;
        protected static ConcurrentQueueProcessor queueProcessor = null;
        /// <summary>
        /// Hotkey set for reading, triggered by the left Control key and running in Reading
        /// processing mode.
        /// </summary>
        protected static HotKeySet hotKeySet = new HotKeySet(new Keys[] { Keys.LControlKey }, EventProcessingMode.Reading) { Name = "Reading" };
        /// <summary>
        /// Set by OnClose and never cleared here; UpdateSettings checks it before touching services
        /// that are being torn down.
        /// </summary>
        protected static bool isClosing = false;

        /// <summary>
        /// Returns "F" when suggestions are picked with function keys, and an empty string for any
        /// other selection type. It also returns an empty string, after logging an error, when
        /// HotKeysSettings is null.
        /// </summary>
        private static string GetJsonSettings(IUserSettings userSettings)
        {
            string readHotKeySelect = string.Empty;
            if (userSettings.HotKeysSettings != null)
            {
                if (userSettings.HotKeysSettings.ActiveSelectSuggestionType == SelectSuggestionOptions.Fkeys)
                {
                    readHotKeySelect = "F";
                }
                else
                    readHotKeySelect = string.Empty;
            }
            else
                logger.Error("GetJsonSettings: userSettings.HotKeysSettings is null");

            return readHotKeySelect;
        }

        /// <summary>
        /// Drops the two characters at index 1 and 2, so "abcde" becomes "ade"; a string shorter
        /// than three characters makes Remove throw.
        /// </summary>
        private string FixWindows1255String(string text) => text.Remove(1, 2);

        /// <summary>
        /// Does nothing while any main product is enabled. Otherwise it closes the splash screen
        /// and exits with code 1 in both branches. When no claims exist at all, it asks for an
        /// immediate restart before exiting.
        /// </summary>
        protected void CheckLicense(IIxrarelProductConfig config)
        {
            if (!AppComponentContainer.Resolve<ILicensingHelper>().IsAnyMainProductEnabled)
            {
                SplashScreenHelper.Instance.CloseSplashScreenWindow();
                if (AppComponentContainer.Resolve<IIxrarelClaimsManager>().GetIxrarelClaims().Any())
                {
                    logger.Error("No main product claims claims defined in token. License token should be sent to support.");
                }
                else
                {
                    logger.Error("No ixrarel claims defined in token. Restarting application...");
                    RestartAppImmediately();
                }
                Environment.Exit(1);
            }
        }

        static readonly string delimiters = ",;:";

        #endregion Declarations

        #region OverallMethods

        /// <summary>
        /// Spell-checks the word under the mouse on button release and either shows corrections
        /// positioned at the word, hides the suggestion form, or clears the suggestion list.
        /// </summary>
        protected virtual void OnMouseUp(object sender, MouseEventArgs mouseEventArgs)
        {
            if (!AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled) return;

            // Waits at most 100 ms on doneEvent and then sets it in every case, so the next mouse-up
            // never blocks for longer than that.
            bool isNotProfileChanged = doneEvent.WaitOne(100);
            logger.Debug($"isNotProfileChanged {isNotProfileChanged}");

            doneEvent.Set();

            // A click inside the suggestion window is ignored, so choosing a suggestion does not
            // trigger a fresh lookup.
            if (IsMouseInSuggestionWindow(mouseEventArgs)) return;
            var wordAtCursor = DocumentManager.GetWordAtCursor((char)65535/*do not make synce of letters here*/, out var prefix, out var leftContext);
            if (wordAtCursor != null)
            {


                // A word the user has just ignored is not offered again.
                if (AppComponentContainer.Resolve<SuggestionsViewModel>().LastIgnoredWord == wordAtCursor.Text)
                    return;

                // The word's bounding box is tested against the mouse point; the result only gates
                // the language synchronisation below.
                bool isMouseCursorOverWord =
                    new Rect(new Point(wordAtCursor.Left, wordAtCursor.Top),
                                 new Point(wordAtCursor.Right, wordAtCursor.Bottom)).
                                 Contains(new Point(mouseEventArgs.Location.X, mouseEventArgs.Location.Y));

                if (!string.IsNullOrEmpty(wordAtCursor.Text) && wordAtCursor.Text.IsValidWord())
                {
                    // The language is synchronised only when the word carries a positive language
                    // id and the click landed on the word itself.
                    if (wordAtCursor.LanguageId > 0 && isMouseCursorOverWord)
                    {
                        logger.Debug("SynchronizeLanguage");
                        AppComponentContainer.Resolve<IPredictionAndSuggestionService>().SynchronizeLanguage(wordAtCursor.LanguageId);
                    }

                    logger.Debug("Word wordUnderPoint:'" + wordAtCursor.Text + "'");
                    // The word counts as misspelled when the provider's Check returns at least one
                    // item.
                    bool isMispelledWord = AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider.Check(wordAtCursor.Text).Any();
                    if ( isMispelledWord)
                    {
                        var selectedText = DocumentManager.GetSelectedText(out _);
                        // Suggestions appear only when the selection does not already cover the
                        // word. For example, word "teh" (3 chars) with selection "teh cat" (7
                        // chars) goes to the else branch and only logs.
                        if (string.IsNullOrEmpty(selectedText) || selectedText.Length < wordAtCursor.Text.Length)
                        {
                            // Holding the next-suggestion hotkey during the click hides the form
                            // instead of showing new suggestions.
                            if (IsNextSugestionHotKeyDown())
                            {
                                HideSuggestionForm();
                                return;
                            }
                            wordAtCursor.SkipUpdatingPosition = true;
                            // The casing of the word is adjusted from the left context, or from
                            // the prefix when there is no left context, before suggestions are
                            // requested.
                            var wordToCheck = wordAtCursor.Text == null ? null : Ixrarel.Windows.Common.Helpers.Utilities.UpdateUpperCase(wordAtCursor.Text, leftContext ?? prefix);
                            var suggestions = AppComponentContainer.Resolve<IAppSpellerService>().GetSuggestionsWithReplacements(wordToCheck, null, prefix, null);

                            var wordinfoEx = new WordinfoEventArgsEx(wordAtCursor, suggestions) { PreviousText = leftContext ?? prefix };
                            UpdateCorrection(sender, wordinfoEx);

                            // Moves the suggestion window next to the word after the correction
                            // view has been updated.
                            UpdateSuggestionsWindowPositionSync(wordAtCursor, 100);
                        }
                        else
                        {
                            // Without caret-following prediction the form is left as it is.
                            if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                                HideSuggestionForm();

                            logger.Debug($"Misspelled word under point '{wordAtCursor.Text}' is partof selection '{selectedText}'");
                        }

                    }
                    else
                    {
                        // For a correctly spelled word, the form is hidden when prediction follows
                        // the caret; otherwise it stays open with an empty suggestion list.
                        if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                            HideSuggestionForm();
                        else
                            AppComponentContainer.Resolve<SuggestionsViewModel>().UpdateSuggestionsAndView(new Suggestion[] { });

                        logger.Debug($"No errors found for word '{wordAtCursor.Text}'");
                    }
                }
            }
        }

        /// <summary>
        /// True while every key of the enabled "next suggestion" hotkey is held down.
        /// </summary>
        private bool IsNextSugestionHotKeyDown()
        {
            // Each null-conditional step yields null when the settings, the suggestion group or
            // the hotkey item is missing, and that makes the method return false.
            var nextSuggestion = UserSettings.HotKeysSettings?.OperationHKeys
                .FirstOrDefault(g => g.Name == HotKeyGroupType.HkgSuggestion)?.HotkeyItems
                .FirstOrDefault(h => h.Name == AppHotkeysMethodsHolder.HotKeyUC_NextSuggestion);
            // Any() is required because All() on an empty key list would return true. GetKeyState
            // returns a negative value while a key is held down.
            return nextSuggestion != null && nextSuggestion.Enabled && nextSuggestion.HotKeys.Any()
                   && nextSuggestion.HotKeys.All(key => NativeMethods.GetKeyState((int)key) < 0);
        }

        /// <summary>
        /// Always returns a new ClaimsManager; both arguments are ignored.
        /// </summary>
        protected object CreateAddonManager(bool isWin64, IIxrarelProductConfig config) => new ClaimsManager();

        /// <summary>
        /// Registers the product config and the given manager as single instances. The manager is
        /// exposed under IClaimsManager, IIxrarelClaimsManager and ClaimsManager.
        /// </summary>
        protected void RegisterAddonServices(bool isWin64, IIxrarelProductConfig config, ContainerBuilder cb, object manager)
        {
            cb.RegisterInstance(config).As<IIxrarelProductConfig>().SingleInstance();
            // The cast runs inside the lambda, so an object that is not a ClaimsManager fails when
            // the service is first resolved, not here.
            cb.Register(c => (ClaimsManager)manager).As<IClaimsManager>().As<IIxrarelClaimsManager>().As<ClaimsManager>().SingleInstance();
        }


        /// <summary>
        /// Broadcasts the current settings and returns focus to the active document window. It then
        /// saves local settings and the active wordlist, pushes settings to the cloud, and finally
        /// recreates the reading overlay if one is open.
        /// </summary>
        public virtual async void UpdateSettings()
            {
            if(isClosing)
            {
                logger.Debug($"UpdateSettings Application is closing =>retun");
                return;
            }

            // A failure while building or broadcasting the settings is only logged, so saving and
            // the cloud update still run.
            try
            {
                var data = GetJsonSettings(UserSettings, AppComponentContainer.Resolve<ILicensingHelper>());
                logger.Debug($"settings {data}");
                AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast(data, BroadcasterMessegeType.Setting, "ixrarelBroadcast");
            }
            catch (Exception ex)
            {
                logger.Error("Filed to get  settings", ex);
            }

            if (DocumentManager.ActiveDocumentHandler != null)
            {
                NativeMethods.SetForegroundWindow(DocumentManager.ActiveDocumentHandler.Hwnd);
                NativeMethods.SetFocus(DocumentManager.ActiveDocumentHandler.Hwnd);
            }

            // Local settings and the active provider's wordlist are saved before the cloud update
            // is awaited.
            UserSettings.SettingsStore.SaveNow();
            AppComponentContainer.Resolve<IAppWordlistService>().Save(AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider);

            await _cloudSettingsHelper.UpdateCloudSettingsWithLocalUserSettingsAsync();

            // The overlay is rebuilt only when one already exists; it is closed and replaced with
            // a new window bound to the ToolsViewModel.
            if (Current != null)
            {
                try
                {
                    Current.Dispatcher.Invoke(() =>
                    {
                        if (overlay != null)
                        {
                            overlay.Close();
                            overlay = null;
                            overlay = new OverlayReadingWindow(AppComponentContainer.Resolve<ToolsViewModel>());
                        }
                    });
                }
                catch (TaskCanceledException)
                { 
                }
            }
        }

        //if we don't know invoke needed 
        public void OnClose(bool invokeNeeded)
        {
            // Set first, so any UpdateSettings call made during shutdown returns immediately.
            isClosing = true;

            // Prediction and reading are stopped before the queue processor and spell-check
            // service are disposed.
            AppComponentContainer.Resolve<IPredictionAndSuggestionService>().Enabled = false;
            AppComponentContainer.Resolve<IReadingService>().StopReading(false);

            queueProcessor.Dispose();
            var scope = AppComponentContainer;
            if (scope != null)
                AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast("{command:'close'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
            AppComponentContainer?.Resolve<ISpellCheckService>().Dispose();
            logger.Debug("-------------------ONCLOSE");
            queueProcessor.Enabled = false;
            queueProcessor.Dispose();

            // When the caller is off the UI thread, Close is marshalled through the dispatcher.
            if (invokeNeeded)
            { 
                Current.Dispatcher.Invoke(() => ((BaseApplication)Current).Close());
            }
            else
                ((BaseApplication)Current).Close();

            TXTextControlDocument.ForceClose();
            GC.Collect();
        }
    
        

        /// <summary>
        /// Brings hWnd to the foreground. It first tries a plain SetForegroundWindow. If that
        /// fails, it attaches input to the foreground thread, sets the foreground lock timeout to
        /// zero, unlocks and allows foreground changes, and tries again. It returns 1 on the fast
        /// path, 0 if a setup step fails, and otherwise the result of the second attempt.
        /// </summary>
        public int SetForegroundWithThreadAttchment(IntPtr hWnd)
        {
            if (NativeMethods.SetForegroundWindow(hWnd) == 1)
                return 1;

            var currentThreadId = NativeMethods.GetCurrentThreadId();
            int unUsed;
            var activeWindow = NativeMethods.GetForegroundWindow();
            var activeThreadId = NativeMethods.GetWindowThreadProcessId(activeWindow, out unUsed);

            logger.Debug("Attach current thread to foreground thread.");

            // Input is attached only across different threads. Each exit path below detaches under
            // the same condition.
            if (currentThreadId != activeThreadId)
                LogIfFailed(NativeMethods.AttachThreadInputWin32(currentThreadId, activeThreadId, true), "attaching currentThread to activeThread");

            // ASFW_ANY lets any process set the foreground window; 3 combines SPIF_UPDATEINIFILE
            // and SPIF_SENDCHANGE.
            const int ASFW_ANY = -1;
            const uint SPIF_UPDATE_AND_SENDCHANGE = 3;
            uint oldForeGroundLockTimeOut = 0;
            uint uRet = 0;

            // The current timeout is saved so every path after the change can restore it.
            var result = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETFOREGROUNDLOCKTIMEOUT, 0, ref oldForeGroundLockTimeOut, 0);
            LogIfFailed(result, "SPI_GETFOREGROUNDLOCKTIMEOUT");
            if (!result) //if failed return 
            {
                if (currentThreadId != activeThreadId)
                    LogIfFailed(NativeMethods.AttachThreadInputWin32(currentThreadId, activeThreadId, false), "Restoring currentThread-> activeThread");
                return 0;
            }

            // uRet is 0, so this sets the foreground lock timeout to zero.
            result = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, ref uRet, SPIF_UPDATE_AND_SENDCHANGE);
            LogIfFailed(result, "SPI_SETFOREGROUNDLOCKTIMEOUT");
            if (!result) //if failed return
            {
                if (currentThreadId != activeThreadId)
                    LogIfFailed(NativeMethods.AttachThreadInputWin32(currentThreadId, activeThreadId, false), "Restoring currentThread-> activeThread");
                return 0;
            }

            result = NativeMethods.LockSetForegroundWindow(NativeMethods.LSFW_UNLOCK);
            LogIfFailed(result, "LockSetForegroundWindow");
            if (!result)  //if failed return
            {
                // The unlock failed, so the saved timeout is restored before detaching and
                // returning 0.
                LogIfFailed(NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, new IntPtr(oldForeGroundLockTimeOut), SPIF_UPDATE_AND_SENDCHANGE), "SPI_SETFOREGROUNDLOCKTIMEOUT");
                if (currentThreadId != activeThreadId)
                    LogIfFailed(NativeMethods.AttachThreadInputWin32(currentThreadId, activeThreadId, false), "Restoring currentThread-> activeThread");
                return 0;
            }
            LogIfFailed(NativeMethods.AllowSetForegroundWindow(ASFW_ANY), "AllowSetForegroundWindow");

            int setResult = NativeMethods.SetForegroundWindow(hWnd);
            // Restores the saved timeout whether or not the second attempt succeeded.
            LogIfFailed(NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, new IntPtr(oldForeGroundLockTimeOut), SPIF_UPDATE_AND_SENDCHANGE), "SPI_SETFOREGROUNDLOCKTIMEOUT");

            if (currentThreadId != activeThreadId)
                LogIfFailed(NativeMethods.AttachThreadInputWin32(currentThreadId, activeThreadId, false), "Restoring currentThread-> activeThread");
            return setResult;
        }

        /// <summary>
        /// Reads the last Win32 error right after a failed call and logs it at debug level; success
        /// logs nothing.
        /// </summary>
        private static void LogIfFailed(bool result, string message)
        {
            if (!result)
            {
                int rc2 = Marshal.GetLastWin32Error();
                logger.Debug($"Problem {message}: {rc2}");
            }
        }

        #region SettingsMigration
        /// <summary>
        /// Overwrites the correction and prediction background colours and the suggestion font with
        /// fixed values, whatever the user had set before.
        /// </summary>
        public void UpdateSettingsOnVersionChanged(IUserSettings settings)
        {
            settings.CorrectionAndPredictionSettings.BackgroundColorCorrection = Ixrarel.Windows.Common.Helpers.Utilities.MakeColorFromHex("#8cda74");
            settings.CorrectionAndPredictionSettings.BackgroundcolorPrediction = Ixrarel.Windows.Common.Helpers.Utilities.MakeColorFromHex("#82c6f3");
            settings.CorrectionAndPredictionSettings.Font = new TypefaceEx("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false");
        }
        #endregion

        #endregion
    }
}
