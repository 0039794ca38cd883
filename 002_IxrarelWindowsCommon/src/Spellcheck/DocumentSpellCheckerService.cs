/*
 * Walks the active document word by word, checks each word's spelling with a speller chosen from
 * the word's language, and stops at the first word that has errors or, in advanced mode, offers
 * suggestions to join it with the previous word. SpellCheckDocument starts a pass by creating the
 * cancellation source and fetching the first word, and SpellcheckNextWord resumes from the current
 * position on a background task. Both hand off to SpellCheckNextWord, which owns the loop, selects
 * the stopping word and raises UpdateSuggestionNeeded with its suggestions. In grammar mode,
 * finished sentences whose words all pass the speller go to homophone detection and the app's
 * grammar check. The running flag, cancellation source and immediate-exit flag are shared between
 * these methods and SpellCheckFinished.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Controls.Dialogs;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.Spellcheck
{
    public class DocumentSpellCheckerService : ISpellCheckService, IDisposable
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(DocumentSpellCheckerService));


        private readonly IAppSpellerService m_appSpellerService;
        private readonly IAutofacContainersBridge m_containersBridge;
        private readonly IAppLanguageProfileService m_appLanguageProfileService;
        /// <summary>
        /// Receives progress updates, suggestion window positioning, grammar results and the finish
        /// notification for every pass.
        /// </summary>
        private IApplicationRoutine app;
        private SpellCheckMode m_spellcheckMode;
        /// <summary>
        /// Backing field for CurrentSentence; writes go through the property so Words is rebuilt,
        /// except in SpellCheckFinished, which clears it directly.
        /// </summary>
        private string m_currentSentence;
        /// <summary>
        /// Set by SpellCheckFinished or by the end-of-text case so a running loop returns at its
        /// next check; reset at the start of each SpellCheckNextWord call.
        /// </summary>
        private bool m_immediateExit;
        /// <summary>
        /// Only Stop reads or clears this dialog.
        /// </summary>
        private CompressWaitDialog m_compressWaitDialog;
        /// <summary>
        /// Created anew by SpellCheckDocument; SpellcheckNextWord and the loop read its token, and
        /// SpellCheckFinished cancels it.
        /// </summary>
        private CancellationTokenSource taskCancellationTokenSource;

        public event EventHandler<WordinfoEventArgsEx> UpdateSuggestionNeeded;
        /// <summary>
        /// Captured at the start of each SpellCheckNextWord call so the finish notification can
        /// report whether the active document changed during the pass.
        /// </summary>
        public IntPtr ActiveDocumentHwnd { get; set; }
        /// <summary>
        /// Guards SpellcheckNextWord against starting while a check is running; cleared in the
        /// finally block of SpellCheckNextWord.
        /// </summary>
        public bool IsRunCheckDocument { get; set; }
        internal SpellCheckMode SpellcheckMode
        {
            get => m_spellcheckMode;
            private set => m_spellcheckMode = value;
        }
        public bool ImmediateExit
        {
            get => m_immediateExit;
            set => m_immediateExit = value;
        }

        /// <summary>
        /// The interface exposes a setter that this class keeps private on its internal property.
        /// </summary>
        SpellCheckMode ISpellCheckService.SpellcheckMode { get => SpellcheckMode; set => SpellcheckMode = value; }

        public DocumentSpellCheckerService(IAppSpellerService spellerService, IAppLanguageProfileService languageProfileService,
                                           IAutofacContainersBridge documentsManager, IApplicationRoutine app)
        {
            this.app = app;
            m_appSpellerService = spellerService;
            m_containersBridge = documentsManager;
            m_appLanguageProfileService = languageProfileService;
            m_spellcheckMode = SpellCheckMode.Default;
            IsRunCheckDocument = false;
        }

        public async Task<bool> SpellCheckDocument(SpellCheckMode mode)
        {
            SpellcheckMode = mode;
            string previousWord = null;
            string previousText = null;
            taskCancellationTokenSource = new CancellationTokenSource();
            // No word has been fetched yet, so the suggestions window is placed using the caret
            // rectangle.
            app.UpdateSuggestionsWindowPositionSync(new WordInfo
            {
                Left = m_containersBridge.CaretPosition.Left,
                Bottom = m_containersBridge.CaretPosition.Bottom,
                Right = m_containersBridge.CaretPosition.Right,
                Top = m_containersBridge.CaretPosition.Top
            }, 400);

            IsRunCheckDocument = true;
            var firstWord = await Task.Run(() =>
            {
                // Progress starts at 1 of 100 on the worker thread; the same callback is passed to
                // the fetch for further updates.
                app.SpellCheckStatusUpdate(1, 100);
                // The flag is true for every mode except Default, and only this first fetch passes
                // the trailing true.
                return m_containersBridge.GetNextWordWrapper(taskCancellationTokenSource.Token,
                                                                 app.SpellCheckStatusUpdate,
                                                                 SpellcheckMode != SpellCheckMode.Default,
                                                                 ref previousWord,
                                                                 out previousText, true);
            });
            // A null first word means there is nothing to check: progress is filled and true is
            // returned, the only true result in the class.
            if (firstWord == null)
            {
                app.SpellCheckStatusUpdate(100, 100);
                app.SpellCheckDocumentFinished(false, false);
                return true;
            }
            // An interrupted fetch reports the pass as finished with its first flag true and
            // returns false.
            if (firstWord?.IsInterrupt == true)
            {
                app.SpellCheckStatusUpdate(100, 100);
                app.SpellCheckDocumentFinished(true, false);
                return false;
            }
            Logger.DebugFormat("SpellCheckDocument started from word: {0} in {1} mode", firstWord, mode);
            // The fetch's previous word and text go along as context, and isFirstTime stays true
            // so the loop checks firstWord as is before fetching more.
            return await SpellCheckNextWord(firstWord, previousText, mode, previousWord);
        }


        /// <summary>
        /// Fire-and-forget: returns at once and the loop's result is not observed. It reads the
        /// token of the source that SpellCheckDocument creates, so a document pass must have been
        /// started first.
        /// </summary>
        public void SpellcheckNextWord()
        {
            if (IsRunCheckDocument)
            {
                return;
            }

            Task.Run(async () =>
            {
                Logger.Debug("SpellcheckNextWord");
                IsRunCheckDocument = true;
                string previousWord = null;
                string previousText = null;

                // Passing isFirstTime false makes the loop skip its own fetch for this word but
                // still apply the interrupt and sentence-end handling to it.
                var nextWord = m_containersBridge?.GetNextWordWrapper(taskCancellationTokenSource.Token,
                                                                     app.SpellCheckStatusUpdate,
                                                                     SpellcheckMode != SpellCheckMode.Default,
                                                                     ref previousWord,
                                                                     out previousText);
                await SpellCheckNextWord(nextWord, previousText, SpellcheckMode, previousWord, false);
            });
        }

        /// <summary>
        /// Checks words until one needs user attention, the text ends, or the pass is cancelled or
        /// interrupted; every path, including exceptions, returns false.
        /// </summary>
        public async Task<bool> SpellCheckNextWord(WordInfo wordToCheck,
                                             string previousText,
                                             SpellCheckMode? mode = null,
                                             string previousWord = null,
                                             bool isFirstTime = true)
        {
            try
            {
                WordInfo curWordInfo = wordToCheck;

                if (mode.HasValue)
                {
                    SpellcheckMode = mode.Value;
                }

                ActiveDocumentHwnd = m_containersBridge?.ActiveDocumentHandler?.Hwnd ?? IntPtr.Zero;

                bool haveErrors = false;
                // Resetting here means only a SpellCheckFinished call made while this loop runs
                // can stop it.
                m_immediateExit = false;
                CultureInfo spellerCultureToUse = null;
                // With isFirstTime true, iteration one checks wordToCheck as given and later
                // iterations fetch; with false, iteration one enters the fetch branch but only
                // flips isFirstTime, so wordToCheck is checked there and fetching starts from
                // iteration two.
                bool firstRun = isFirstTime;
                string compoundWord = null;
                bool compoundingSuggestionsAvailable = false;
                do
                {
                    if (curWordInfo == null)
                    {
                        Logger.Info($"curWordInfo = null after previous");
                        break;
                    }
                    // Cancellation is checked both before and after the fetch because the fetch
                    // can take a long time.
                    if (taskCancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (!firstRun)
                    {
                        if (isFirstTime)
                        {
                            previousWord = null;
                            // previousWord is a ref argument, so it is cleared before each fetch
                            // fills it for the new word.
                            curWordInfo = await Task.Run(() => m_containersBridge.GetNextWordWrapper(taskCancellationTokenSource.Token,
                                                                                                     app.SpellCheckStatusUpdate,
                                                                                                     mode != SpellCheckMode.Default,
                                                                                                     ref previousWord,
                                                                                                     out previousText));

                        }
                        else
                        {
                            isFirstTime = true;
                        }

                        char nextChar = curWordInfo?.NextChar ?? '\0';
                        if (curWordInfo != null)
                        {
                            if (curWordInfo.IsInterrupt)
                            {
                                app.SpellCheckDocumentFinished(true, false);
                                return false;
                            }
                            // In grammar mode a plain word followed by an end-of-sentence
                            // character triggers reading the whole sentence at the cursor; the
                            // setter rebuilds Words from it.
                            if (!curWordInfo.IsSentence
                                && SpellcheckMode == SpellCheckMode.CheckGrammar
                                && m_containersBridge.EndSentenceSymbols.Contains(nextChar))
                            {
                                CurrentSentence = m_containersBridge.GetSentenceAtCursorWrapper();
                            }
                        }
                    }
                    else
                    {
                        firstRun = false;
                    }
                    if (taskCancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (curWordInfo == null)
                    {
                        Logger.Info($"curWordInfo = null");
                        break;
                    }
                    if (curWordInfo.IsSentence)
                    {
                        CurrentSentence = curWordInfo.Text;
                    }

                    // Empty text with no next character is treated as the end of the text: the
                    // loop breaks with the word null and both stop flags false, so no suggestions
                    // are raised and the finish notification is sent below.
                    if (string.IsNullOrEmpty(curWordInfo.Text)
                        && curWordInfo.NextChar == '\0'
                        && !curWordInfo.IsSentence)
                    {
                        m_immediateExit = true;
                        curWordInfo = null;
                        break;
                    }
                    Logger.DebugFormat("Next Wordinfo: {0}", curWordInfo);

                    // A null culture leaves the active provider in use and logs a warning.
                    spellerCultureToUse = GetCultureFromWordInfoLanguage(curWordInfo);

                    ISpellCheckProvider spellcheckProvider = m_appSpellerService.ActiveSpellCheckProvider;
                    if (spellerCultureToUse != null)
                    {
                        spellcheckProvider = m_appSpellerService.GetSpellCheckProvider(spellerCultureToUse);
                    }
                    else
                    {
                        Logger.Warn($"cant get culture for word {curWordInfo.Text} id - {curWordInfo.LanguageId}");
                    }

                    // Sentence items never count as spelling errors; a word has errors when Check
                    // returns any result.
                    haveErrors = !curWordInfo.IsSentence && spellcheckProvider.Check(curWordInfo.Text).Any();
                    // Context for suggestions: previousWord "ice" with previousText "an ice" gives
                    // "an ice"; previousText "cold" keeps "ice" and warns; a null or empty
                    // previousWord falls back to previousText.
                    string previousWordForCompoundWord = previousWord;
                    if (!String.IsNullOrEmpty(previousWord))
                    {
                        if (previousText != null)
                        {
                            if (previousText.Contains(previousWord))
                                previousWordForCompoundWord = previousText;
                            else
                                Logger.Warn($"previousText  '{previousText}'does Not contain previousWord {previousWord}");
                        }
                    }
                    else
                    {
                        Logger.Info($"previousText  '{previousText}' but no previousWord");
                        previousWordForCompoundWord = previousText;
                    }

                    // This first lookup passes no culture; the suggestions shown to the user are
                    // fetched again with the word's culture after the loop.
                    var suggestions = !curWordInfo.IsSentence
                                          ? m_appSpellerService
                                            .GetSuggestionsWithReplacements(curWordInfo.Text?.UpdateUpperCase(previousWordForCompoundWord ?? previousText),
                                                                            null,
                                                                            previousWordForCompoundWord ?? previousText)
                                          : new List<Suggestion>();
                    // COMBINE suggestions stop the loop only in AdvancedSpellCheck mode, and they
                    // do so even for a correctly spelled word.
                    compoundingSuggestionsAvailable = SpellcheckMode == SpellCheckMode.AdvancedSpellCheck
                                                      && suggestions.Any(a => a.LookUpType == LookupType.COMBINE);

                    if (!haveErrors)
                    {
                        if (!curWordInfo.IsSentence && !String.IsNullOrEmpty(curWordInfo.Text))
                        {
                            spellcheckProvider.ActivateWord(curWordInfo.Text);
                        }
                        if (SpellcheckMode == SpellCheckMode.CheckGrammar)
                        {
                            // A sentence is complete when the next character is an end-of-sentence
                            // symbol or the item is itself a sentence.
                            if (m_containersBridge.EndSentenceSymbols.Contains(curWordInfo.NextChar)
                                || curWordInfo.IsSentence)
                            {
                                if (!String.IsNullOrEmpty(CurrentSentence))
                                {
                                    // Homophone detection runs only when every word is
                                    // letters-only and passes the current speller; an empty Words
                                    // array also passes.
                                    if (Words.All(a => (!String.IsNullOrEmpty(a) && a.All(char.IsLetter))
                                                       && !spellcheckProvider.Check(a).Any()))
                                    {
                                        // DetectHomophones returns an empty list, so only the
                                        // provider's results reach the grammar check.
                                        IEnumerable<IDetectionResult> detectorResults = DetectHomophones(CurrentSentence,
                                                                                                         m_containersBridge.SeparatorSymbols.ToCharArray());

                                        // The homophone provider is chosen the same way as the
                                        // speller: by the word's culture, or the active one when
                                        // none was found.
                                        IEnumerable<DetectionResult> homophoneResult = (spellerCultureToUse == null
                                                                                            ? m_appSpellerService.ActiveHomophoneDetectorProvider
                                                                                            : m_appSpellerService.GetHomophoneDetectorProvider(spellerCultureToUse))
                                                                                       .DetectHomophones(CurrentSentence);
                                        var sentenceResult = detectorResults.ToList();
                                        if (homophoneResult != null && homophoneResult.Any())
                                        {
                                            foreach (DetectionResult curDetectionResult in homophoneResult)
                                            {
                                                sentenceResult.Add(new DetectionResultEx(curDetectionResult));
                                            }

                                            // The grammar check is called only when the provider
                                            // found at least one result; a true answer ends this
                                            // call, while false lets the loop go on.
                                            if (app.GramarCheck(CurrentSentence, curWordInfo, sentenceResult))
                                            {
                                                CurrentSentence = null;
                                                return false;
                                            }
                                        }
                                    }

                                    // Words is left unchanged here because the setter returns
                                    // early on null.
                                    CurrentSentence = null;
                                }
                            }
                        }
                    }

                    if (compoundingSuggestionsAvailable)
                    {
                        // Unlike the suggestion context, the compound word keeps the raw previous
                        // word when there is one.
                        compoundWord = previousWord ?? previousText;
                    }

                    if (m_immediateExit)
                    {
                        m_immediateExit = false;
                        return false;
                    }

                } while (!haveErrors && !compoundingSuggestionsAvailable);
                // Recorded on every exit that leaves the loop normally; it is null when the text
                // ended.
                LastCheckedWord = curWordInfo;
                LastPreviousText = previousText;
                if (haveErrors || compoundingSuggestionsAvailable)
                {
                    // The handler is told whether the stop came from compounding suggestions.
                    m_containersBridge.ActiveDocumentHandler.SelectLastActiveWord(compoundingSuggestionsAvailable);
                    string nextWord;
                    if (m_containersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.XML)
                    {
                        // For XML documents the word is read again at the cursor after selection
                        // and replaces the current one only if its text is unchanged; previousText
                        // is overwritten by this call either way.
                        WordInfo updatedWordInfo = m_containersBridge.ActiveDocumentHandler.GetWordAtCursor('\0', out nextWord, out previousText);
                        if (curWordInfo.Text == updatedWordInfo.Text)
                        {
                            curWordInfo = updatedWordInfo;
                        }

                    }

                    Logger.DebugFormat("Word {0} have errors", curWordInfo.Text);

                    if (m_containersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Native)
                    {
                        curWordInfo = m_containersBridge.FixPosition(curWordInfo);
                    }
                    // Context here is previousWord or previousText, not the compound-adjusted text
                    // used inside the loop.
                    var suggestions = m_appSpellerService
                        .GetSuggestionsWithReplacements(curWordInfo.Text?.UpdateUpperCase(previousWord ?? previousText),
                                                        spellerCultureToUse, previousWord ?? previousText);
                    // A correctly spelled word stopped only because of compounding, so only
                    // COMBINE suggestions are offered.
                    if (!haveErrors && SpellcheckMode == SpellCheckMode.AdvancedSpellCheck)
                    {
                        suggestions = suggestions.Where(a => a.LookUpType == LookupType.COMBINE);
                    }

                    WordinfoEventArgsEx wordinfoEventArgsEx = new WordinfoEventArgsEx(curWordInfo, suggestions, compoundWord);
                    // Set before the event so handlers see it; the window is positioned explicitly
                    // right after.
                    curWordInfo.SkipUpdatingPosition = true;
                    UpdateSuggestionNeeded?.Invoke(this, wordinfoEventArgsEx);
                    app.UpdateSuggestionsWindowPositionSync(curWordInfo, 400);

                }

                if (curWordInfo == null)
                {
                    Logger.Debug($"SpellCheckDocumentFinished: curWordInfo = null");

                    // The argument is true when the active document's handle differs from the one
                    // captured at the start of this call.
                    app.SpellCheckDocumentFinished(m_containersBridge?.ActiveDocumentHandler?.Hwnd != ActiveDocumentHwnd);
                }

                return false;
            }
            catch (Exception e)
            {
                Logger.Error("SpellCheckNextWord STOP:", e);
                app.SpellCheckDocumentFinished(true);
                return false;
            }
            finally
            {
                // Runs on every exit, including returns inside the loop and exceptions, so
                // SpellcheckNextWord can start again.
                IsRunCheckDocument = false;
            }
        }

        /// <summary>
        /// Ignores both arguments and returns a new empty list.
        /// </summary>
        private IEnumerable<IDetectionResult> DetectHomophones(string sentence, char[] separaterSymbols)
        {
            var detectionResults = new List<IDetectionResult>();
            return detectionResults;
        }

        /// <summary>
        /// Cancels the token, clears the sentence without touching Words, and sets the exit flag so
        /// a running loop returns at its next check.
        /// </summary>
        public void SpellCheckFinished()
        {
            taskCancellationTokenSource?.Cancel();
            m_currentSentence = null;
            m_immediateExit = true;
        }


        /// <summary>
        /// Treats a positive LanguageId as a culture identifier; an id that cannot make a culture
        /// is logged, and a culture is returned only if some language profile's MainCulture equals
        /// it, otherwise null. A LanguageId of 0 returns null without any lookup.
        /// </summary>
        private CultureInfo GetCultureFromWordInfoLanguage(WordInfo wordInfo)
        {
            CultureInfo spellerCulture = null;
            if (wordInfo.LanguageId > 0)
            {
                try
                {
                    CultureInfo cultureInfo = new CultureInfo(wordInfo.LanguageId);
                    Logger.DebugFormat("Word {0} has culture : {1}", wordInfo.Text, cultureInfo.Name);
                    if (m_appLanguageProfileService.LanguageProfiles.Any(a => a.MainCulture.Equals(cultureInfo)))
                    {
                        spellerCulture = cultureInfo;

                    }
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("Cant create culture for {0}.", wordInfo.LanguageId), e);
                }

            }
            return spellerCulture;
        }

        public WordInfo LastCheckedWord { get; private set; }
        public string LastPreviousText { get; private set; }

        public string CurrentSentence
        {
            get => m_currentSentence;
            set
            {
                m_currentSentence = value;
                if (m_currentSentence == null)
                    return;
                Words = m_currentSentence.Split(m_containersBridge.SeparatorSymbols.ToCharArray()).Where(b => !String.IsNullOrEmpty(b) && b.All(char.IsLetter)).ToArray();
            }
        }

        public string[] Words { get; set; }

        public void Stop()
        {
            // The delegate runs on the dialog's dispatcher thread, so CurrentDispatcher there is
            // that thread's dispatcher; its shutdown is requested before the dialog is closed and
            // the field cleared. With no dialog nothing happens.
            m_compressWaitDialog?.Dispatcher.Invoke(() =>
                                                    {
                                                        Dispatcher.CurrentDispatcher.InvokeShutdown();
                                                        m_compressWaitDialog.Close();
                                                        m_compressWaitDialog = null;
                                                    });
        }

        /// <summary>
        /// Disposal only calls Stop.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
