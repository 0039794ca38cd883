/*
 * Turns typed letters, finished words, selected document text and screen text into speech, and
 * raises SpeakChanged with Started or Stopped and ShowOverlay with text, rectangles and word
 * positions. Text from Word, CSOM or in-place documents that parses as XML is split into
 * language-tagged elements. Those elements are queued, and each one is spoken with the voice of
 * the matching language profile, one Speak call at a time. Each voice completion chains to the
 * next element while isReating is true. Word events map the voice's character positions back into
 * the full text using each element's start offset. The voice handlers share the fields below with
 * the public entry points, and StopReading resets them. ReadToFile records speech to WAV and
 * encodes it to MP3.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Voices.API;
using Ixrarel.Voices.Interfaces;
using Ixrarel.WindowsAPI;
using Rate = Ixrarel.Voices.API.Rate;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.Reading
{
    /// <summary>
    /// Holds one reading session at a time. The voice handlers must be able to run while Read
    /// blocks, and they read and write the same fields as the public methods.
    /// </summary>
    public class ReadingService : IReadingService
    {

        private static readonly ILogger log = Logger.Logger.Current.Get(typeof(ReadingService));
        private IAppVoiceService appVoiceService;
        private Settings.ISpeechsettings settings;
        private IAppSpellerService appSpellerService;
        private ISapiVoice CurentVoice;
        private IAppLanguageProfileService appLanguageProfileService;
        private IAutofacContainersBridge autofacContainersBridge;
        private ILicensingHelper licencingHelper;
        /// <summary>
        /// Filled by FillElementsToRead in document order and drained one element per
        /// ReadMultilanguage call. ReadSelectedText clears it before each fill so that elements
        /// left from an interrupted read are dropped.
        /// </summary>
        private Queue<XElement> elementsToRead = new Queue<XElement>();
        /// <summary>
        /// The element now being spoken. WordCompleted only selects words in the document once this
        /// has been set.
        /// </summary>
        private XElement currenReadinglement;
        /// <summary>
        /// False for the first element of a read and set true by SpeakCompleted before each later
        /// element. While it is true, WordCompleted adds the element's start offset to the voice
        /// position.
        /// </summary>
        private bool isFollowingElement;
    
        /// <summary>
        /// Offset of the current element inside the full text, parsed from its start attribute in
        /// ReadMultilanguage.
        /// </summary>
        private volatile int previousElementStartIndex;
        /// <summary>
        /// Character count of the last word reported by WordCompleted. ReadSelectedText resets it
        /// to 0 so the first-word correction in WordCompleted can apply.
        /// </summary>
        private int previousElementLenth;
        /// <summary>
        /// True while queued elements remain. SpeakCompleted reads it to choose between speaking
        /// the next element and reporting Stopped.
        /// </summary>
        private bool isReating;
        private int currentPositionToShow;
        /// <summary>
        /// True while CurentVoice, chosen per language, is speaking instead of the active voice.
        /// StopReading uses it to pick which voice to stop, and WordCompleted uses it to pick how
        /// to compute positions.
        /// </summary>
        private bool workOnLangueprofie;
        /// <summary>
        /// Set only by ReadSelectedText for CSOM documents, and cleared by ReadText and Read. While
        /// it is set and IsStop is false, each spoken word is selected in the document and the
        /// selection is reset on completion.
        /// </summary>
        private bool _forceTextReading;


        /// <summary>
        /// Set by StopReading and cleared when a new selected-text or element read starts.
        /// </summary>
        public bool IsStop { get; set; }
        public bool IsPreviousReadingFinished { get; set; } = true;
        public event EventHandler<ShowOverlayEventArgs> ShowOverlay;
        public event EventHandler<ReadingEventArgs> SpeakChanged;
        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne. Read resets and waits on it.
        /// SpeakActiveVoice sets it when nothing can be spoken, and SpeakCompleted sets it after
        /// every completion.
        /// </summary>
        private AutoResetEvent speakSignal = new AutoResetEvent(false);

        public bool SpeechTypingEnabled => licencingHelper.SpeechWhileTypingEnabled;

        /// <summary>
        /// CurentVoice starts as the active voice, so StopReading and SpeakCompleted have a voice
        /// to use before any per-language voice has been picked.
        /// </summary>
        public ReadingService(IAppVoiceService voiceService, Settings.ISpeechsettings speechSettings, IAppLanguageProfileService activeLanguageProfile, IAutofacContainersBridge documentsManager, IAppSpellerService spellerService, ILicensingHelper licensingHelper)
        {
            appVoiceService = voiceService;
            settings = speechSettings;
            appLanguageProfileService = activeLanguageProfile;
            autofacContainersBridge = documentsManager;
            appSpellerService = spellerService;

            // Removing before adding leaves exactly one subscription, because removing a handler
            // that is not attached does nothing under normal event semantics. The same pattern is
            // used throughout.
            appVoiceService.ActiveVoice.WordCompleted -= ActiveVoice_WordCompleted;
            appVoiceService.ActiveVoice.WordCompleted += ActiveVoice_WordCompleted;

            appVoiceService.ActiveVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
            appVoiceService.ActiveVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;

            this.CurentVoice = appVoiceService.ActiveVoice;
            this.licencingHelper = licensingHelper;
        }

        /// <summary>
        /// Computes the position sent to the overlay for the word just spoken. For example, during
        /// the second element of a read, with that element starting at 40 and the voice reporting
        /// CharacterPosition 5, the position shown is 45.
        /// </summary>
        private void ActiveVoice_WordCompleted(object sender, WordProgressEventArgs e)
        {
            if (workOnLangueprofie)
            {
                if (isFollowingElement)
                {
                    currentPositionToShow = e.CharacterPosition + this.previousElementStartIndex;
                }
                else
                {
                    currentPositionToShow = e.CharacterPosition;
                    // Within the first element, a first word reported at position 1, when no word
                    // has been counted since the reset, is shown at 0 instead.
                    if(previousElementLenth == 0 && currentPositionToShow == 1)
                    {
                        currentPositionToShow = 0;
                    }
                }
            }
            else
            {
                // Outside element-by-element reading, the whole text went to one Speak call, so
                // the voice's own position already points into it.
                currentPositionToShow = e.CharacterPosition;
            }


            log.Info($"ActiveVoice_WordCompleted, IsStop = {this.IsStop} Pos = {e.CharacterPosition} Text = {e.Text} Char count = {e.CharacterCount}");

            // During CSOM selected-text reads, the word is selected in the document. The position
            // is offset by the element start so it points into the full text rather than into the
            // element.
            if (!IsStop && this._forceTextReading)
            {
                if(this.autofacContainersBridge.ActiveDocumentHandler != null)
                {
                    if(this.currenReadinglement != null)
                    {
                        if(this.autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.CSOM)
                        {
                            this.autofacContainersBridge.ActiveDocumentHandler.SetSelectedText(e.CharacterPosition + this.previousElementStartIndex, e.CharacterCount);
                        }
                    }                    
                }
            }


            // Stored after the position has been computed, so the check above sees the previous
            // word's length rather than the current one.
            previousElementLenth = e.CharacterCount;
         

            // The overlay gets only a position and a count here. Its text and rectangle come
            // earlier from ReadSelectedText or Read.
            ShowOverlay?.Invoke(this, new ShowOverlayEventArgs(string.Empty, Rectangle.Empty) { Position = this.currentPositionToShow, CharCount = e.CharacterCount });
        }


        /// <summary>
        /// Speaks with the active voice, lowercasing a lone letter, so " A" is spoken as " a".
        /// Empty text or a failed Speak sets speakSignal, so a blocked Read still returns.
        /// </summary>
        public void SpeakActiveVoice(string textToSpeak)
        {

            if (textToSpeak.Trim().Length == 1)
            {
                textToSpeak = textToSpeak.ToLower();
            }
            try
            {
                log.Debug($"SpeakActiveVoice {textToSpeak}");
                if (string.IsNullOrEmpty(textToSpeak))
                {
                    speakSignal.Set();
                    return;
                }
                // Reattaching here rewires the active voice after StopReading(false) or
                // ReadSelectedText has detached SpeakCompleted from it.
                appVoiceService.ActiveVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                appVoiceService.ActiveVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;
                appVoiceService.ActiveVoice.WordCompleted -= ActiveVoice_WordCompleted;
                appVoiceService.ActiveVoice.WordCompleted += ActiveVoice_WordCompleted;
                appVoiceService.ActiveVoice.Speak(textToSpeak);
            }
            catch (Exception ex)
            {
                log.Error($"Failed to read '{textToSpeak}' with {appVoiceService.ActiveVoice} voice ", ex);
                speakSignal.Set();
            }
        }

        /// <summary>
        /// Speaks a typed key only when speech while typing is licensed, character speech is not
        /// disabled, and the key is a letter. The rate is applied on every call so that changes to
        /// the speed setting take effect.
        /// </summary>
        public void ReadChar(char charPressed)
        {
            if (!SpeechTypingEnabled) return;

            if (settings.ActiveCharacterSpechOption == CharacterSpechType.DisableSpeech)
                return;

            if (!char.IsLetter(charPressed))
            {
                return;
            }

            log.Debug($"charPressed = {charPressed} ");

            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;

            try
            {
                // The variable is named englishCulture, but it is true for every main culture
                // except "no", "nb-NO" and "nn-NO". Those three cultures send letters to the phone
                // voice; all others send the letter to the active voice.
                var englishCulture = !(appLanguageProfileService.ActiveLanguageProfile.MainCulture.Name == "no") &&
                                     !(appLanguageProfileService.ActiveLanguageProfile.MainCulture.Name == "nb-NO") &&
                                     !(appLanguageProfileService.ActiveLanguageProfile.MainCulture.Name == "nn-NO");

                // Any other option value speaks nothing, and no error is logged.
                switch (settings.ActiveCharacterSpechOption)
                {
                    case CharacterSpechType.ReadLetterSounds:
                        if (englishCulture)
                        {
                            SpeakActiveVoice(charPressed.ToString());
                        }
                        else
                        {
                            appVoiceService.ActivePhoneVoice.SayPhone(charPressed.ToString());
                        }
                        break;
                    case CharacterSpechType.ReadLetterNames:
                        if (englishCulture)
                        {
                            SpeakActiveVoice(charPressed.ToString());
                        }
                        else
                        {
                            appVoiceService.ActivePhoneVoice.SayLetterSound(charPressed.ToString());
                        }
                        break;
                }
            }
            catch (ArgumentException ae)
            {
                log.Error($"Failed to read char : {charPressed.ToString()} due to unsupported char value", ae);
            }
            catch (Exception ex)
            {
                log.Error($"Failed to read char : {charPressed.ToString()}", ex);
            }
        }

        /// <summary>
        /// With readWithSinglewordVoice set, the word goes to the suggestion voice. The rate above
        /// is applied only to the active voice.
        /// </summary>
        public void ReadWord(string word, bool readWithSinglewordVoice = false)
        {
            if (!SpeechTypingEnabled) return;

            if (string.IsNullOrEmpty(word))
                return;

            log.Debug($"word = {word}");

            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;

            if (readWithSinglewordVoice)
            {
                ReadWithSuggestionVoice(word);
                return;
            }
            SpeakActiveVoice(word);
        }

        /// <summary>
        /// Speaks the word just finished, and optionally the sentence, but only when the pressed
        /// key is one of the separator symbols. With both settings on, every word is read. With
        /// only ReadMisspelledWords on, only words that Check flags are read. With only
        /// ReadCorrectWords on, only words that are valid or unflagged are read. With neither on,
        /// no word is read. For example, "cat" followed by "." with ReadCorrectWords and
        /// ReadSentences on speaks "cat " plus the sentence at the cursor.
        /// </summary>
        public void ReadText(string text, char charPressed, bool? isValid = null)
        {
            log.Debug($"ReadText \n{text}\n ReadCorrectWords {settings.ReadCorrectWords} ReadMisspelledWords {settings.ReadMisspelledWords}" +
                      $" ReadSentences {settings.ReadSentences} charPressed {charPressed}");

            var sbatr = new StringBuilder();
            // Reads triggered by typing never select words in the document.
            this._forceTextReading = false;
            if (autofacContainersBridge.SeparatorSymbols.Contains(charPressed))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    try
                    {
                        if (settings.ReadCorrectWords && settings.ReadMisspelledWords)
                        {
                            // The trailing space keeps the word apart from a sentence appended
                            // after it.
                            sbatr.AppendFormat("{0} ", text);
                        }
                        else if (settings.ReadMisspelledWords)
                        {
                            // A non-empty result from Check counts as misspelled.
                            if (appSpellerService.ActiveSpellCheckProvider.Check(text).Any())
                                sbatr.AppendFormat("{0} ", text);
                        }
                        else if (settings.ReadCorrectWords)
                        {
                            // When isValid is true, the spell check is skipped. When it is false
                            // or null, the decision falls back to Check.
                            if (isValid == true || !appSpellerService.ActiveSpellCheckProvider.Check(text).Any())
                                sbatr.AppendFormat("{0} ", text);
                        }

                    }
                    catch (Exception ex)
                    {
                        log.Error($"Failed to read word : {text}", ex);
                    }

                }

                // Sentences are not read from clipboard documents, nor when no document handler
                // is active.
                if (settings.ReadSentences && autofacContainersBridge.EndSentenceSymbols.Contains(charPressed) &&
                    autofacContainersBridge.ActiveDocumentHandler != null &&
                    autofacContainersBridge.ActiveDocumentHandler.DocumentType != DocumentHandlerType.Clipboard)
                {
                    var sentence = autofacContainersBridge.GetSentenceAtCursorWrapper();
                    log.Debug($"ReadText sentence: \n {sentence} ");
                    if (!string.IsNullOrEmpty(sentence))
                    {
                        sbatr.Append(sentence);
                    }
                }
            }

            // Stays empty when the key is not a separator or when the filters excluded everything.
            // In that case nothing is spoken and no event is raised.
            var textData = sbatr.ToString();
            if (string.IsNullOrEmpty(textData))
                return;

            SpeakActiveVoice(textData);
        }

        /// <summary>
        /// Lowercases a lone letter like SpeakActiveVoice does, but attaches no handlers. It
        /// therefore raises no SpeakChanged and never sets speakSignal.
        /// </summary>
        private void ReadWithSuggestionVoice(string textData)
        {
            if (textData.Trim().Length == 1)
            {
                textData = textData.ToLower();
            }
            try
            {
                appVoiceService.ActiveSuggestionVoice.Speak(textData);
            }
            catch (Exception ex)
            {
                log.Error($"Failed to read '{textData}' with {appVoiceService.ActiveSuggestionVoice} voice ", ex);
            }
        }

        /// <summary>
        /// The main entry for reading selected text. Empty text, or an active voice that is a
        /// NullFakeVoice, reports Stopped at once. XML text from MSWordDocument, CSOM or
        /// InPlaceControl documents is read element by element. Anything else is spoken as one
        /// string, but only if it contains a letter.
        /// </summary>
        public void ReadSelectedText(string textData, Rectangle mainWindowArea)
        {
            if (string.IsNullOrEmpty(textData))
            {
                log.Debug("ReadSelectedText no text to read  ReadingStatus.Stopped");
                SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                return;
            }
            var handle = IntPtr.Zero;

            if (this.autofacContainersBridge.ActiveDocumentHandler != null)
            {
                if (autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Clipboard)
                {
                    log.Debug($"TextToRead {textData}");
                }

                handle = autofacContainersBridge.ActiveDocumentHandler.Hwnd;

                // Only CSOM documents get word-by-word selection in the document.
                if (autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.CSOM)
                {
                    _forceTextReading = true;
                }
            }


            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;

            if (this.appVoiceService.ActiveVoice is NullFakeVoice)
            {
                SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                return;
            }


            // Resets the position state so the first word event of this read counts from 0.
            this.currentPositionToShow = 0;
            this.previousElementLenth = 0;
            

            this.isFollowingElement = false;
            
            // The foreground window stands in when there is no document handler or its handle is
            // zero. Its rectangle positions the overlay.
            handle = handle != IntPtr.Zero ? handle : NativeMethods.GetForegroundWindow();
            var r = new RECT();
            // The plain path below sets this back to false, and ReadMultilanguage recomputes it
            // from the queue.
            this.isReating = true;

            string metadatatoSpeek = string.Empty;

            NativeMethods.GetWindowRect(handle, ref r);
            log.Debug($"ReadSelectedText rect {r.left} {r.right}");

            // A parsed document alone does not enable element reading; the document type must
            // match as well.
            XDocument doc = TryToGetXml(textData);
            if( autofacContainersBridge.ActiveDocumentHandler != null)
            {
                if( doc !=null &&
                    (autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.MSWordDocument ||
                    autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.CSOM ||
                    autofacContainersBridge.ActiveDocumentHandler.DocumentType == DocumentHandlerType.InPlaceControl)
                   )
                {
                    // SpeakCompleted is detached from the active voice and not reattached here.
                    // ReadMultilanguage attaches it to whichever voice it picks for each element.
                    appVoiceService.ActiveVoice.WordCompleted -= ActiveVoice_WordCompleted;
                    appVoiceService.ActiveVoice.WordCompleted += ActiveVoice_WordCompleted;
                    appVoiceService.ActiveVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                    elementsToRead.Clear();
                    try
                    {
                        // If this throws partway through, the elements already queued are still
                        // read and the overlay text stays empty.
                        metadatatoSpeek = FillElementsToRead(doc, autofacContainersBridge.ActiveDocumentHandler.DocumentType);
                        log.Debug($"GetTextWithMetadataUnderPoint ->ReadSelectedText -> XDocument.Parse finished");
                    }
                    catch (Exception e)
                    {
                        log.Error("Loading document", e);
                    }
                    
                    // CSOM documents show progress by selecting words in the document instead of
                    // in the overlay.
                    if (settings.ReadInOverlayWindow && autofacContainersBridge.ActiveDocumentHandler.DocumentType != DocumentHandlerType.CSOM)
                    {
                        ShowOverlay?.Invoke(this, new ShowOverlayEventArgs(metadatatoSpeek, r, mainWindowArea));
                    }
                    log.Debug($"GetTextWithMetadataUnderPoint ->ReadSelectedText -> elementsToRead.Count {elementsToRead.Count} ");
                    IsStop = false;
                    // With no elements queued, Stopped is reported and nothing is spoken.
                    if (elementsToRead.Count >0)
                    { 
                        ReadMultilanguage();
                        return;
                    }
                    else
                    {
                        
                        SpeakChanged?.Invoke(null, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                        return;
                    }                   
                }
            }
            // Anything not read element by element is spoken as one plain string.
            metadatatoSpeek = textData;
            
            // there are letters
            if (metadatatoSpeek.Any(char.IsLetter))
            {
                IsStop = false;
                // This is a single Speak call, so its completion must take the Stopped path in
                // SpeakCompleted rather than dequeue elements.
                isReating = false;
                if (settings.ReadInOverlayWindow)
                {
                    ShowOverlay?.Invoke(this, new ShowOverlayEventArgs(metadatatoSpeek, r, mainWindowArea));
                }

                SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Started });

                SpeakActiveVoice(metadatatoSpeek);
                return;
            }
            // Reached when the text has no letter at all, for example "123 ...". Nothing is
            // spoken.
            SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Stopped });

        }

        /// <summary>
        /// Queues every lang-item child of the root and rewrites its start attribute to its offset
        /// in the root's text element. For example, with full text "Hello world. Hei verden." and
        /// elements "Hello world. " and "Hei verden.", the first gets 0 and ptindex becomes 13.
        /// IndexOf then finds the second at 13, so it gets 13 and ptindex becomes 24. Returns the
        /// full text for the overlay.
        /// </summary>
        private string FillElementsToRead(XDocument docToRead, DocumentHandlerType dht)
        {
            bool isFirstElement = true;
            int ptindex = 0;
            int ptlength = 0;

            log.Debug($"GetTextWithMetadataUnderPoint ->ReadSelectedText -> XDocument.Parse startes");
            // With no text element the search text is empty, so every later element ends up in the
            // estimate or catch branch.
            var textToRead = docToRead.Root.Elements(BaseDocumentHandler.TWMTextElementName).FirstOrDefault()?.Value ?? "";
            foreach (var element in docToRead.Root.Elements(BaseDocumentHandler.TWMLangItemName))
            {
                var startAttribute = element.Attribute(BaseDocumentHandler.TWMStartPositionAttributeName);

                if (startAttribute != null)
                {
                    if (isFirstElement)
                    {
                       
                        isFirstElement = false;
                        // The first element starts at 0, except in CSOM documents, which keep the
                        // start they supplied.
                        startAttribute.Value = (dht != DocumentHandlerType.CSOM ? "0" : startAttribute.Value);
                        ptindex = ptlength = element.Value.Length;
                    }
                    else 
                    {
                        try
                        {
                            // The search starts after the previous match so that a repeated phrase
                            // maps to its later occurrence. A start index beyond the text length
                            // throws ArgumentOutOfRangeException, which is handled below.
                            var indexInTextToRead = textToRead.IndexOf(element.Value, ptindex, StringComparison.Ordinal);
                            // A match at 0 is treated as not found, since only the first element
                            // may start there.
                            if (indexInTextToRead > 0 && !string.IsNullOrEmpty(element.Value))
                            {
                                startAttribute.Value = indexInTextToRead.ToString();
                                ptlength = element.Value.Length;
                                ptindex = indexInTextToRead + ptlength;
                            }
                            else
                            {
                                log.Warn($"indexInTextToRead <0 calculate index base on lenth and position");
                                // With no match, the start is estimated as ptindex plus the
                                // previous length. An empty element counts as length 1 for the
                                // next estimate.
                                ptindex += ptlength;
                                if (string.IsNullOrEmpty(element.Value))
                                {
                                    ptlength = 1;
                                }
                                else
                                {
                                    ptlength = element.Value.Length;
                                }
                                startAttribute.Value = ptindex.ToString();
                                log.Debug($"New previousElementStartIndex {ptindex}, new previousElementLenth {ptlength}");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Same estimate as above, but the element's own length is used even
                            // when it is empty.
                            log.Error($"Error in search of text start position", ex);
                            ptindex += ptlength;
                            ptlength = element.Value.Length;
                            startAttribute.Value = ptindex.ToString();
                            log.Debug($"New previousElementStartIndex {ptindex}, new previousElementLenth {ptlength}");
                        }                       
                    }
                }
              
                // Elements without a start attribute are queued as well.
                elementsToRead.Enqueue(element);
            }
            return textToRead;
        }

        /// <summary>
        /// Parses only text whose first non-whitespace character is '&lt;'. Parse errors are logged
        /// and return null, so such text is read as plain text.
        /// </summary>
        public static XDocument TryToGetXml(string textData)
        {
            XDocument resultDoc =null;
            if (!string.IsNullOrEmpty(textData) && textData.TrimStart().StartsWith("<"))
            {
                try
                {
                    resultDoc = XDocument.Parse(textData);
                }
                catch (Exception e)
                {
                    log.Error("textData is not inXML", e);
                }
            }

            return resultDoc;
        }

        /// <summary>
        /// Speaks the next queued element, and SpeakCompleted calls back here while elements
        /// remain. The language id attribute is used as a culture identifier. The profile is
        /// matched on the exact main culture first, then on the two-letter language; if neither
        /// matches, the active voice is used. An invalid culture id falls back to the active
        /// profile.
        /// </summary>
        private void ReadMultilanguage()
        {
            log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage ->started ");

            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;

            if (elementsToRead.Count > 0)
            {
                currenReadinglement = elementsToRead.Dequeue();
                // The start attribute must hold an integer, and FillElementsToRead writes one for
                // each element it positions.
                previousElementStartIndex = int.Parse(currenReadinglement.Attribute(BaseDocumentHandler.TWMStartPositionAttributeName).Value);

                int languageId;
                if (!int.TryParse(currenReadinglement.Attribute(BaseDocumentHandler.TWMLangIdAttributeName).Value, out languageId))
                {
                    // An element whose language id is not an integer is not spoken. The shown
                    // position skips its length, and the completion handler is called directly so
                    // the read moves on. If more elements remain the next one is read; otherwise
                    // Stopped is reported.
                    this.currentPositionToShow += currenReadinglement.Value.Length;
                    this.isReating = elementsToRead.Count > 0;
                    ActiveVoice_SpeakCompleted(null, null);
                }
                else
                {
                    LanguageProfiles.LanguageProfile languageProfileTouUse;
                    try
                    {
                        log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage ->languageProfileTouUse started ");
                        CultureInfo ci = new CultureInfo(languageId);
                        // The second lookup lets, for instance, an en-GB element use an en-US
                        // profile when no en-GB profile exists.
                        languageProfileTouUse = appLanguageProfileService.LanguageProfiles.FirstOrDefault(a => a.MainCulture.Equals(ci)) ??
                                                appLanguageProfileService.LanguageProfiles.FirstOrDefault(a => a.MainCulture.TwoLetterISOLanguageName ==
                                                                                                         ci.TwoLetterISOLanguageName);
                        log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage -> languageProfileTouUse ended ");
                    }
                    catch (Exception)
                    {
                        log.Error("GetTextWithMetadataUnderPoint languageProfileTouUse setting to default");
                        languageProfileTouUse = appLanguageProfileService.ActiveLanguageProfile;
                    }


                    if (languageProfileTouUse == null)
                    {
                        CurentVoice = appVoiceService.ActiveVoice;
                    }
                    else
                    {
                        log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage -> GetVoice started ");
                        CurentVoice = appVoiceService.GetVoice(languageProfileTouUse?.VoiceName, languageProfileTouUse?.MainCulture);
                        log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage -> GetVoice ended ");
                    }

                    // Detaching before attaching keeps one subscription when the same voice object
                    // is reused for consecutive elements.
                    CurentVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                    CurentVoice.WordCompleted -= ActiveVoice_WordCompleted;
                    CurentVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;

                    CurentVoice.WordCompleted += ActiveVoice_WordCompleted;
                    // With this set, StopReading stops CurentVoice and WordCompleted offsets
                    // positions by the element start.
                    this.workOnLangueprofie = true;

                    log.DebugFormat("Multilanguage mode speek {0}", currenReadinglement.Value);
                    // Started is raised once for every element spoken, not just for the first one.
                    if (SpeakChanged != null)
                    {
                        SpeakChanged(null, new ReadingEventArgs() { Status = ReadingStatus.Started });
                    }
                    try
                    {
                        if (currenReadinglement.Value.Trim().Length == 1)
                        {
                            CurentVoice.Speak(currenReadinglement.Value.ToLower());
                        }
                        else
                        {
                            CurentVoice.Speak(currenReadinglement.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        // On failure, Stopped is reported and the queue is not advanced here.
                        if (SpeakChanged != null)
                        {
                            SpeakChanged(null, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                        }
                        log.Error("Failed to CurentVoice.Speak", e);
                    }
                }

            }
            // Reflects whether elements remain after this one was dequeued, so the completion of
            // the last element takes the Stopped path.
            this.isReating = elementsToRead.Count > 0;
            log.Debug("GetTextWithMetadataUnderPoint ->ReadMultilanguage ->ended ");
        }


        /// <summary>
        /// The voice is matched on the exact culture only. With no match, the active voice is used.
        /// </summary>
        /// <summary>
        /// Reads text taken from the screen with the voice of the profile whose main culture is
        /// ci, or the active voice when no profile has it.
        /// </summary>
        public void ReadFromScreen(CultureInfo ci, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;
            // Unlike ReadMultilanguage, this has no fallback to a profile with the same two-letter
            // language.
            var languageProfileTouUse = appLanguageProfileService.LanguageProfiles.FirstOrDefault(a => a.MainCulture.Equals(ci));
            CurentVoice = languageProfileTouUse == null
                ? appVoiceService.ActiveVoice
                : appVoiceService.GetVoice(languageProfileTouUse.VoiceName, languageProfileTouUse.MainCulture);

            CurentVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
            CurentVoice.WordCompleted -= ActiveVoice_WordCompleted;
            CurentVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;
            CurentVoice.WordCompleted += ActiveVoice_WordCompleted;
            // As in ReadMultilanguage, so StopReading stops this voice.
            this.workOnLangueprofie = true;
            // Cleared so that this completion reports Stopped rather than speaking elements left
            // over from an earlier read.
            this.isReating = false;
            SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Started });
            try
            {
                // Unlike the other paths, a lone letter is passed on as is, without lowercasing.
                CurentVoice.Speak(text);
            }
            catch (Exception e)
            {
                SpeakChanged?.Invoke(this, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                log.Error("Failed to CurentVoice.Speak", e);
            }
        }

        /// <summary>
        /// Shows the text in the application's editor window and reads it there.
        /// </summary>
        public void ReadInAppWindow(CultureInfo ci, string text)
        {
            Ixrarel.Windows.Common.CommonHelpers.TXTextControlDocument.Show(text, true);
            ReadFromScreen(ci, text);
        }

        /// <summary>
        /// Picks the voice the same way ReadFromScreen does, but attaches no handlers, so no
        /// SpeakChanged is raised. SaveToFile is async void, so this returns as soon as encoding
        /// starts running in the background.
        /// </summary>
        public void ReadToFile(CultureInfo ci, string text)
        {
            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;

            var languageProfileTouUse = appLanguageProfileService.LanguageProfiles.FirstOrDefault(a => a.MainCulture.Equals(ci));

            if (languageProfileTouUse == null)
            {
                CurentVoice = appVoiceService.ActiveVoice;
            }
            else
            {
                CurentVoice = appVoiceService.GetVoice(languageProfileTouUse?.VoiceName, languageProfileTouUse?.MainCulture);
            }

            SaveToFile(CurentVoice, text);

        }

        /// <summary>
        /// Asks for a target path, records the speech to a randomly named WAV file in the temp
        /// folder, then encodes it to MP3 on a background task while updating a progress dialog.
        /// The temp file is deleted on every path past the dialog.
        /// </summary>
        public static async void SaveToFile(ISapiVoice sapiVoice, string text)
        {
            // Configure save file dialog box
            var dlg = new SaveFileDialog
            {
                DefaultExt = ".mp3",
                Filter = Properties.Resources.ReadingService_SaveToFile_mp3,
            };

            // Show save file dialog box
            log.Debug("saveFileDialog.ShowDialog()");

            var result = dlg.ShowDialog();

            // Any result other than Cancel continues to recording.
            if (result == DialogResult.Cancel) return;

            var progress = new UI.Controls.Dialogs.CompressWaitDialog(false);
            progress.Show();
            progress.Message = Properties.Resources.ReadingService_Recording_Message;
            progress.CurrentValue = 1;
            string tempWavFileName = Path.Combine(Path.GetTempPath(),
                Path.GetRandomFileName() + ".wav");

            try
            {
                // The WAV file is read right after this call returns, so encoding relies on this
                // overload having finished writing it.
                sapiVoice.Speak(text, tempWavFileName);
            }
            catch (Exception ex)
            {
                log.Error("Failed to Speak to file", ex);
                // When speaking fails, the finally block that closes the progress dialog has not
                // been entered yet, so the dialog is closed and the temporary file removed here.
                progress.CloseDialog();
                try
                {
                    File.Delete(tempWavFileName);
                }
                catch
                {
                }
                return;
            }

            try
            {
                using (var inStr = new yeti.wav.WaveStream(tempWavFileName))
                {
                    var writerCfg = new yeti.mp3.Mp3WriterConfig(inStr.Format);
                    using (var outStr = new FileStream(dlg.FileName, FileMode.Create))
                    using (var writer = new yeti.mp3.Mp3Writer(outStr, writerCfg))
                    {

                        try
                        {
                            byte[] buff = new byte[writer.OptimalBufferSize];
                            int read = 0;
                            int actual = 0;
                            long total = inStr.Length;
                            Cursor.Current = Cursors.WaitCursor;
                            // Reading and encoding run on the thread pool. Each chunk's progress
                            // is pushed to the dialog through its Dispatcher, since the dialog
                            // belongs to the calling thread.
                            await Task.Run(() =>
                            {
                                while ((read = inStr.Read(buff, 0, buff.Length)) > 0) 
                                {
                                   
                                    writer.Write(buff, 0, read);
                                    actual += read;
                                    progress.Dispatcher.Invoke(() =>
                                    {
                                        // A percentage of the WAV bytes read so far. For example,
                                        // 50,000 of 200,000 bytes gives 25.
                                        progress.CurrentValue = (int)(((double)actual * 100) / total);
                                        progress.Message = string.Format(Properties.Resources.ReadingService_Compress_Message, progress.CurrentValue);
                                    });
                                }
                            });                            
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                            writer.Close();
                            inStr.Close();
                        }
                    }
                }
            }
            catch (Exception ex)

            {
                // Encoding errors are only logged. The finally block still closes the dialog and
                // removes the temp file.
                log.Error("SaveToFile", ex);
                return;
            }
            finally
            {
                progress.CloseDialog();
                try
                {
                    // Deletion errors are ignored, so a locked temp file is left behind silently.
                    File.Delete(tempWavFileName);
                }
                catch
                {
                }

            }

        }


        /// <summary>
        /// Blocks the calling thread until speakSignal is set, by SpeakCompleted or when nothing
        /// could be spoken. When called on the
        /// thread that raises that event, it would never return.
        /// </summary>
        public void Read(string line, Rectangle rect, Rectangle mainWindowArea, bool trueCoordinates = false)
        {
            // Lines read this way never select words in the document.
            this._forceTextReading = false;
            log.DebugFormat("reading :{0}", line);
            if (settings.ReadInOverlayWindow)
            {
                ShowOverlay?.Invoke(this,
                    new ShowOverlayEventArgs(line, rect, mainWindowArea) { IsTrueCoordinates = trueCoordinates });
            }

            if (SpeakChanged != null)
            {
                SpeakChanged(null, new ReadingEventArgs() { Status = ReadingStatus.Started });
            }

            // Cleared so that completion of this Speak reports Stopped and sets speakSignal rather
            // than reading queued elements.
            isReating = false;
            appVoiceService.ActiveVoice.Rate = (Rate)settings.ReadingSpeed;
            // Clears any Set left over from earlier completions; without this, WaitOne could
            // return before this line is spoken.
            speakSignal.Reset();
            SpeakActiveVoice(line);
            speakSignal.WaitOne();
        }

        /// <summary>
        /// May be called with null arguments from ReadMultilanguage. When no more elements are
        /// pending, it leaves per-language mode, reattaches the active voice once and reports
        /// Stopped. Otherwise it marks later elements as following and speaks the next one. It then
        /// resets the CSOM selection and always sets speakSignal.
        /// </summary>
        private void ActiveVoice_SpeakCompleted(object sender, EventArgs e)
        {
            if (!isReating)
            {
                workOnLangueprofie = false;
                appVoiceService.ActiveVoice.WordCompleted -= ActiveVoice_WordCompleted;
                appVoiceService.ActiveVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                appVoiceService.ActiveVoice.WordCompleted += ActiveVoice_WordCompleted;
                appVoiceService.ActiveVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;
                log.Debug($"ActiveVoice_SpeakCompleted DisabledEvent == false");
                if (SpeakChanged != null)
                {
                    log.Debug($"ActiveVoice_SpeakCompleted  ReadingStatus.Stopped");
                    SpeakChanged(null, new ReadingEventArgs() { Status = ReadingStatus.Stopped });
                }
            }
            else
            {
                // From here on, WordCompleted adds each element's start offset to the voice
                // position.
                this.isFollowingElement = true;

                // Detached so that the voice picked next, which may differ, ends up with a single
                // subscription. ReadMultilanguage attaches the handlers again.
                CurentVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                CurentVoice.WordCompleted -= ActiveVoice_WordCompleted;
                ReadMultilanguage();
            }
            if (!this.IsStop && this._forceTextReading )
            {
                if (this.autofacContainersBridge.ActiveDocumentHandler != null)
                {
                    // The same call StopReading makes for Word and CSOM documents once speech
                    // ends.
                    this.autofacContainersBridge.ActiveDocumentHandler.SetSelectedText(-1, 0);
                }                
            }
            log.Debug($"SpeakCompleted, IsStop = {this.IsStop}");
            // Set even between elements. Only Read waits on it, and Read resets it first.
            speakSignal.Set();
        }

        /// <summary>
        /// Clears the chaining flags before stopping. If Stop raises SpeakCompleted, the handler
        /// then reports Stopped rather than starting the next element. With informOnStop false,
        /// SpeakCompleted stays detached from both voices until a later call reattaches it.
        /// </summary>
        public void StopReading(bool informOnStop = true)
        {
            try
            {
                this.isFollowingElement = false;
                isReating = false;
                CurentVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
                appVoiceService.ActiveVoice.SpeakCompleted -= ActiveVoice_SpeakCompleted;
               
                if (informOnStop)
                {
                    CurentVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;
                    appVoiceService.ActiveVoice.SpeakCompleted += ActiveVoice_SpeakCompleted;
                }

                // Stops the per-language voice during element reads and the active voice
                // otherwise.
                if (this.workOnLangueprofie)
                {
                    this.IsStop = true;
                    CurentVoice.Stop();
                }
                else
                {
                    IsStop = true;
                    appVoiceService.ActiveVoice.Stop();
                }
                
                if (this.autofacContainersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Word ||
                    this.autofacContainersBridge.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.CSOM)
                {
                    this.autofacContainersBridge.ActiveDocumentHandler.SetSelectedText(-1, 0);
                }
            }
            catch (Exception e)
            {
                log.Error("StopReading", e);
            }

            // Cleared even when stopping threw, so the next word events use raw voice positions.
            this.workOnLangueprofie = false;
        }
    }
}
