/*
 * Implements the input-driven features of the application: word prediction and correction while
 * typing, reading text found under the mouse, the dictionary window and OCR scanning. Key presses
 * enter through ProcessKeydown, which works out the typed character and the word at the cursor and
 * queues the work for the prediction service. UpdatePrediction turns a word and its surrounding
 * text into a prefix and a left context, asks the active spell-check provider for predictions or
 * suggestions, and pushes the result to the SuggestionsViewModel on the UI thread. The two Google
 * Doc methods subscribe a one-shot handler to AppJsonService.OnTextRecived before broadcasting a
 * getText command, so the reply arrives later through that event. The dictionary window is kept in
 * _dictionaryWindow, created on first use and cleared when it closes. OCR runs in a fixed order:
 * check the culture, capture and crop, write a "_Recognized.bmp" beside the capture, then run
 * CloudOcr on that path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Autofac;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Dictionary.UI;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Ocr;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.UI.Controls.Dialogs;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.API;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Settings;
using Ixrarel.WindowsAPI;
using Microsoft.Win32;

using Localization = Ixrarel.Windows.Common.Localization;

using DocumentHandlerType = Ixrarel.Windows.Interop.Documents.DocumentHandlerType;
using KeyEventArgs = Ixrarel.Windows.Interop.HookListeners.Events.KeyEventArgs;


namespace Ixrarel.Windows.Common.CommonHelpers
{
    using static SplashScreenHelper;
    public abstract partial class BaseApplication : System.Windows.Application, IApplicationRoutine, IAppLanguageProfileService
    {
        /// <summary>
        /// Returns as soon as the broadcast is sent, and the selected text is handled later in the
        /// event handler. The handler detaches itself after the first reply, so each call handles
        /// one response. An empty reply is dropped without opening the editor or starting a
        /// reading.
        /// </summary>
        public void GoogleDocPerformShowEditorOrSaveToMp3()
        {
            string selectedText = string.Empty;
            AppJsonService.TextRecivedHandler handler = null;
            // The handler is set to null first and assigned afterwards so that the lambda can
            // refer to itself when it removes itself from the event.
            handler = text =>
            {
                selectedText = text;

                if (selectedText != string.Empty)
                {
                    ShowEditorOrSaveToMp3(selectedText);

                }

                AppJsonService.OnTextRecived -= handler;
            };

            // Subscribing before the broadcast means a reply that arrives at once is still caught.
            AppJsonService.OnTextRecived += handler;


            // Get selected text from OnNet
            AppComponentContainer.Resolve<IMessageBroadcaster>()
                .Broadcast("{command:'getText'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
        }


        /// <summary>
        /// Shows the editor or save to mp3.
        /// </summary>
        /// <param name="text">The text.</param>
        public void ShowEditorOrSaveToMp3(string text, bool skipClipboard = false)
        {
            // The editor licence picks the path: with it, the text opens in the text-control
            // editor; without it, the text is read into a file in the main culture of the active
            // language profile. skipClipboard only affects the editor path.
            if (AppComponentContainer.Resolve<ILicensingHelper>().IsEditorEnabled)
            {
                TXTextControlDocument.Show(text, skipClipboard);
            }
            else
            {
                AppComponentContainer.Resolve<IReadingService>().ReadToFile(ActiveLanguageProfile.MainCulture, text);
            }
        }




        /// <summary>
        /// Works out a prefix (the part of a word still being typed) and a left context (the text
        /// before it), queries the active spell-check provider, and hands the list to the
        /// SuggestionsViewModel through Dispatcher.Invoke so that the view model is updated on the
        /// UI thread. Both ProcessKeydown's queued work and UpdatePredictionAfterInsertWord lead
        /// here.
        /// </summary>
        public void UpdatePrediction(object sender, PredictionEventArgs e)
        {
            if (!UserSettings.CorrectionAndPredictionSettings.PredictionEnabled)
            {

                logger.Debug("HideSuggestionForm UpdatePrediction !PredictionEnabled");

                // With prediction disabled, the window stays open only when this event comes from
                // turning prediction on while the window is showing corrections. In every other
                // case it is hidden.
                if (e.IsPredictionTurnedOn && AppComponentContainer.Resolve<SuggestionsViewModel>().CurrentVisibilityMode == VisibilityMode.Correction)
                {
                    /* no hide the suggestion window*/

                }
                else
                {
                    HideSuggestionForm();
                }


                return;
            }

            string leftContext = e.PreviousText;
            WordInfo wordAtCursor = e.WordInfo;
            if (!e.IsValidWords)
            {
                string allString;
                wordAtCursor = DocumentManager.GetWordAtCursor('\uFFFF', out leftContext, out allString);
                if (!string.IsNullOrEmpty(allString))
                {
                    leftContext = allString;
                }
            }

            // With neither a word nor any context, there is nothing to predict from.
            if (wordAtCursor == null && leftContext == null)
            {
                return;
            }

            if (e.IsPredictionTurnedOn && wordAtCursor != null)
            {
                // Turning prediction on involves no real keystroke, so a key is made up: the
                // character after the word, or the word's own last character when the next
                // character is NUL or a carriage return. For example, "hello" followed by a space
                // gives ' ', and "hello" at the end of the text gives 'o'.
                e.Key = wordAtCursor.NextChar == 0 || wordAtCursor.NextChar == '\r' ? wordAtCursor.Text.Last() : wordAtCursor.NextChar;
            }
            logger.Debug($"wordAtCursor {wordAtCursor?.Text} NextChar ={wordAtCursor?.NextChar} e.Key = {e.Key} IsCursorOnWord {wordAtCursor?.IsCursorOnWord}");

            var prefix = string.Empty;
            // From here leftContext is never null.
            leftContext = leftContext ?? string.Empty;

            if (wordAtCursor != null)
            {

                // Backspace with a space right after the word needs the raw text at the cursor to
                // tell whether the caret sits after a space or still inside the word.
                if (e.Key == (char)Keys.Back && wordAtCursor.NextChar == ' ')
                {
                    /**************************************************+
                     * [prefix|]<space>
                     * prefix && cursor is after <space>
                     * ->
                     *      Suggestion for next word -  leftContext+" "+prefix (if wordAtCursor.IsCursorOnWord = false)
                     *      Suggestion to correct prefix - special processing 
                     * ************************************************/
                    string textAtCursor = string.Empty;
                    string leftTextAtCursor = string.Empty;

                    try
                    {
                        DocumentManager.GetTextAtCursor(ref textAtCursor, ref leftTextAtCursor);
                        // A trailing space means the word is finished. In PredictThisWordOnly mode
                        // the window is hidden; otherwise the word joins the context and the
                        // prefix stays empty. An exception while reading is logged, the prefix
                        // stays empty and processing continues.
                        if (textAtCursor.Length > 0 && textAtCursor.Last() == ' ')
                        {
                            // Previuos char is <space>
                            if (UserSettings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictThisWordOnly)
                            {
                                // current mode is predict only curent word
                                logger.Debug("HideSuggestionForm UpdatePrediction PredictionMode.PredictThisWordOnly");
                                HideSuggestionForm();
                                return;
                            }

                            // current mode is predict next word
                            leftContext = $"{leftContext} {wordAtCursor.Text}";
                        }
                        else
                        {
                            prefix = wordAtCursor.Text ?? "";
                        }

                    }
                    catch (Exception ex)
                    {
                        logger.Error("GetTextAtCursor", ex);
                    }
                }

                /*-------------------------------------------------
                 * Not correcting previous word, or wordAtCursor not empty 
                 * Forward processing
                 * ------------------------------------------------*/
                else if (Utilities.IsNextWordPrediction(e.Key, wordAtCursor.Text, wordAtCursor.NextChar) && !wordAtCursor.IsCursorOnWord)
                {
                    leftContext = $"{leftContext} {wordAtCursor.Text}";
                }
                else
                {
                    // The word is still being typed, so it is the prefix to complete.
                    prefix = wordAtCursor.Text ?? "";
                }
            }
            else
            {
                // Without a word at the cursor, the context itself is used as the prefix with an
                // empty context. Empty context ends the update here.
                if (string.IsNullOrEmpty(leftContext))
                {
                    return;
                }

                prefix = leftContext;
                leftContext = string.Empty;
            }

            // Prediction being turned on with the cursor inside a word makes that word the prefix.
            // If the view is in Correction mode, spelling suggestions are fetched instead of
            // predictions, and the method ends after showing them.
            if (e.IsPredictionTurnedOn && wordAtCursor?.IsCursorOnWord == true)
            {
                prefix = wordAtCursor.Text;

                if (AppComponentContainer.Resolve<SuggestionsViewModel>().CurrentVisibilityMode == VisibilityMode.Correction)
                {
                    var suggestions = AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider
                        .GetSuggestions(prefix, leftContext, null).ToList();

                    // The list is passed by reference, so the helper may replace it and not only
                    // edit it.
                    AppSpellerService.FixSuggestionsUppercase(prefix, ref suggestions);

                    Current.Dispatcher.Invoke(() => AppComponentContainer.Resolve<SuggestionsViewModel>()
                                                         .UpdateSuggestions(suggestions));

                    return;
                }
            }


            logger.Debug($"predictions for prefix: '{prefix}' leftContext = '{leftContext}'");


            // The prefix goes through Utilities.UpdateUpperCase with the context before the
            // provider is queried.
            var predictions = AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider
                .GetPredictions(prefix == null ? null : Utilities.UpdateUpperCase(prefix, leftContext), leftContext).SuggestionList.ToList();

            AppSpellerService.FixSuggestionsUppercase(prefix, ref predictions);

            logger.Debug($"predictions for prefix: '{prefix}' are = '{predictions.Count}'");

            // An empty result with the follow-caret setting hides the window unless the event's
            // original word data says the cursor is on a word. In that case an empty list is
            // pushed instead. This check uses e.WordInfo, not the word that may have been read
            // again above.
            if (!predictions.Any() && UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                // No predictions - Do not display the window - follow cursor
                if (!(e.WordInfo?.IsCursorOnWord ?? false))
                {
                    HideSuggestionForm();
                    return;
                }
            }

            System.Windows.Application.Current.Dispatcher.Invoke(() => AppComponentContainer.Resolve<SuggestionsViewModel>().UpdateSuggestions(predictions));
        }
        /// <summary>
        /// Runs after a word has been put into the document. The window is always hidden first.
        /// Only the next-word modes go on to read the word at the cursor, with charAfterWord as the
        /// typed character. A following space, with the cursor outside the word, leads to
        /// UpdatePrediction with a made-up space key and the prediction-on flag set.
        /// </summary>
        public void UpdatePredictionAfterInsertWord(string word, char charAfterWord = '\0')
        {
            logger.Debug($"UpdatePredictionAfterInsertWord for word {word}");
            if (UserSettings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictThisWordOnly)
            {
                HideSuggestionForm();
                return;
            }

            if (UserSettings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.Nothing)
            {
                HideSuggestionForm();
                return;
            }

            HideSuggestionForm();
            var wordInfo = DocumentManager.GetWordAtCursor(charAfterWord, out string textAfterCursor, out string allText);
            if (wordInfo == null)
            {
                // In Outlook mail the suggestion list is also emptied, not only hidden.
                if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OutlookMail)
                {
                    AppComponentContainer.Resolve<SuggestionsViewModel>().UpdateSuggestions(Enumerable.Empty<Suggestion>());
                }

                return;
            }

            if (wordInfo.IsCursorOnWord)
            {
                HideSuggestionForm();
                return;
            }

            if (wordInfo.NextChar == ' ')
            {
                UpdatePrediction(null, new PredictionEventArgs(' ', true, wordInfo, allText));
            }
        }

        /// <summary>
        /// Maps the active window's client rectangle to screen coordinates by converting both
        /// corners with ClientToScreen, then tests the point. For example, an 800×600 client area
        /// placed at screen (100,50) contains (150,70). Rectangle.Contains leaves out the right and
        /// bottom edges.
        /// </summary>
        protected static bool IsInsideActiveWindow(System.Drawing.Point point)
        {
            if (BaseApplication.DocumentManager.ActiveDocumentHandler == null)
            {
                return false;
            }

            Ixrarel.WindowsAPI.RECT rt = new Ixrarel.WindowsAPI.RECT();
            NativeMethods.GetClientRect(BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd, ref rt);
            POINT upLeft = new POINT(rt.left, rt.top);
            POINT down_Right = new POINT(rt.right, rt.bottom);
            NativeMethods.ClientToScreen(BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd, ref upLeft);
            NativeMethods.ClientToScreen(BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd, ref down_Right);
            var windowRectangle = new Rectangle(upLeft, new System.Drawing.Size(down_Right.x - upLeft.x, down_Right.y - upLeft.y));
            return windowRectangle.Contains(point);
        }


        /// <summary>
        /// Used as a callback by ScreenReader.GetAndReadText. It returns false when there is no
        /// active document or hwnd is not its window. For a web browser it returns false only when
        /// every entry is "none". Every other document type returns true. In the Outlook branch,
        /// text must have at least three entries whenever text[2] is checked, and four when the
        /// insert-label case reads text[3].
        /// </summary>
        protected virtual bool IsUseActiveDocument(string[] text, IntPtr hwnd)
        {
            logger.Debug($"IsUseActiveDocument {BaseApplication.DocumentManager.ActiveDocumentHandler}");

            if (BaseApplication.DocumentManager.ActiveDocumentHandler != null)
            {
                logger.Debug($"IsUseActiveDocument {BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd} hwnd {hwnd}");
                if (BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd == hwnd)
                {

                    if (BaseApplication.DocumentManager.DocumentType == DocumentHandlerType.WebBrowser)
                    {
                        if (text.All(s => s == "none"))
                        {
                            // ignore Chrome text in Address line
                            return false;
                        }

                        return true;
                    }

                    if (BaseApplication.DocumentManager.DocumentType == DocumentHandlerType.Outlook)
                    {
                        if (text.All(s => s == "text" || s == string.Empty))
                        {
                            // don't know why but Outlook composition mode always return part text from hint Text box 
                            return true;
                        }
                        else if ((text[2] == "Insert" || text[2] == "Sett inn"))
                        {
                            // Other laguage  pack
                            if (text[0] == string.Empty && text[1] == string.Empty && text[3] == string.Empty)
                            {
                                // When the other entries are empty and entry 2 is one of the two
                                // insert labels, entry 2 is replaced in the caller's own array
                                // with the editor's text under the cursor point, read on the UI
                                // thread, and false is returned.
                                var textFromUnderPoint = Current.Dispatcher.Invoke(() => TXTextControlDocument.GetTextUnderCursorPoint());
                                text[2] = (string)textFromUnderPoint;
                                return false;
                            }
                        }

                        if (text.Any(s => s == "search"))
                        {
                            return false;
                        }

                        return true;
                    }

                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Runs only with the read-from-screen setting on. If the screen reader does not take the
        /// double-click, the text under the cursor position is fetched from the document manager.
        /// For Google Doc, an empty result falls back to the screen reader's entries joined with
        /// spaces, but only when one of them is "text". Reading happens on the UI thread and is
        /// skipped for empty text.
        /// </summary>
        protected void OnMouseDoubleClick(object sender, EventArgs e)
        {
            if (UserSettings.SpeechSettings.ReadFromScreen)
            {
                if (!AppComponentContainer.Resolve<ScreenReader>().GetAndReadText(IsUseActiveDocument, SpeakChanged, out string[] text))
                {
                    POINT point = new POINT(0, 0);
                    NativeMethods.GetCursorPos(ref point);

                    var textToRead = DocumentManager.GetTextWithMetadataUnderPoint(point, true);
                    logger.DebugFormat("OnKeyUp ReadSelectedText: {0} {1}", textToRead, point.x);

                    if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.GoogleDoc && string.IsNullOrEmpty(textToRead))
                    {
                        if (text.Any(s => s == "text"))
                        {
                            textToRead = string.Join(" ", text);
                        }
                    }

                    Current.Dispatcher.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(textToRead))
                        {
                            AppComponentContainer.Resolve<IReadingService>().ReadFromScreen(
                                ActiveLanguageProfile.MainCulture,
                                textToRead);
                        }
                    });

                }
            }
        }

        /// <summary>
        /// Ignores keys while a WPF TextBox in this application has focus, as well as Shift, Ctrl
        /// and Alt pressed on their own. Other keys are resolved to a character and the word at the
        /// cursor before the prediction service is involved.
        /// </summary>
        public void ProcessKeydown(KeyEventArgsExt e)
        {

            if (ReturnIfEditBox() || e == null)
            {
                return;
            }

            var virtualKey = e.KeyValue;
            Keys keyCode = e.KeyCode;
            var bShift = e.Shift;

            var charPressed = e.UnicodeChar;


            // Ignore not printed keys
            if (keyCode == Keys.LShiftKey || keyCode == Keys.RShiftKey) // SHIFT key
            {
                return;
            }

            if (keyCode == Keys.LControlKey || keyCode == Keys.RControlKey)    // CTRL key
            {
                return;
            }

            if (keyCode == Keys.LMenu || keyCode == Keys.RMenu)    // ALT key
            {
                return;
            }

            char virtualCharPressed = '\0';
            char keyCodeCharPressed = '\0';

            charPressed =
                    charPressed == default(char) && Utilities.IsNavigateButtons(virtualKey)
                    ? '\uFFFF'
                    : (keyCodeCharPressed = Utilities.GetCharFromKeyCode(keyCode, e.KeyData, bShift)) != default(char)
                    ? keyCodeCharPressed
                    : (virtualCharPressed = Utilities.GetCharFromKey(virtualKey, e.KbdStateBytes)) != default(char)
                    ? virtualCharPressed
                    : charPressed;

            var wordInfo = DocumentManager.GetWordAtCursor(charPressed, out string textAfterCursor, out string allText);

            logger.Debug($"charPressed '{charPressed}' virtualCharPressed '{virtualCharPressed}' keyCode '{keyCode}' ");

            // With no word and no text after the cursor, the window is hidden unless the whole
            // document is being checked. In Outlook mail, navigation keys and letters leave it as
            // it is.
            if (Utilities.IsAllowProcessWordinfo(charPressed, virtualKey))
            {

                if (wordInfo == null && string.IsNullOrEmpty(textAfterCursor))
                {
                    if (!AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                    {
                        if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OutlookMail)
                        {
                            if (Utilities.IsNavigateButtons(virtualKey))
                                return;

                            if (char.IsLetter(charPressed))
                                return;
                        }

                        HideSuggestionForm();
                        return;
                    }
                }
                else if (wordInfo != null && wordInfo.CursorIndex > wordInfo.Text.Length + 1 && wordInfo.NextChar == ' ')
                {
                    // The cursor has moved more than one position past the word's end with a space
                    // next, so the word no longer applies. For example, "cat" (length 3) with
                    // CursorIndex 5 is past 4.
                    HideSuggestionForm();
                    return;
                }

                // The work is not done in this method. It is queued on queueProcessor together
                // with the service's OnProcessKeyDown, so it runs later in queue order.
                Action<object, PredictionCorrectionEventArgs> eventFunc =
                    AppComponentContainer.Resolve<IPredictionAndSuggestionService>().OnProcessKeyDown;

                queueProcessor.Add(
                        new EventData(
                            eventFunc,
                            new PredictionCorrectionEventArgs(wordInfo, charPressed, textAfterCursor, allText, virtualKey)
                            ));
            }
            else if (wordInfo == null)
            {

                // A key that is not processed, with no word at the cursor, hides the window.
                HideSuggestionForm();
                return;
            }
        }

        /// <summary>
        /// Reads the focused element on the UI thread and waits for it, then sleeps 30 ms on every
        /// call, whatever the result. It returns true and hides the window when keyboard focus is
        /// in a WPF TextBox.
        /// </summary>
        bool ReturnIfEditBox()
        {
            IInputElement element = null;
            Current?.Dispatcher?.Invoke(() =>
            {
                element = Keyboard.FocusedElement;
            });
            Thread.Sleep(30);
            if (element != null && element is System.Windows.Controls.TextBox)
            {
                HideSuggestionForm();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets gramarCheckProcess and switches the view model into document check. For Outlook
        /// mail it only updates the status, posts an analytics event and returns false without
        /// running the spell-check service. For other documents, live document spellcheck is turned
        /// off before the service runs, and the service's result is returned.
        /// </summary>
        public virtual async Task<bool> SpellCheckDocument(SpellCheckMode mode)
        {
            gramarCheckProcess = mode == SpellCheckMode.CheckGrammar;
            AppComponentContainer.Resolve<SuggestionsViewModel>().SpellCheckDocument(mode);
            if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OutlookMail)
            {
                this.UpdateSpellCheckDocumentStatus();
                await AppComponentContainer.Resolve<GoogleAnalyticsHelper>()?.PostEventRequest("Application",
                    "SpellCheckDocument", $"Mode: {mode}");
                return false;

            }

            DocumentManager.EnableDocumentSpellcheck(false);
            this.UpdateSpellCheckDocumentStatus();
            return await AppComponentContainer.Resolve<ISpellCheckService>().SpellCheckDocument(mode);

        }

        /// <summary>
        /// Left empty for subclasses to override; SpellCheckDocument calls it after switching
        /// modes.
        /// </summary>
        protected virtual void UpdateSpellCheckDocumentStatus()
        {
        }

        #region Dictionary

        /// <summary>
        /// Works like the editor variant but clears all existing listeners first and waits up to
        /// 5000 ms for the reply. It returns true when any reply, even an empty one, arrived in
        /// time. On timeout it detaches the handler itself, so a late reply is not handled.
        /// </summary>
        public async Task<bool> GoogleDocOpenDictionary()
        {
            string selectedText = string.Empty;
            AppJsonService.removeAllListeners();
            AppJsonService.TextRecivedHandler handler = null;
            var openDictionaryEvent = new AutoResetEvent(false);
            handler = text =>
            {
                selectedText = text;

                if (selectedText != string.Empty)
                {
                    // The event may be raised off the UI thread, so the window is opened through
                    // the dispatcher.
                    Current.Dispatcher.Invoke(() => this.OpenDictionary(selectedText));
                }

                AppJsonService.OnTextRecived -= handler;
                openDictionaryEvent.Set();
            };

            AppJsonService.OnTextRecived += handler;

            // Get selected text from OnNet
            AppComponentContainer.Resolve<IMessageBroadcaster>()
                .Broadcast("{command:'getText'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");

            // WaitOne blocks a pool thread instead of the caller.
            var isHandled = await Task.Factory.StartNew(() => openDictionaryEvent.WaitOne(5000));

            if (!isHandled)
            {
                AppJsonService.OnTextRecived -= handler;
            }

            return isHandled;
        }
        /// <summary>
        /// Ends document-check mode first. The window is created once and reused until it closes,
        /// so its insertion mode is fixed at creation: Replace when the cursor is on a word,
        /// otherwise InsertAfterCursor. Later calls keep that mode even if the cursor has moved.
        /// </summary>
        public virtual void OpenDictionary(string word)
        {
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                SpellCheckDocumentFinished(true, false);
            }

            if (_dictionaryWindow == null)
            {
                var removeHintLenght = DocumentManager.GetWordAtCursor('\0', out _, out _)?.IsCursorOnWord == true
                    ? InsertationMode.Replace
                    : InsertationMode.InsertAfterCursor;

                _dictionaryWindow = new DictionaryWindow(this, DictionaryWindowOnClosed, AppComponentContainer.Resolve<IAppDictionariesService>(), AppComponentContainer.Resolve<IIxrarelProductConfig>(), removeHintLenght);

                _dictionaryWindow.OnInsertWord += DictionaryWindowOnOnInsertWord;
            }

            _dictionaryWindow.Width = _dictionaryWindow.GetWindowWidth();
            _dictionaryWindow.ToolbarSize = MainViewModel.ToolbarSize;

            try
            {
                var position = GetDictionaryPosition();

                // Keeps the right and bottom edges on the virtual screen. For example, width 400
                // at X 1700 on a 1920-wide screen moves X to 1520. If positioning fails, the error
                // is logged and the window is shown at its previous place.
                if (position.X + _dictionaryWindow.Width > SystemParameters.VirtualScreenWidth)
                {
                    position.X = SystemParameters.VirtualScreenWidth - _dictionaryWindow.Width;
                }

                if (position.Y + _dictionaryWindow.Height > SystemParameters.VirtualScreenHeight)
                {
                    position.Y = SystemParameters.VirtualScreenHeight - _dictionaryWindow.Height;
                }

                _dictionaryWindow.Left = position.X;
                _dictionaryWindow.Top = position.Y;
            }
            catch (Exception ex)
            {
                logger.Warn("Exception when positioning window", ex);
            }

            // The window is shown and the search box enabled before focus is given to it. The
            // given word is searched only after that.
            _dictionaryWindow.Show();
            _dictionaryWindow.WordSearchBox.IsEnabled = true;

            _dictionaryWindow.Activate();
            _dictionaryWindow.Focus();
            _dictionaryWindow.WordSearchBox.Focus();

            if (!string.IsNullOrEmpty(word))
            {
                _dictionaryWindow.FindWord(word);
            }
        }

        /// <summary>
        /// Acts only when the active document accepts inserted text. Its window is brought to the
        /// front and focused, with a 50 ms pause before any text is sent. Replace mode broadcasts a
        /// replace command with the JavaScript-escaped word and also replaces through the document
        /// manager. Insert mode appends a space, broadcasts, inserts, then refreshes prediction
        /// with ' ' as the character after the word. WasWordInserted ends up false on every path.
        /// </summary>
        private void DictionaryWindowOnOnInsertWord(object sender, InsertWordEventArgs eventArgs)
        {
            logger.Debug($"DictionaryWindowOnOnInsertWord {eventArgs.Mode}, '{eventArgs.Text}'");

            if (DocumentManager.ActiveDocumentHandler != null &&
                DocumentManager.GetActiveDocumentSupportMode() == DocumentSupportMode.TextInsert)
            {
                NativeMethods.SetForegroundWindow(DocumentManager.ActiveDocumentHandler.Hwnd);
                NativeMethods.SetFocus(DocumentManager.ActiveDocumentHandler.Hwnd);

                Thread.Sleep(50);

                if (eventArgs.Mode == InsertationMode.Replace)
                {
                    AppComponentContainer.Resolve<IMessageBroadcaster>()
                        .Broadcast("{command:'" + BroadcasterCommandType.ReplaceWord + "', word:'" + System.Web.HttpUtility.JavaScriptStringEncode(eventArgs.Text) + "'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                    var wordInfo = DocumentManager.GetWordAtCursor(' ', out string allText, out string textAfterCursor);
                    DocumentManager.ReplaceWordAtCursor(eventArgs.Text);
                }
                else
                {

                    AppComponentContainer.Resolve<IMessageBroadcaster>()
                        .Broadcast("{command:'" + BroadcasterCommandType.InsertTextFromDictionary + "',word:'" + System.Web.HttpUtility.JavaScriptStringEncode($"{eventArgs.Text}{' '}") + "'}", BroadcasterMessegeType.Command, "ixrarelBroadcast");
                    DocumentManager.ActiveDocumentHandler.InsertText($"{eventArgs.Text}{' '}");
                    UpdatePredictionAfterInsertWord(eventArgs.Text, ' ');
                }
            }

            eventArgs.WasWordInserted = false;

        }

        /// <summary>
        /// Unhooks the insert handler and clears the reference, so the next OpenDictionary builds a
        /// new window.
        /// </summary>
        private void DictionaryWindowOnClosed(object sender, EventArgs eventArgs)
        {
            if (_dictionaryWindow != null)
            {
                _dictionaryWindow.OnInsertWord -= DictionaryWindowOnOnInsertWord;
                _dictionaryWindow = null;
            }
        }

        #endregion Dictionary


        /// <summary>
        /// Returns null when OCR is not allowed for the culture or no capture file was produced.
        /// Non-empty text closes the splash screen. Empty text shows the scanner error dialog and
        /// is returned as it is.
        /// </summary>
        internal async Task<string> GetScannedTextAsync()
        {
            if (!ValidateOcrLanguageProfile())
            {
                return null;
            }

            var filePath = await GetFilePathOcrAsync();

            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            var text = await GetTextOcrAsync(filePath);

            if (!string.IsNullOrEmpty(text))
            {
                Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.CloseSplashScreenWindow();
            }
            else
            {
                ((IApplicationRoutine)this).Invoke(() =>
                    MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBox_ScannerError1"], config, MessageBoxButton.OK, MessageBoxImage.Asterisk));
            }

            return text;
        }

        /// <summary>
        /// Scanned text is read in the application's reading window, in the main culture; nothing
        /// happens when there is no text.
        /// </summary>
        public async void ScanAndRead()
        {
            var text = await GetScannedTextAsync();

            if (!string.IsNullOrEmpty(text))
            {
                ((IApplicationRoutine)this).Invoke(() =>
                    AppComponentContainer.Resolve<IReadingService>().ReadInAppWindow(ActiveLanguageProfile.MainCulture, text));
            }
        }

        internal async Task<string> GetFilePathOcrAsync()
        {
            string[] mediumVision;
            var bitmap = AppComponentContainer.Resolve<IScanningHelper>().CaptureScanArea(out mediumVision);

            var filePaths = AppComponentContainer.Resolve<IScanningHelper>().CropImageAndGetPaths(bitmap);

            // The second cropped path is used only when a mediumVision array came back with entry
            // 1 set; otherwise the first path is used.
            string filePath = mediumVision != null ? (mediumVision[1] != null ? filePaths[1] : filePaths[0]) : filePaths[0];

            if (!string.IsNullOrEmpty(filePath) )
            {

                // Writes a "_Recognized.bmp" beside the capture: a byte copy (overwriting) for the
                // older model, or a decoded and re-encoded BMP for the new one. For example,
                // "area.tif" gives "area_Recognized.bmp" in the same folder.
                if (!AppComponentContainer.Resolve<IModelsManager>().UsingNewModel)
                {
                    System.IO.File.Copy(filePath, $"{Path.GetDirectoryName(filePath)}\\{Path.GetFileNameWithoutExtension(filePath)}_Recognized.bmp", true);
                }
                else
                {
                    ConvertTiffToBmp(filePath);
                }
            }

            return filePath;
        }

        /// <summary>
        /// Saves the TIFF capture as the "_Recognized.bmp" copy beside it.
        /// </summary>
        private static void ConvertTiffToBmp(string filePath)
        {
            // Disposing the image releases the lock that Image.FromFile keeps on the file.
            using (var image = System.Drawing.Image.FromFile(filePath))
            {
                image.Save(Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_Recognized.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        internal async Task<string> GetTextOcrAsync(string filePath)
        {
            // CloudOcr runs on a pool thread with the default cancellation token, so the caller is
            // not blocked while recognition runs.
            return await Task.Run(() => AppComponentContainer.Resolve<IScanningHelper>()
                       .CloudOcr(ActiveLanguageProfile.MainCulture, filePath), default);
        }

        private bool ValidateOcrLanguageProfile()
        {
            // When the culture is not licensed for OCR, a message is shown, a splash screen with a
            // spinner is shown, and false stops the scan.
            if (AppComponentContainer.Resolve<ILicensingHelper>().IsOcrEnabledForCulture(ActiveLanguageProfile.MainCulture))
                return true;

            MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBox_OcrDisabledForCulture"], config, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowSplashScreen(typeof(SpinnerIndicatorWindow), default(Rect));
            return false;
        }
    }
}
