/*
 * Decides, after each key press, whether to raise a corrections event for an erroneous word, raise
 * a prediction event, or hide or clear the suggestion popup. OnProcessKeyDown is the entry point:
 * it reads the key aloud, syncs the active language profile, spell-checks the word at the caret
 * and, for handler type 0, hands off to OnPostProcess. OnPostProcess and the two ShouldShowPopUp
 * overloads weigh the prediction and correction settings, and return true when the caller should
 * hide or empty the popup. OnDoCorrection takes the same decision from an already-known error flag
 * and key code. Correctly spelled words are fed, on a background task, to the spell provider's
 * word and bigram learning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autofac;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;


namespace Ixrarel.Windows.Common.PredictionCorrection
{
	/// <summary>
	/// Carries one key event into OnProcessKeyDown. All properties are set only by the constructor,
	/// so handlers cannot change the event they receive.
	/// </summary>
	public class PredictionCorrectionEventArgs : EventArgs
	{
		public PredictionCorrectionEventArgs(WordInfo wordInfo, char charPressed, string leftWord, string previousText, int keyValue)
		{
			WordInfo = wordInfo;
			CharPressed = charPressed;
			LeftWord = leftWord;
			KeyValue = keyValue;
			PreviousText = previousText;
		}
		public WordInfo WordInfo { get; private set; }
	    public char CharPressed { get; private set; }
		public string LeftWord { get; private set; }
        public string PreviousText { get; private set; }

		public int KeyValue { get; private set; }
	}
	
    /// <summary>
    /// Payload of OnCorrectionNeeded. Unlike PredictionCorrectionEventArgs it is mutable, and
    /// OnDoCorrection changes Suggestions and IsPredicrionMode after building it.
    /// </summary>
    public class CorrectionsEventArgs : EventArgs
    {
        public string ActiveWord { get; set; }

        public string PreviousText { get; set; }
        
        public Keys LastSymbol { get; set; }

        public WordInfo WordInfo { get; set; }

        public string LeftWord { get; set; }

        public char RealKeyCode { get; set; }

        /// <summary>
        /// True for prediction events (ShouldShowPopUp's prediction overload, and OnDoCorrection on
        /// a space with no errors); false for error-correction events.
        /// </summary>
        public bool IsPredicrionMode { get; set; }

        public bool HasError { get; set; }

        public int KeyValue { get; set; }

        /// <summary>
        /// Null when the prediction overload of ShouldShowPopUp had nothing to fetch; listeners
        /// must allow for that.
        /// </summary>
        public IEnumerable<Suggestion> Suggestions { get; set; }
    }

    /// <summary>
    /// Listeners of OnCorrectionNeeded get every popup request. Methods that return bool give true
    /// for "hide or clear the popup" and false once an event has been raised.
    /// </summary>
    public class PredictionCorrectionService : IPredictionAndSuggestionService
    {
        private ILogger _log = Logger.Logger.Current.Get(typeof(PredictionCorrectionService));
        private ICorrectionAndPredictionSettings _correctionAndPredictionSettings;
        /// <summary>
        /// Checked together with the document manager's sentence-end symbols by
        /// IsEndOrPunctuationSymbol, so ',' ';' and ':' count as word boundaries just like sentence
        /// ends.
        /// </summary>
        private static readonly string PunctuationSymbols = ",;:";
        private IAutofacContainersBridge DocumentManager { get; set; }
        /// <summary>
        /// Set to true by the constructor. When false, OnPostProcess returns true at its later
        /// checks. The check-document branch and the separator branch still run before those
        /// checks, so they can raise events.
        /// </summary>
        public bool Enabled { get; set; }
        private IAppSpellerService _appSpellerService;
        private ILicensingHelper _licensingHelper;
        private IApplicationRoutine _appContainer;
        private IReadingService _readingService;
        private IApplicationRoutine _applicationRoutine;
        private IUserSettings _settings;
        public event EventHandler<CorrectionsEventArgs> OnCorrectionNeeded;

        public PredictionCorrectionService(ICorrectionAndPredictionSettings correctionAndPredictionSettings,
            IAutofacContainersBridge documentManager, IAppSpellerService appSpellerService,
            IApplicationRoutine appContainer, ILicensingHelper licensingHelper, IReadingService readingService,
            IApplicationRoutine applicationRoutine, IUserSettings settings)
        {
            _correctionAndPredictionSettings = correctionAndPredictionSettings;
            _appSpellerService = appSpellerService;
            _settings = settings;
            Enabled = true;
            _licensingHelper = licensingHelper;
            _appContainer = appContainer;
            _readingService = readingService;
            DocumentManager = documentManager;
            _applicationRoutine = applicationRoutine;
        }

        /// <summary>
        /// The sender must be a boxed int, because it is unboxed as the handler type. Only type 0
        /// reaches OnPostProcess; any other value stops after reading and spell-checking, and
        /// leaves the popup as it is.
        /// </summary>
        public void OnProcessKeyDown(object sender, PredictionCorrectionEventArgs e)
        {
            // With no word context nothing is read, synchronized or checked.
            if (e.WordInfo == null) return;

            int handlerType = (int) sender;
            // Only letters are spoken one by one; whole words are read later in
            // ShouldExecutePostProcess.
            if (Char.IsLetter(e.CharPressed))
                _readingService.ReadChar( e.CharPressed);

            // A language id of 0 or less means no language is known, so the active profile is left
            // alone.
            if (e.WordInfo.LanguageId > 0)
            {
                if (char.IsLetter(e.CharPressed) || e.KeyValue.IsNavigateButtons())
                {
                    _log.Debug($"SynchronizeLanguage from char pressed {e.WordInfo.LanguageId}");
                    SynchronizeLanguage(e.WordInfo.LanguageId);
                }
            }
            // Stays true when no document handler is active, so the popup is then hidden or
            // cleared at the end.
            var hidePopupWindow = true;
          
            if (DocumentManager.ActiveDocumentHandler != null)
            { 
                // CheckText
                ISpellingError[] errors = null;
            
                bool shouldBeSkipped;
                // Also yields shouldBeSkipped, which suppresses learning below and is passed on to
                // OnPostProcess as its isDeleteMode flag.
                var word = Utilities.DetectCurrentWord(e.WordInfo.Text, e.CharPressed, e.KeyValue, out shouldBeSkipped);
            
                _log.Debug($"OnProcessKeyDown word '{word}' CharPressed '{e.CharPressed}', next char '{e.WordInfo.NextChar}'");
            
                if (!string.IsNullOrEmpty(word))
                {
                    // The result is materialized once so that Any() can be called repeatedly
                    // without re-running the check.
                    errors = _appSpellerService.ActiveSpellCheckProvider.Check(word).ToArray();
                    // When this returns true it has already hidden the popup, so the method ends
                    // here.
                    if (ShouldExecutePostProcess(e, word, errors))
                        return;
                    // Checking only Symbol Reading
                    if (!errors.Any() && !shouldBeSkipped)
                    {
                        // Learning runs unless whitespace was typed right before a sentence-end or
                        // punctuation symbol. For example, pressing space in "word|." takes the
                        // else branch and hides or empties the popup instead.
                        if (!IsEndOrPunctuationSymbol(e.WordInfo.NextChar) || !char.IsWhiteSpace(e.CharPressed))
                        {
                            if (!e.KeyValue.IsNavigateButtons())
                                DoAddToCurrAndLeftList(e.LeftWord, word);
                        }
                        else
                        {
                            // In follow-caret mode the popup is a separate form that is hidden;
                            // otherwise the suggestion list is emptied.
                            if (_correctionAndPredictionSettings.PredictionFollowCaret)
                            {
                                _appContainer.HideSuggestionForm("OnProcessKeyDown");
                                return;
                            }
                            BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>()
                                .UpdateSuggestions(Enumerable.Empty<Suggestion>());
                            return;
                        }
                    }
                }

                //Check Separator symbols
                if (handlerType == 0)
                {
                    // shouldBeSkipped becomes isDeleteMode, which skips the error-reporting block
                    // in OnPostProcess.
                    hidePopupWindow = OnPostProcess(word, errors, e, _correctionAndPredictionSettings.PredictionEnabled,
                        _correctionAndPredictionSettings.CorrectionType, _correctionAndPredictionSettings.PredictionType, shouldBeSkipped);
                }
                else
                    return;
            }


            
            // Here the popup is cleared rather than left unchanged. In follow-caret mode the form
            // is hidden; otherwise the list is emptied, if the container exists.
            if (hidePopupWindow)
            {
                if (_correctionAndPredictionSettings.PredictionFollowCaret)
                {
                    _appContainer.HideSuggestionForm("OnProcessKeyDown");
                    return;
                }
                var container = BaseApplication.AppComponentContainer;
                if (container == null)
                    return;
                
                container.Resolve<SuggestionsViewModel>().UpdateSuggestions(Enumerable.Empty<Suggestion>());
            }
        }


        /// <summary>
        /// Returns true when the caller should hide or clear the popup, and false after raising
        /// OnCorrectionNeeded. Checks run in a fixed order: check-document mode, separator or
        /// navigation keys, Enabled, error reporting, then prediction. The first match wins.
        /// </summary>
        public bool OnPostProcess(string word, ISpellingError[] errors, PredictionCorrectionEventArgs e,
            bool predictionEnabled, CorrectionMode correctionType, PredictionMode predictionType,
            bool isDeleteMode)
        {
            var wordIsNullOrEmpty = string.IsNullOrEmpty(word);
            var isNavigateButtons = e.KeyValue.IsNavigateButtons();
            var charPressedIsSeparator = IsEndOrPunctuationSymbol(e.CharPressed);

            // errors is null when OnProcessKeyDown had no word to check, so it counts as no
            // errors.
            var anyErrors = errors != null && errors.Any();
            // When word is null the null-conditional passes null as the word. The casing context
            // is the previous text, or the left word when there is none.
            IEnumerable<Suggestion> compoundingSuggestions = _appSpellerService
                .GetSuggestionsWithReplacements(word?.UpdateUpperCase(e.PreviousText ?? e.LeftWord), null, e.LeftWord);

            // If the component container is null, the comparison is against null, which is never
            // AdvancedSpellCheck. School licences without Pluss then still lose BigWord
            // suggestions.
            if ((BaseApplication.AppComponentContainer?.Resolve<SuggestionsViewModel>().CurrentSpellCheckMode !=
                 SpellCheckMode.AdvancedSpellCheck) && _licensingHelper.IsSchool && !_licensingHelper.IsPluss)
                compoundingSuggestions = compoundingSuggestions.Where(a => a.LookUpType != LookupType.BigWord);
            
            // A BigWord suggestion means the word is a run of separate words, so it is treated as
            // an error even when the speller found none.
            var isBigWord = compoundingSuggestions.Any(a => a.LookUpType == LookupType.BigWord);
            //we shound highlight the word in correction mode it it's a longest combination of separate words
            if (isBigWord)
                anyErrors = isBigWord;

            _log.Debug(
                $"Enabled = {Enabled} CorrectionType = {correctionType} PredictionType {predictionType}");
            
            var isCursorOnWord = e.WordInfo.IsCursorOnWord;
            //Check error only
            if (!wordIsNullOrEmpty)
            {
                // In check-document mode an erroneous word is always reported, without casing
                // context from the left word. If the compounding query found nothing, suggestions
                // are fetched again using only the previous text.
                if (BaseApplication.AppComponentContainer != null && 
                    BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode && anyErrors)
                {
                    CorrectionsEventArgs args = new CorrectionsEventArgs
                    {
                        ActiveWord = word,
                        HasError = true,
                        LeftWord = null,
                        PreviousText = e.PreviousText,
                        WordInfo = e.WordInfo,
                        KeyValue = e.KeyValue,
                        RealKeyCode = e.CharPressed,
                        IsPredicrionMode = false,

                        Suggestions = compoundingSuggestions.Any()
                            ? compoundingSuggestions
                            : _appSpellerService.GetSuggestionsWithReplacements(
                                word?.UpdateUpperCase(e.PreviousText), null, e.PreviousText)
                    };
                    OnCorrectionNeeded?.Invoke(this, args);
                    return false;
                }


                // A typed separator decides the popup at once. A navigation key with the caret off
                // a word is handled in the else branch.
                if (!isNavigateButtons)
                {
                    if (charPressedIsSeparator)
                        return ShouldShowPopUp(word, predictionType, correctionType,
                            isNavigateButtons, anyErrors, e);
                }
                else
                {
                    if (e.WordInfo.IsCursorOnWord == false)
                    {
                        // The word is known to be non-empty here, so this reduces to: hide unless
                        // the next char is not a space and there are errors. For example, moving
                        // the caret to just after "teh " returns true.
                        if (!((!wordIsNullOrEmpty && !(e.WordInfo.NextChar == ' ')) && anyErrors))
                            return true;
                        return ShouldShowPopUp(word, predictionType, correctionType, isNavigateButtons, anyErrors, e);
                    }
                }

                // Reached only for plain keys that are not separators, or for navigation keys
                // while the caret is on a word.
                if (Enabled == false)
                    return true;

                // Skipped when DetectCurrentWord flagged the word to be skipped, so deletions
                // raise no error event from this block.
                if (!isDeleteMode)
                {
                    // A IxraRel document with no char and no key value means a resolve request
                    // rather than typing, so an erroneous word is always reported.
                    var shouldResolve = anyErrors && DocumentManager.ActiveDocumentHandler != null && DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.IxraRel && e.CharPressed == 0 && e.KeyValue == 0;
                
                    //We need to resolve word first and then show suggestion.
                    if (((predictionType == PredictionMode.Nothing || anyErrors) &&
                         !((predictionType == PredictionMode.PredictNextWord && correctionType == CorrectionMode.Nothing) && !isNavigateButtons) &&
                         !((predictionType == PredictionMode.Nothing && correctionType == CorrectionMode.Nothing) && !isNavigateButtons)) || 
                        shouldResolve)
                    {
                        _log.DebugFormat("Word \"{0}\" contains errors. [AnyErrors: {1} / CompoundingSuggestions: {2}]",
                            e.WordInfo, anyErrors, isBigWord);
                        // An event is raised only when anyErrors is true. The rest of the
                        // condition is already ruled out by the enclosing test.
                        if (anyErrors ||
                            (!anyErrors && predictionType == PredictionMode.Nothing &&
                             correctionType == CorrectionMode.Nothing && !isNavigateButtons))
                        {
                            // Backticks are turned into apostrophes on the shared WordInfo, so
                            // listeners and later code see the normalized text.
                            if (!string.IsNullOrEmpty(e.WordInfo.Text))
                                e.WordInfo.Text = e.WordInfo.Text.Replace('`', '\'');
                            
                            CorrectionsEventArgs args = new CorrectionsEventArgs
                            {
                                ActiveWord = word,
                                HasError = true,
                                LastSymbol = (Keys) e.CharPressed,
                                LeftWord = e.LeftWord,
                                PreviousText = e.PreviousText,
                                Suggestions = compoundingSuggestions,
                                WordInfo = e.WordInfo,
                                KeyValue = e.KeyValue,
                                RealKeyCode = e.CharPressed
                            };
                            OnCorrectionNeeded?.Invoke(this, args);
                            return false;
                        }
                    }
                }
            }

            // Below this point only the prediction popup is decided, whether or not the word was
            // empty.
            if (Enabled == false)
                return true;

            if (predictionEnabled == false)
            {
                return true;
            }

            _log.DebugFormat("Processing predictions for word {0}. next char = '{1}'", e.WordInfo,
                e.WordInfo.NextChar);

            //Check predictions
            if (e.KeyValue == 32 && IsEndOrPunctuationSymbol(e.WordInfo.NextChar))
            {
                // A space typed before a sentence-end or punctuation symbol never shows
                // predictions.
                return true;
            }

            // Hides in three cases: no prediction with the caret off a word; next-word prediction
            // with visual-only correction and an error; no prediction with a non-empty word and a
            // non-navigation key.
            if ((((predictionType == PredictionMode.Nothing)) && (!isCursorOnWord)) ||
                (((predictionType == PredictionMode.PredictNextWord) && correctionType == CorrectionMode.VisualIndication) && anyErrors) ||
                    (((predictionType == PredictionMode.Nothing) && (!wordIsNullOrEmpty) && !isNavigateButtons)))
            {
                return true;
            }

            // Every remaining case raises a prediction event, since that overload always returns
            // false.
            return ShouldShowPopUp(predictionType, e.WordInfo, e.LeftWord, e.PreviousText,
                e.CharPressed, e.KeyValue);

        }

        /// <summary>
        /// Used for separator and navigation keys. Returns true (hide) for the listed mode
        /// combinations; otherwise it raises an error event with fresh suggestions and returns
        /// false.
        /// </summary>
        private bool ShouldShowPopUp(string word, PredictionMode predictionType, CorrectionMode correctionMode,
            bool isNavigateButtons, bool anyErrors, PredictionCorrectionEventArgs e)
        {
            // For example, PredictNextWord with no errors matches the first clause and hides.
            // Nothing with SuggestCorrection and an error matches none of the clauses, so an event
            // is raised.
            if ((predictionType != PredictionMode.Nothing && anyErrors == false) ||
                (predictionType == PredictionMode.Nothing && correctionMode == CorrectionMode.SuggestCorrection &&
                 anyErrors == false) ||
                (predictionType == PredictionMode.PredictNextWord && correctionMode == CorrectionMode.Nothing &&
                 isNavigateButtons == false) ||
                (predictionType == PredictionMode.Nothing && correctionMode == CorrectionMode.Nothing &&
                 isNavigateButtons == false))
            {
                return true;
            }

            // The casing context order here is left word first, then previous text. OnPostProcess
            // uses the reverse order.
            var suggestions = _appSpellerService.GetSuggestionsWithReplacements(word?.UpdateUpperCase(e.LeftWord ?? e.PreviousText), null, e.LeftWord);
            CorrectionsEventArgs args = new CorrectionsEventArgs
            {
                ActiveWord = word,
                HasError = true,
                LastSymbol = (Keys) e.CharPressed,
                LeftWord = e.LeftWord,
                PreviousText = e.PreviousText,
                Suggestions = suggestions,
                WordInfo = e.WordInfo,
                KeyValue = e.KeyValue,
                RealKeyCode = e.CharPressed
            };
            OnCorrectionNeeded?.Invoke(this, args);
            return false;
        }

        /// <summary>
        /// Returns true only after it has hidden the popup, telling OnProcessKeyDown to stop. The
        /// word is read aloud in every case except whitespace typed before a sentence-end or
        /// punctuation symbol.
        /// </summary>
        private bool ShouldExecutePostProcess(PredictionCorrectionEventArgs e, string word, ISpellingError[] errors)
        {
            // Enter (13) always reads the word, even when it would otherwise be excluded.
            if (!(IsEndOrPunctuationSymbol(e.WordInfo.NextChar) && char.IsWhiteSpace(e.CharPressed)) || e.KeyValue == 13)
            {
                var charPressed = e.CharPressed;
                // The Enter key value is mapped to a carriage return so the reader gets a
                // character for it.
                if (e.KeyValue == 13)
                    charPressed = '\r';
                
                // errors must not be null; OnProcessKeyDown only calls this after running the
                // spell check. The last argument is true when the word had no spelling errors.
                _readingService.ReadText(word, charPressed, !errors.Any());
                // Backspace (8) is excluded, so deleting never hides the popup here.
                if (!e.WordInfo.IsCursorOnWord && !IsEndOrPunctuationSymbol(e.WordInfo.NextChar) &&
                    e.KeyValue.IsNavigateButtons() && e.KeyValue != 8)
                {
                    _appContainer.HideSuggestionForm("ReadWordAndShouldHide");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the popup decision from a given error flag and key code rather than from a fresh
        /// check. Correctly spelled words are always learned. After that the popup is hidden, or an
        /// event is raised, depending on the prediction and correction settings.
        /// </summary>
        public void OnDoCorrection(bool hasErrors, string currentWord, string previousWord, int keyPressed)
        {
            // NextChar '\0' is never a space, so next-char tests in listeners see no following
            // character.
            var wordInfo = new WordInfo
            {
                Text = currentWord,
                NextChar = '\0'
            };
            // A space (32) with no errors marks the event as a prediction.
            CorrectionsEventArgs args = new CorrectionsEventArgs
            {
                ActiveWord = currentWord,
                HasError = hasErrors,
                LastSymbol = (Keys) keyPressed,
                LeftWord = null,
                PreviousText = previousWord,
                WordInfo = wordInfo,
                KeyValue = keyPressed,
                RealKeyCode = (char) keyPressed,
                IsPredicrionMode = keyPressed == 32 && hasErrors == false
            };
            _log.Debug(
                $"OnDoCorrection {currentWord} hasErrors {hasErrors} keyPressed {keyPressed}");


            // The prediction and correction modes are read from the user settings here, not from
            // the injected correction settings.
            if (hasErrors)
            {
                // In prediction-only mode, with correction off, errors are not surfaced while
                // typing, unless check-document mode is on or a navigation key was pressed.
                if (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode == false && _settings.CorrectionAndPredictionSettings.PredictionType != PredictionMode.Nothing && 
                    _settings.CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.Nothing && keyPressed.IsNavigateButtons() == false)
                    return;
               
                args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                OnCorrectionNeeded?.Invoke(this, args);
            }
            else
            {
                // Runs before the check-document early return, so words are learned in every mode.
                DoAddToCurrAndLeftList(previousWord, currentWord);
                if (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                    return;

                // Key 0 means no key was pressed, and the popup is simply hidden.
                if (keyPressed == 0)
                {
                    _log.Debug("keyPressed == 0 so HideSuggestionForm");
                    _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                }
                else if (_settings.CorrectionAndPredictionSettings.PredictionEnabled)
                {
                    // For navigation keys other than Delete (46) and Backspace (8), the next word
                    // is predicted.
                    if (keyPressed.IsNavigateButtons() && keyPressed != 46 && keyPressed != 8)
                    {
                        // args.WordInfo is this same object, so listeners see empty text while
                        // ActiveWord still holds currentWord.
                        wordInfo.Text = string.Empty;
                        args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                        OnCorrectionNeeded?.Invoke(this, args);
                    }
                    else if (_settings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.Nothing)
                    {
                        if (_settings.CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.SuggestCorrection)
                        {
                            // With no prediction and SuggestCorrection mode, a space or separator
                            // closes the popup. Other keys raise a prediction-style event.
                            if ((keyPressed == 32) || DocumentManager.SeparatorSymbols.Contains((char) keyPressed))
                            {
                                _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                            }
                            else
                            {
                                args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                                args.IsPredicrionMode = true;
                                OnCorrectionNeeded?.Invoke(this, args);
                            }
                        }
                        else
                        {
                            args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                            OnCorrectionNeeded?.Invoke(this, args);
                        }
                    }
                    else if (_settings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictNextWord)
                    {
                        if (_settings.CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.Nothing)
                        {
                            // Unlike the other branches, space is not tested explicitly here.
                            // Space only hides the popup if it is in the separator set.
                            if (DocumentManager.SeparatorSymbols.Contains((char) keyPressed))
                            {
                                _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                            }
                            else
                            {
                                args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                                OnCorrectionNeeded?.Invoke(this, args);
                            }
                        }
                        else
                        {
                            if (DocumentManager.SeparatorSymbols.Contains((char) keyPressed) || keyPressed == 32)
                            {
                                _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                            }
                            else
                            {
                                args.Suggestions = _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                                OnCorrectionNeeded?.Invoke(this, args);
                            }
                        }
                    }
                    else
                    {
                        // For any other prediction type the popup is hidden first. An event then
                        // reopens it, unless the key is a separator or a space.
                        _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                        if (DocumentManager.SeparatorSymbols.Contains((char) keyPressed) || keyPressed == 32)
                        {
                            return;
                        }
                        args.Suggestions =  _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                        OnCorrectionNeeded?.Invoke(this, args);
                    }
                }
                else
                {
                    // Even with prediction disabled, a space or separator in no-prediction
                    // SuggestCorrection mode raises an event after the hide.
                    _log.Debug("Prediction is disabled so HideSuggestionForm");
                    _applicationRoutine.HideSuggestionForm("OnDoCorrection");
                    //Check Separator symbols
                    if (_settings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.Nothing &&
                        _settings.CorrectionAndPredictionSettings.CorrectionType ==
                        CorrectionMode.SuggestCorrection)
                    {
                        if (DocumentManager.SeparatorSymbols.Contains((char) keyPressed) || keyPressed == 32)
                        {
                            args.Suggestions =  _appSpellerService.GetSuggestionsWithReplacements(currentWord?.UpdateUpperCase(previousWord), null, previousWord);
                            OnCorrectionNeeded?.Invoke(this, args);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The key value or character is compared as a char. Sentence-end symbols come from the
        /// document manager, and ',', ';' and ':' are added here.
        /// </summary>
        private bool IsEndOrPunctuationSymbol(char symbol)
        {
            return DocumentManager.EndSentenceSymbols.Contains(symbol) ||
                   PunctuationSymbols.Contains(symbol);
        }

        /// <summary>
        /// Switches the active language profile to match a Windows language id. Profiles are
        /// matched by three-letter ISO language name, so regional variants such as en-US and en-GB
        /// pick the same profile. If no profile matches, nothing changes.
        /// </summary>
        public void SynchronizeLanguage(int languageId)
        {
            try
            {
                // The id is treated as a culture identifier. An unknown id throws, and the catch
                // below logs it and swallows it.
                var culture = new CultureInfo(languageId);
                if (!_appContainer.ActiveLanguageProfile.MainCulture.Equals(culture))
                {
                    // The first matching profile wins when several share a language.
                    var changeProfile =
                        _appContainer.UserSettings.LanguageProfiles.FirstOrDefault(a =>
                            a.MainCulture.ThreeLetterISOLanguageName == culture.ThreeLetterISOLanguageName);

                    if (changeProfile != null)
                    {
                        _appContainer.ActiveLanguageProfile = changeProfile;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(SynchronizeLanguage), ex);
            }
        }

        /// <summary>
        /// Prediction popup request. It always raises OnCorrectionNeeded with HasError false and
        /// returns false. It can change the caller's WordInfo and the key code it reports.
        /// </summary>
        private bool ShouldShowPopUp(PredictionMode predictionType, WordInfo wordInfo, string leftWord,
            string previousText, char charPressed, int keyCode)
        {
            IEnumerable<Suggestion> suggestions = null;
            // Delete (46) with a space after the caret: the word becomes previousText and the
            // active text is cleared. Next-word suggestions are then fetched for the empty word;
            // in all other cases suggestions stay null.
            if (wordInfo.NextChar == ' ' && keyCode == 46)
            {
                previousText = wordInfo.Text;
                wordInfo.Text = "";
                suggestions = _appSpellerService
                    .GetSuggestionsWithReplacements(wordInfo.Text?.UpdateUpperCase(leftWord ?? previousText), null, previousText).ToArray();
            }

            if (wordInfo.IsCursorOnWord == false)
            {
                if (keyCode.IsNavigateButtons() || keyCode == 32)
                {
                    if (wordInfo.NextChar == ' ' && keyCode != 8 && keyCode != 46)
                    {
                        // With the caret off a word and a space following it, navigation keys are
                        // reported as a space (32) so listeners treat them as a word boundary.
                        // Backspace and Delete are kept as they are.
                        keyCode = 32;
                    }
                }
            }

            if (string.IsNullOrEmpty(wordInfo.Text) == false)
                wordInfo.Text = wordInfo.Text.Replace('`', '\'');
                    
            CorrectionsEventArgs args = new CorrectionsEventArgs
            {
                WordInfo = wordInfo,
                IsPredicrionMode = true,

                RealKeyCode = charPressed,
                ActiveWord = wordInfo.Text,
                LeftWord = leftWord,
                PreviousText = previousText,
                Suggestions = suggestions,
                KeyValue = keyCode,
                HasError = false
            };

            OnCorrectionNeeded?.Invoke(this, args);
            return false;
        }

        /// <summary>
        /// Feeds a correctly spelled word, and its predecessor, to the provider's learning. Invalid
        /// or null words are ignored before any task starts.
        /// </summary>
        private void DoAddToCurrAndLeftList(string leftWord, string word)
        {
            if (word == null || !Utilities.IsValidWord(word))
                return;

            // Runs without being awaited, so callers continue at once. The active provider is read
            // when the task runs, and both calls cast it to ISortingDynamicsHandler.
            Task.Run(() =>
            {
                // The bigram is learned only when the left word is valid and has no spelling
                // errors. The current word is learned either way.
                if (!string.IsNullOrEmpty(leftWord) && Ixrarel.Windows.Common.Helpers.Utilities.IsValidWord(leftWord) &&
                    !_appSpellerService.ActiveSpellCheckProvider.Check(leftWord).Any())
                {
                    ((ISortingDynamicsHandler)_appSpellerService.ActiveSpellCheckProvider).ActivateBigram(leftWord, word);
                    _log.Debug("Activating bigram: '" + leftWord + " " + word + "'");
                }

                _log.DebugFormat("Activating word {0}.", word);
                ((ISortingDynamicsHandler)_appSpellerService.ActiveSpellCheckProvider).ActivateWord(word);
            });
        }
    }
}
