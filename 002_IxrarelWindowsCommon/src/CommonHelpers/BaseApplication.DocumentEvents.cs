/*
 * Handles window-focus, correction and document-change events to decide when to hide the
 * suggestion pop-up, when to stop a running document spell check and when to push the active
 * profile's language into the open document. The process that owns the newly focused window is
 * compared with LastActiveProcessId, the last foreign process that held focus, and the shared
 * queueProcessor defers corrections and language changes so they run in queue order. The
 * ActiveLanguageProfile setter keeps exactly one profile active and then notifies listeners,
 * updates the app language and hides the pop-up. The rest imports and exports settings, warns
 * about profile languages the document host can't proof, and collects document text through the
 * message broadcaster.
 */
using Autofac;
using Autofac.Integration.Wcf;
using Ixrarel.Authorization.Common;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.WindowsAPI;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary.UI;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Prilalio.Appsettings.V1Alpha2;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WS = Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public abstract partial class BaseApplication : Application, IApplicationRoutine, IAppLanguageProfileService
    {
        /// <summary>
        /// Parses a [UserWords] block and/or a [Replacements] block, starting from the header line
        /// already read into blockHeader. Each block ends at an empty line, end of stream or the
        /// next "[" header. The word-list language key is the first five characters of the file
        /// name, so "en-US.dic" gives "en-US". The flags are passed by ref, so across several calls
        /// they add up, and the method returns true only once both kinds of block have been seen.
        /// </summary>
        static bool ReadUserWordsAndReplacements(System.IO.FileInfo file, IAppWordlistService wordListAccessor, string blockHeader, System.IO.StreamReader reader, ref bool foundwWords, ref bool foundReplacements)
        {
            if (blockHeader == "[UserWords]")
            {
                // The header line is consumed here, so the loop starts at the first entry.
                blockHeader = reader.ReadLine();

                while (!string.IsNullOrEmpty(blockHeader) && !blockHeader.StartsWith("["))
                {
                    // Word lines are split on '/': field 0 is the word and field 3 is parsed to
                    // the last argument, so "colour/a/b/5" creates "colour" with 5. A line with
                    // fewer than four fields throws out of this method.
                    var wordData = blockHeader.Split('/');
                    wordListAccessor.CreateWord(file.Name.Substring(0, 5), wordData[0], 1, WS.StringExtensions.ToInt32(wordData[3]));
                    // When this loop stops on a "[" line, that line stays in blockHeader, so a
                    // [Replacements] block right after it is handled by the check below in the
                    // same call.
                    blockHeader = reader.ReadLine();
                }
                foundwWords = true;
            }
            if (blockHeader == "[Replacements]")
            {
                blockHeader = reader.ReadLine();

                while (!string.IsNullOrEmpty(blockHeader) && !blockHeader.StartsWith("["))
                {
                    // Replacement lines need at least two fields: "teh/the" creates a rule from
                    // "teh" to "the".
                    var wordData = blockHeader.Split('/');
                    wordListAccessor.CreateRule(file.Name.Substring(0, 5), wordData[0], wordData[1], 1);
                    blockHeader = reader.ReadLine();
                }
                foundReplacements = true;
            }
            if (foundwWords && foundReplacements)
                return true;

            return false;
        }

        /// <summary>
        /// provides focus changed events
        /// </summary>
        protected void AccessibleFocusEvent(object sender, AccessibleEventArgs e)
        {
            // A zero handle outside check mode means focus went to no window. Listeners get only
            // the handle, the pop-up is hidden when it follows the caret, and LastActiveProcessId
            // keeps its value.
            if (e.Hwnd == IntPtr.Zero && !AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                OnFocusChanged(this, new FocusChangedEventArgs { HwndNew = e.Hwnd.ToInt32() });
                if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                    HideSuggestionForm("AccessibleFocusEvent1");
                return;
            }

            // A handle whose owning process can't be resolved gives 0 and ends the handling at the
            // next check.
            NativeMethods.GetWindowThreadProcessId(e.Hwnd, out int processId);
            logger.Debug($"AccessibleFocusEvent e.Hwnd = {e.Hwnd}  processId = {processId} OwnProcessId = {OwnProcessId}");
            if (processId == 0) return;

            // Focus moved into this application's own windows. Listeners get the full process ids,
            // and the pop-up is left alone except in the one case below.
            if (OwnProcessId == processId)
            {
                OnFocusChanged(this, new FocusChangedEventArgs
                {
                    HwndNew = e.Hwnd.ToInt32(),
                    LastActiveProcessId = LastActiveProcessId,
                    OwnProcessId = OwnProcessId,
                    ProcessId = processId
                });
                if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.DocumentWithEditorFrame &&
                    !AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                {
                    // Hides only when focus comes back to the active editor-frame handle from
                    // another process and the licensed product name contains a fixed marker.
                    // LastActiveProcessId is updated only inside this branch, so own-process focus
                    // otherwise leaves the tracked foreign process in place.
                    if (DocumentManager.ActiveDocumentHandler?.Hwnd == e.Hwnd && LastActiveProcessId != processId &&
                        AppComponentContainer.Resolve<ILicensingHelper>().ProductName.ToLower().Contains("textpilot"))
                        HideSuggestionForm("AccessibleFocusEvent2");
                    LastActiveProcessId = processId;
                }
            }
            else
            {
                // Switching between two foreign processes outside check mode hides the pop-up. One
                // fixed pair of old and new process names returns early, with no notification and
                // no update of LastActiveProcessId.
                if (!AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode && LastActiveProcessId != 0 && LastActiveProcessId != processId)
                {
                    try
                    {
                        var currentProcName = System.Diagnostics.Process.GetProcessById(LastActiveProcessId).ProcessName;
                        var newProcName = System.Diagnostics.Process.GetProcessById(processId).ProcessName;
                        if (currentProcName == "ApplicationFrameHost" && newProcName == "onenoteim")
                        {
                            return;
                        }
                        else
                        {
                            HideSuggestionForm("AccessibleFocusEvent3");
                        }
                    }
                    catch (Exception)
                    {
                        // A lookup failure (for example, a process that has exited) still hides
                        // the pop-up, then returns without notifying listeners.
                        HideSuggestionForm("AccessibleFocusEvent4");
                        // probably process died

                        return;
                    }
                }

                // Runs for any switch to a different foreign process, in check mode too, and deals
                // with the document the focus left.
                if (LastActiveProcessId != 0 && LastActiveProcessId != processId)
                {
                    // send stop signal to the old process
                    var supportMode = DocumentManager.GetLastHwndSupportMode(true);
                    // The support mode of the last handle, or a Control document type, decides
                    // whether the stop/hide handling below applies.
                    if (supportMode == DocumentSupportMode.Enable ||
                        supportMode == DocumentSupportMode.Disable ||
                        DocumentManager.DocumentType == DocumentHandlerType.Control)
                    {
                        // An editor-frame document in check mode only gets the stop broadcast. The
                        // early return skips the focus notification and leaves LastActiveProcessId
                        // unchanged.
                        if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.DocumentWithEditorFrame &&
                            AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                        {
                            AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast($@"{{command:'{BroadcasterCommandType.SpellCheckStop}',data:'{null}'}}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                            return;
                        }

                        if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret && !AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                            HideSuggestionForm("AccessibleFocusEvent5");
                    }
                    // In check mode the stop command is always broadcast. The check itself is
                    // finished unless the new process is the one that owns the active document.
                    if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                    {
                        AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast($@"{{command:'{BroadcasterCommandType.SpellCheckStop}',data:'{null}'}}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                        if (System.Diagnostics.Process.GetProcessById(processId).ProcessName == DocumentManager.ActiveDocumentHandler?.GetOwnerProcessName())
                            return;
                        // For this one document type, the check stays open on the fixed process
                        // pair, on focus returning from this application's own process and on one
                        // fixed process name. Lookup failures are swallowed, so the check is
                        // simply not finished.
                        if (DocumentManager.DocumentType == DocumentHandlerType.Telegram)
                        {
                            try
                            {
                                var currentProcName = System.Diagnostics.Process.GetProcessById(LastActiveProcessId).ProcessName;
                                var newProcName = System.Diagnostics.Process.GetProcessById(processId).ProcessName;
                                if (currentProcName == "ApplicationFrameHost" && newProcName == "onenoteim")
                                {
                                    return;
                                }
                                else if (LastActiveProcessId == OwnProcessId)
                                {
                                    // do nothing when ui and tray are closing
                                    // application is restarting
                                }
                                else
                                {
                                    if (System.Diagnostics.Process.GetProcessById(processId).ProcessName == "devenv")
                                        return;
                                    logger.Debug("SpellCheckDocumentFinished: AccessibleFocusEvent");
                                    SpellCheckDocumentFinished(true, false);
                                }

                            }
                            catch { }
                        }
                        else
                        {
                            logger.Debug("SpellCheckDocumentFinished: AccessibleFocusEvent");
                            SpellCheckDocumentFinished(true, false);
                        }
                    }
                }

                // On every path that gets here, listeners are notified and the new process becomes
                // the tracked last active one.
                OnFocusChanged(this, new FocusChangedEventArgs
                {
                    HwndNew = e.Hwnd.ToInt32(),
                    LastActiveProcessId = LastActiveProcessId,
                    OwnProcessId = OwnProcessId,
                    ProcessId = processId
                });
                LastActiveProcessId = processId;
            }
        }

        protected void CorrectionService_CorrectionsChanged(object sender, CorrectionsEventArgs e)
        {
            // In correction mode, an error goes straight to UpdateCorrection with the suggestions.
            // In prediction mode, the key decides how the event is handled.
            if (e.HasError && !e.IsPredicrionMode)
            {
                var wordInfoEvent = new WordinfoEventArgsEx(e.WordInfo, e.Suggestions) { PreviousText = e.PreviousText };
                // Takes the first multi-word (double-word lookup) suggestion, or null when there is none.
                wordInfoEvent.CompoundWord = e.Suggestions.Where(i => i.LookUpType == LookupType.DoubleWord).Select(i => i.ResultText).FirstOrDefault();
                // The compound suggestion is passed through FirstLetterToUpper only when the
                // previous text equals the word to the left.
                if (e.PreviousText == e.LeftWord && wordInfoEvent.CompoundWord != null)
                    wordInfoEvent.CompoundWord = Helpers.Utilities.FirstLetterToUpper(wordInfoEvent.CompoundWord);
                UpdateCorrection(null, wordInfoEvent);
            }
            else if (e.IsPredicrionMode)
            {
                // process navigate buttons: Left, Right, Up, Down, Home, End, PageUp, PageDown
                if (Helpers.Utilities.IsNavigateButtons(e.KeyValue))
                {
                    // Navigation keys are passed on as a char with the flag set to true, along
                    // with the word and previous text.
                    var pressedKey = (char)e.KeyValue;
                    UpdatePrediction(null, new PredictionEventArgs(pressedKey, true, e.WordInfo, e.PreviousText));
                }
                else if (e.HasError)
                {
                    // An errored prediction event is passed on only when a real key code exists.
                    // It uses the word's NextChar, or the real key when there is no word info, and
                    // it sends no word context.
                    if (e.RealKeyCode != 0)
                    {
                        var someChar = e.WordInfo?.NextChar ?? e.RealKeyCode;
                        UpdatePrediction(null, new PredictionEventArgs(someChar, false, null, null));
                    }
                }
                else
                {
                    // The typed key is used when the word has text and the key is real and not
                    // navigation; otherwise NextChar is used. Typing 'a' inside "cat" gives 'a'.
                    // OnPredictThisWordOnly may then take over the event.
                    var lastChar = e.WordInfo.Text != null && e.RealKeyCode != 0 && !Helpers.Utilities.IsNavigateButtons(e.RealKeyCode) ? e.RealKeyCode : e.WordInfo.NextChar;
                    if (OnPredictThisWordOnly(e, lastChar))
                        return;

                    UpdatePrediction(null, new PredictionEventArgs(lastChar, true, e.WordInfo, e.PreviousText));
                }
            }
        }

        /// <summary>
        /// Returns true when it has queued a correction in place of a prediction. That happens only
        /// in PredictThisWordOnly mode and only when the last char is a space.
        /// </summary>
        protected virtual bool OnPredictThisWordOnly(CorrectionsEventArgs e, char lastChar)
        {
            string previousText = null;
            if (AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>().PredictionType == PredictionMode.PredictThisWordOnly
                                && lastChar == ' ')
            {
                // The word to the left comes from PreviousText, or from LeftWord when PreviousText
                // is empty.
                var lastWord = string.IsNullOrEmpty(e.PreviousText) ? e.LeftWord : e.PreviousText;
                var wordInfo = e.WordInfo;
                IEnumerable<Suggestion> suggestions = null;
                if (e.Suggestions == null)
                {
                    // Zero Top and Left are treated as a word with no position. The word is then
                    // read again at the cursor, which also refreshes lastWord and previousText; on
                    // other paths previousText stays null.
                    if (wordInfo.Top == wordInfo.Left && wordInfo.Top == 0)
                        wordInfo = DocumentManager.GetWordAtCursor('\0', out lastWord, out previousText);
                    var word = wordInfo.Text ?? "";
                    // Suggestions are computed from the word with its case adjusted against
                    // lastWord, and ToList makes the list concrete before it is queued.
                    suggestions = AppComponentContainer.Resolve<IAppSpellerService>().GetSuggestionsWithReplacements(
                        Utilities.UpdateUpperCase(word, lastWord), null, lastWord, null).ToList();
                }
                else
                {
                    suggestions = e.Suggestions;
                }

                Action<object, WordInfoEventArgs> runFunc = UpdateCorrection;
                // The correction is queued through queueProcessor, not called directly, so it runs
                // in order with other queued events.
                queueProcessor.Add(new EventData(runFunc, new WordinfoEventArgsEx(wordInfo, suggestions) { PreviousText = previousText }));
                return true;
            }

            return false;
        }

        public virtual event EventHandler LanguageProfileChangedEvent;
        public virtual event EventHandler<Reading.ReadingEventArgs> SpeakChanged;
        public virtual event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        /// <summary>
        /// Returns a window that has the focus.
        /// </summary>
        public virtual event EventHandler<FocusChangedEventArgs> FocusChanged;
        protected virtual void OnFocusChanged(object sender, FocusChangedEventArgs e)
        {
            FocusChanged?.Invoke(sender, e);
        }

        public IMainViewModel MainViewModel { get; set; }

        /// <summary>
        /// Runs the action synchronously on the UI dispatcher, and does nothing when there is no
        /// current Application.
        /// </summary>
        void IApplicationRoutine.Invoke(Action action)
        {
            if (Current != null)
            {
                Current.Dispatcher.Invoke(action);
            }
        }

        #region Active Language Profile
        public LanguageProfile ActiveLanguageProfile
        {
            get
            {
                // Null when settings or profiles are missing, or when no profile is active. The
                // first active profile wins.
                return UserSettings?.LanguageProfiles?.FirstOrDefault(i => i.Active);
            }

            set
            {
                // A null value is ignored.
                if (value == null) return;
                // Changing language ends a running document check first.
                if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                {
                    logger.Debug("SpellCheckDocumentFinished: ActiveLanguageProfile changed");
                    SpellCheckDocumentFinished(true, false);
                }

                // doneEvent is reset here, and nothing in this setter sets it again.
                doneEvent.Reset();
                var documentManager = InteropComponentContainer.Resolve<DocumentsManager>();
                // For three word-processor handler types, the LCID is pushed on a background task.
                // This runs before the equality check, so it also happens when the profile is
                // unchanged.
                if (documentManager != null && documentManager.ActiveDocumentHandler != null &&
                    (documentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.WordPerfect ||
                    documentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OpenOfficeBase ||
                    documentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.MicrosoftWord
                    ))
                {
                    var langId = value.MainCulture.LCID;
                    if (langId > 0)
                        Task.Run(() =>
                        {
                            DocumentManager.ActiveDocumentHandler?.ChangeDocumentLanguage(langId);
                        });
                }
                // The same culture as the current active profile stops here, so the steps below
                // run only on a real change.
                if (value.MainCulture.Equals(UserSettings.LanguageProfiles.FirstOrDefault(i => i.Active)?.MainCulture))
                    return;
                logger.Debug("Setting active language profile: " + value.MainCulture.TwoLetterISOLanguageName);
                // All profiles are cleared first, so exactly one ends up active. The value's
                // culture must match a profile in the list, or First throws after the clearing.
                foreach (var profile in UserSettings.LanguageProfiles)
                {
                    profile.Active = false;
                }
                logger.Debug("Before language profile activation.");
                UserSettings.LanguageProfiles.First(lp => lp.MainCulture == value.MainCulture).Active = true;
                logger.Debug("After language profile activation.");
                // The event is raised synchronously with null sender and args, before the
                // background language update starts.
                if (LanguageProfileChangedEvent != null)
                {
                    logger.Debug("Triggering  LanguageProfileChangedEvent.");
                    LanguageProfileChangedEvent(null, null);
                    logger.Debug("LanguageProfileChangedEvent finished.");
                }

                // The app language update runs in the background. Then the pop-up is hidden and
                // the own-window focus flag is cleared.
                Task.Factory.StartNew(() => UpdateAppLanguageBasedOnProfile(value.MainCulture));
                HideSuggestionForm();
                InteropComponentContainer.Resolve<DocumentsManager>().IsOwnProcWindowInFocus = false;
            }
        }
        #endregion
        #region Dictionary Window
        public virtual bool DictionaryWindowIsVisible
        {
            // False when the dictionary window has never been created.
            get { return _dictionaryWindow != null && _dictionaryWindow.IsVisible; }
        }

        public virtual Point DictionaryWindowPosition
        {
            // Needs _dictionaryWindow to exist, unlike the visibility and article text getters,
            // which handle null.
            get { return new Point(_dictionaryWindow.Left, _dictionaryWindow.Top); }
        }

        public virtual Size DictionaryWindowSize
        {
            get { return new Size(_dictionaryWindow.Width, _dictionaryWindow.Height); }
        }

        public virtual string DictionaryWindowArticleText
        {
            get
            {
                return _dictionaryWindow?.ArticleText;
            }
        }
        #endregion
        /// <summary>
        /// start speller server in memory
        /// </summary>
        public static void InitializeSpellerServer()
        {
            // Creates and shows a new communication window stored in the static field, replacing
            // any earlier reference.
            spellerCommunicationWindowInstance = new SpellerCommunicationWindow();
            spellerCommunicationWindowInstance.Show();
        }

        public static void CloseSpellerService()
        {
            // Closes the window only if it has a presentation source that isn't disposed, meaning
            // it was shown and not yet torn down. The static field is not cleared.
            var source = spellerCommunicationWindowInstance != null ? PresentationSource.FromVisual(spellerCommunicationWindowInstance) : null;
            if (source != null)
            {
                if (spellerCommunicationWindowInstance != null && !source.IsDisposed)
                {
                    spellerCommunicationWindowInstance.Close();
                }
            }
        }

        /// <summary>
        /// Occurs when document is updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected internal void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // Subscribers hear about the change before any check-stop or language handling.
            DocumentChanged?.Invoke(sender, e);
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {// we have a missspelled word selected that should be checked
                // In check mode the check is stopped for three document types, and for Control
                // documents in one fixed process only when the window class is not in the listed
                // set.
                if (InteropComponentContainer.Resolve<DocumentsManager>().DocumentType == DocumentHandlerType.MicrosoftExcel ||
                    InteropComponentContainer.Resolve<DocumentsManager>().DocumentType == DocumentHandlerType.DocumentWithEditorFrame ||
                    InteropComponentContainer.Resolve<DocumentsManager>().DocumentType == DocumentHandlerType.Telegram ||
                    (InteropComponentContainer.Resolve<DocumentsManager>().DocumentType == DocumentHandlerType.Control &&
                        InteropComponentContainer.Resolve<DocumentsManager>().ProcessName == "OUTLOOK" &&
                        !new[]{
                            "AfxWndW",
                            "AfxWndA",
                            "_WwB",
                            "rctrl_renwnd32"
                        }.Contains(InteropComponentContainer.Resolve<DocumentsManager>().ClassName)))
                {//dont send command if type mail message in outlook
                    logger.DebugFormat("OnDocumentChanged: ActiveLanguageProfile changed {0} {1}", InteropComponentContainer.Resolve<DocumentsManager>().ProcessName, InteropComponentContainer.Resolve<DocumentsManager>().ClassName);
                    logger.Debug(string.Format("broadcast {0}", BroadcasterCommandType.SpellCheckStop));
                    AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast($@"{{command:'{BroadcasterCommandType.SpellCheckStop.ToString()}', data:'{null}'}}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                    SpellCheckDocumentFinished(true, false);
                }
            }
            // When the pop-up does not follow the caret, EnableInProcessAndAllowCore documents
            // skip the language sync below.
            if (UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret == false &&
                e.Mode == Interop.Documents.BehaviourRules.DocumentSupportMode.EnableInProcessAndAllowCore)
                return;

            var hwnd = InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler?.Hwnd ?? IntPtr.Zero;
            logger.Debug($"OnDocumentChanged: {hwnd}; {e.ProcessName}. Mode: {e.Mode}. Class: {e.ClassName}");
            if (e.Mode != Interop.Documents.BehaviourRules.DocumentSupportMode.Disable)
            {
                if (InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OpenOfficeBase ||
                    InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler?.DocumentType == DocumentHandlerType.MicrosoftWord)
                {
                    // Queued, so the lambda reads ActiveLanguageProfile when it runs, not when it
                    // was queued.
                    queueProcessor.Add(new EventData(new Action<object, EventArgs>((obj, arg) =>
                    {
                        logger.Debug($"OnDocumentChanged ChangeDocumentLanguage to {ActiveLanguageProfile.MainCulture} {ActiveLanguageProfile.MainCulture.LCID}");
                        InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler.ChangeDocumentLanguage(ActiveLanguageProfile.MainCulture.LCID);
                    }), null));
                }
            }
        }

        /// <summary>
        /// Occurs when microsoft provides supported languages
        /// </summary>
        public void OnSupportedProofingLanguagesReceived(object sender, ProofingLanguagesEventArgs languages)
        {
            try
            {
                // collect installed lcids
                int[] langsId = UserSettings.LanguageProfiles.Select(i => i.MainCulture.LCID).ToArray();
                // Every profile LCID the host does not support is set to 0 in the array copy.
                for (int i = 0; i < langsId.Length; i++)
                {
                    if (!languages.ProofingSupportedLanguages.Contains(langsId[i]))
                        langsId[i] = 0;
                }
                // some languages that we have installed does not supported by MS Word  
                if (langsId.Any(i => i == 0))
                {
                    // Lists profiles whose LCID is no longer in the filtered array. With profiles
                    // 1033 and 1031 and only 1033 supported, the array becomes [1033, 0], and the
                    // 1031 profile's native name is shown.
                    var langs = string.Join(", ", UserSettings.LanguageProfiles.Where(i => !langsId.Contains(i.MainCulture.LCID)).Select(i => i.MainCulture.NativeName));
                    MessageDialogWithCheckbox.Show(string.Format(TranslationSource.Instance["LanguagesAreMissingMsg"], langs), config, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
            catch (Exception)
            {
                // Failures are logged without the exception, and no message is shown.
                logger.Error("Check proofing failed");
            }
        }

        public void ExportSettings(IIxrarelProductConfig config, string filter = null)
        {
            // With no filter, the default reads "<ProductName> export file (*.exp)|*.exp".
            if (string.IsNullOrEmpty(filter))
                filter = config.ProductName + " export file (*.exp)|*.exp";
            try
            {
                var sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.DefaultExt = "exp";
                sfd.Filter = filter;
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The settings folder under the app-data path is written to the chosen file.
                    // Dialog and export errors are logged, not rethrown.
                    WS.SettingsHelper.ExportSettings(sfd.FileName, WS.SettingsHelper.GetAppDataPath(config.SettingsPath, string.Empty));
                }
            }catch(Exception ex)
            {
                logger.Error("failed to export settings",ex);
            }
        }

        public void ImportSettings(IIxrarelProductConfig config, string filter = null)
        {
            if (string.IsNullOrEmpty(filter))
                filter = config.ProductName + " export file (*.exp)|*.exp";
            // No try block here, unlike export, so dialog and import errors reach the caller.
            // Cancelling does nothing.
            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = filter;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The path returned by ImportSettings is passed to RemoveFolderWithFiles, and the
                // app restarts right away.
                WS.SettingsHelper.RemoveFolderWithFiles(WS.SettingsHelper.ImportSettings(ofd.FileName, WS.SettingsHelper.GetAppDataPath(config.SettingsPath, string.Empty)));
                RestartAppImmediately();
            }
        }

        public async Task<bool> GoogleDocPerformReading()
        {
            string selectedText = string.Empty;
            logger.Debug("GoogleDocPerformReading");
            var readingGoogleStartedEvent = new AutoResetEvent(false);
            // Removes every OnTextRecived listener, not just earlier ones from this method, before
            // subscribing.
            AppJsonService.removeAllListeners();
            // Each reply appends non-empty text and signals the auto-reset event once.
            AppJsonService.TextRecivedHandler handler = (text) =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    selectedText = selectedText + text;
                }
                readingGoogleStartedEvent.Set();
            };
            AppJsonService.OnTextRecived += handler;
            AppComponentContainer.Resolve<IMessageBroadcaster>()
                .Broadcast("{command:'getText'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
            // Two waits of up to 10 s each run on a pool thread. One reply releases the first
            // wait, and the second then waits for another chunk or times out, so no reply at all
            // takes about 20 s.
            await Task.Factory.StartNew(() => {
                readingGoogleStartedEvent.WaitOne(10000);
                readingGoogleStartedEvent.WaitOne(10000);

                return true;
            });
            AppJsonService.OnTextRecived -= handler;

            // The collected text is not returned. The result only tells whether any non-empty text
            // arrived.
            return !string.IsNullOrEmpty(selectedText);
        }
    }
}
