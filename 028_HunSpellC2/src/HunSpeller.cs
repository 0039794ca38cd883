/*
 * Exposes Hunspell spell checking and a MyThes thesaurus to COM clients, stepping through a
 * sentence one word at a time. LoadSpellcheckLanguage checks that the three files exist and then
 * loads the engines on a background thread. StartSpellcheck and ProgressSpellcheck walk the static
 * Text state and stop at the first word the engine rejects. Clients then read CurrentWord,
 * LeftPart and RightPart, may replace the word, and continue. The sentence state and the log are
 * static, so every HunSpeller instance in the process shares them.
 */
using System;
using System.Runtime.InteropServices;

namespace HunSpellC2
{
    /// <summary>
    /// The CLSID that COM clients use to create this class. ClassInterfaceType.None means only
    /// IHunSpeller is exposed, so a member that is not on that interface cannot be reached through
    /// COM.
    /// </summary>
    [Guid("65CAC71C-5F1F-4CF1-9D6D-85CCC969F7DC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class HunSpeller: IHunSpeller
    {
        /// <summary>
        /// The "no result" value for the lookup methods: callers get a one-element array holding an
        /// empty string rather than an empty or null array.
        /// </summary>
        private static readonly string[] NONE = { "" };
        /// <summary>
        /// Shared by all instances and appended to until ClearLog is called, so it grows for as
        /// long as the process runs.
        /// </summary>
        private static string LogText = "";

        /// <summary>
        /// Null until the background loader finishes. Every spelling method treats null as "no
        /// dictionary" and returns a default value instead of throwing.
        /// </summary>
        private NHunspell.Hunspell spellEngine = null;
        private NHunspell.MyThes thes = null;
        /// <summary>
        /// These static fields hand the requested paths to LoadDictionary. It runs as a
        /// parameterless thread entry point and so cannot take the paths as arguments.
        /// </summary>
        private static string AFFPathRequested = "";
        private static string DICPathRequested = "";
        private static string DATPathRequested = "";

        [ComVisible(true)]
        public bool IsDictionaryLoaded()
        {
            // Becomes true once LoadDictionary has built the Hunspell engine, which may be before
            // the thesaurus has finished loading.
            return spellEngine != null;
        }

        [ComVisible(true)]
        public void Quit()
        {
            try
            {
                // Exceptions from disposal are swallowed, so Quit does not throw to the COM
                // caller.
                if (spellEngine != null)
                {
                    spellEngine.Dispose();
                    spellEngine = null;
                }
            }
            catch
            {

            }
        }

        [ComVisible(true)]
        public void ReplaceCurrentWord(string newWord)
        {
            // Splices the new word into the shared sentence; see the Text.CurrentWord setter for
            // how the selection shifts. Nothing happens when no word is selected.
            Text.CurrentWord = newWord;
        }

        [ComVisible(true)]
        public string LeftPart()
        {
            return Text.LeftPart;
        }

        [ComVisible(true)]
        public void AddWordToDictionary(string Word)
        {
            // A null or empty word, or an unloaded dictionary, makes this a silent no-op.
            if (Word == null)
            {
                return;
            }
            if (Word.Length == 0)
            {
                return;
            }
            if (spellEngine == null)
            {
                return;
            }
            spellEngine.Add(Word);
        }

        [ComVisible(true)]
        public void RemoveWordFromDictionary(string Word)
        {
            // Uses the same silent guards as AddWordToDictionary.
            if (Word == null)
            {
                return;
            }
            if (Word.Length == 0)
            {
                return;
            }
            if (spellEngine == null)
            {
                return;
            }
            spellEngine.Remove(Word);
        }

        [ComVisible(true)]
        public string RightPart()
        {
            return Text.RightPart;
        }

        [ComVisible(true)]
        public string CurrentWord()
        {
            return Text.CurrentWord;
        }

        [ComVisible(true)]
        public string CurrentSentence()
        {
            // Returns the sentence as last set or edited, including any words replaced through
            // ReplaceCurrentWord.
            return Text.CurrentText;
        }

        private static void AddLog(string text)
        {
            // Each entry starts with the local time in the sortable "s" format and ends with a
            // newline.
            LogText = LogText + System.DateTime.Now.ToString("s") + ": " + text + System.Environment.NewLine;
        }

        [ComVisible(true)]
        public string Log()
        {
            return HunSpeller.LogText;
        }

        [ComVisible(true)]
        public void ClearLog()
        {
            LogText = "";
        }

        public HunSpeller()
        {
            AddLog("Instantiated Hunspeller2 object.");
            AddLog("My path:\"" + MyDirectoryPath() + "\"");
        }

        [ComVisible(true)]
        public void ProgressSpellcheck()
        {
            // Resumes one character past the last selected word. StartPosition is evaluated before
            // Spellcheck reassigns the text and resets the bounds. So with "Teh cat" and "Teh"
            // selected (EndPos 2), the scan restarts at 3. With no selection EndPos is -1 and the
            // scan restarts at 0.
            Spellcheck(Text.CurrentText, Text.EndPos + 1);
        }

        [ComVisible(true)]
        public bool LoadSpellcheckLanguage(string AFFPath, string DICPath, string DATPath)
        {
            try
            {
                // The files are checked in order; the first missing one is logged and ends the
                // call with false.
                if (!(System.IO.File.Exists(AFFPath)))
                {
                    AddLog("Could not find AFFPath (and didn't check other paths): \"" + AFFPath + "\"");
                    return false;
                }
                if (!(System.IO.File.Exists(DICPath)))
                {
                    AddLog("Could not find DICPath (but found AFFPath): \"" + DICPath + "\"");
                    return false;
                }
                if (!(System.IO.File.Exists(DATPath)))
                {
                    AddLog("Could not find DATPath (but found AFFPath and DATPath): \"" + DATPath + "\"");
                    return false;
                }

                AFFPathRequested = AFFPath;
                DICPathRequested = DICPath;
                DATPathRequested = DATPath;
                // Clearing the engines first makes IsDictionaryLoaded report false, and the lookup
                // methods return defaults, until the new loader thread finishes.
                this.spellEngine = null;
                this.thes = null;

                // Loading runs on a separate thread, so this call returns at once. A true result
                // means only that the files exist and loading has started. A load failure shows up
                // in Log, and IsDictionaryLoaded stays false.
                System.Threading.Thread loaderthread = new System.Threading.Thread(this.LoadDictionary);
                loaderthread.Start();
                return true;
            }
            catch (Exception ex)
            {
                AddLog("Exception in LoadSpellcheckLanguage(): " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                return false;
            }
        }

        private void LoadDictionary()
        {
            try
            {
                AddLog("Instantiating dictionary.");
                // The engine is assigned before the thesaurus is built, so spell checking works
                // while the thesaurus field is still null.
                this.spellEngine = new NHunspell.Hunspell(AFFPathRequested, DICPathRequested);

                AddLog("Instantiating thesaurus.");
                this.thes = new NHunspell.MyThes(DATPathRequested);

                AddLog("Loaded Language: \"" + AFFPathRequested + "\"");
            }
            catch (Exception ex)
            {
                AddLog("Exception in LoadDictionary(): " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                // On any failure both fields are reset, so a partly loaded engine is not left in
                // use.
                this.spellEngine = null;
                this.thes = null;
                return;
            }
        }

        [ComVisible(true)]
        public bool IsWord(string Word)
        {
            try
            {
                // An unloaded dictionary gives false, so every word reads as misspelled until
                // loading completes.
                if (spellEngine == null)
                {
                    return false;
                }
                return spellEngine.Spell(Word);
            }
            catch (Exception ex)
            {
                AddLog("Exception in IsWord: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                return false;
            }
        }

        private void ClearState()
        {
            // Goes through the CurrentText setter, which also clears the selection, so CurrentWord
            // then reads as empty.
            Text.CurrentText = "";
        }

        private void Spellcheck(string Sentence, int StartPosition)
        {
            try
            {
                // Without an engine the sentence and selection are cleared, so a client polling
                // CurrentWord sees no word.
                if (spellEngine == null)
                {
                    ClearState();
                    AddLog("Error in StartSpellcheck: Dictionary not loaded.");
                    return;
                }

                // Setting the text resets StartPos and EndPos to -1 before the first word is
                // selected.
                Text.CurrentText = Sentence;

                // False means there is no letter at or after StartPosition, which leaves
                // CurrentWord empty.
                if (!(Text.SelectWord(StartPosition)))
                {
                    return;
                }

                // Stops at the first word the engine rejects and leaves it selected for the
                // client. If every word passes, the final failed NextWord clears the selection, so
                // an empty CurrentWord marks the end of the sentence.
                do
                {
                    string curWord = Text.CurrentWord;

                    if (!(this.spellEngine.Spell(curWord)))
                    {
                        return;
                    }

                } while (!(!(Text.NextWord())));
            }
            catch (Exception ex)
            {
                AddLog("Exception in Spellcheck: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                return;
            }
        }

        [ComVisible(true)]
        public void StartSpellcheck(string Sentence)
        {
            Spellcheck(Sentence, 0);
        }

        [ComVisible(true)]
        public string[] GetMeanings(string Word)
        {
            if (spellEngine == null)
            {
                return NONE;
            }
            if (this.thes == null)
            {
                return NONE;
            }
            // Meanings are looked up only for words the engine accepts; a misspelled word returns
            // NONE.
            if (spellEngine.Spell(Word))
            {
                NHunspell.ThesResult res = this.thes.Lookup(Word, spellEngine);
                if (res == null)
                {
                    return NONE;
                }

                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                // Collects one description per thesaurus meaning, in the order the result lists
                // them.
                foreach (NHunspell.ThesMeaning meaning in res.Meanings)
                {
                    list.Add(meaning.Description);
                }
                if (list.Count == 0)
                {
                    return NONE;
                }
                return list.ToArray();
            }
            else
            {
                return NONE;
            }
        }

        [ComVisible(true)]
        public string[] GetSynonyms(string Word, string Meaning)
        {
            if (spellEngine == null)
            {
                return NONE;
            }
            if (this.thes == null)
            {
                return NONE;
            }
            // A null Meaning is treated as empty, which selects the first meaning.
            if (Meaning == null)
            {
                Meaning = "";
            }

            if (spellEngine.Spell(Word))
            {
                NHunspell.ThesResult res = this.thes.Lookup(Word, spellEngine);
                if (res == null)
                {
                    return NONE;
                }

                System.Collections.Generic.List<string> results = new System.Collections.Generic.List<string>();
                foreach (NHunspell.ThesMeaning meaning in res.Meanings)
                {
                    // Only the first meaning whose description matches contributes synonyms, or
                    // the very first meaning when Meaning is empty. The break ends the search
                    // there.
                    if ((meaning.Description == Meaning || Meaning == ""))
                    {
                        foreach (string synonym in meaning.Synonyms)
                        {
                            results.Add(synonym);
                        }
                        break;
                    }
                }
                if (results.Count == 0)
                {
                    return NONE;
                }
                return results.ToArray();
            }
            else
            {
                return NONE;
            }
        }

        [ComVisible(true)]
        public string[] GetSuggestions(string Word)
        {
            try
            {
                if (spellEngine == null)
                {
                    return NONE;
                }
                if (Word == null)
                {
                    return NONE;
                }
                if (Word == "")
                {
                    return NONE;
                }
                // A correctly spelled word gets no suggestions.
                if (spellEngine.Spell(Word))
                {
                    return NONE;
                }

                System.Collections.Generic.List<string> suggestions = spellEngine.Suggest(Word);
                if (suggestions.Count == 0)
                {
                    return NONE;
                }
                return suggestions.ToArray();
            }
            catch (Exception ex)
            {
                AddLog("Exception in GetSuggestions: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                return NONE;
            }
        }

        private static string MyDirectoryPath()
        {
            try
            {
                // Directory of the loaded assembly; the constructor writes it to the log.
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception ex)
            {
                AddLog("Exception in MyDirectoryPath(): " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                return "";
            }
        }
    }

    /// <summary>
    /// Holds the sentence being checked and the inclusive bounds of the selected word as static
    /// state shared by every HunSpeller. StartPos and EndPos are -1 when nothing is selected.
    /// </summary>
    internal class Text
    {
        private static string mCurrentTextString = "";
        /// <summary>
        /// Character copy used for letter tests; only the CurrentText setter refreshes it.
        /// </summary>
        private static char[] mCurrentTextChars = null;
        public static int StartPos { get; private set; } = -1;
        public static int EndPos { get; private set; } = -1;

        public static string CurrentText {
            get { return mCurrentTextString; }
            set {
                // Null is ignored, keeping the previous text and selection.
                if (value == null)
                {
                    return;
                }
                mCurrentTextString = value;
                mCurrentTextChars = value.ToCharArray();
                StartPos = -1;
                EndPos = -1;
            }
        }

        public static string LeftPart {
            get {
                try
                {
                    if (mCurrentTextString == "")
                    {
                        return "";
                    }
                    // With no selection StartPos is -1, so Substring throws and the catch returns
                    // an empty string.
                    return mCurrentTextString.Substring(0, StartPos);
                }
                catch
                {
                    return "";
                }
            }
        }

        public static string RightPart {
            get {
                try
                {
                    if (mCurrentTextString == "")
                    {
                        return "";
                    }
                    // Nothing lies to the right of a word that ends the text. With no selection
                    // EndPos is -1 and the whole text is returned.
                    if (EndPos == (mCurrentTextString.Length - 1))
                    {
                        return "";
                    }
                    return mCurrentTextString.Substring(EndPos + 1, mCurrentTextString.Length - EndPos - 1);
                }
                catch
                {
                    return "";
                }
            }
        }

        public static bool NextWord()
        {
            // Continues one position past the current word's end; with no selection that is
            // position 0.
            return SelectWord(Text.EndPos + 1);
        }

        public static string CurrentWord {
            get {
                // A word counts as selected only when both bounds are set. EndPos is inclusive, so
                // "cat" at 4..6 has length 6-4+1 = 3.
                if (StartPos > -1 && EndPos > -1 && EndPos >= StartPos)
                {
                    return mCurrentTextString.Substring(StartPos, EndPos - StartPos + 1);
                }
                return "";
            }

            set {
                if (StartPos > -1 && EndPos > -1 && EndPos >= StartPos)
                {
                    // RightPart must be read before EndPos changes, because it is computed from
                    // EndPos.
                    string newsentenceright = Text.RightPart;

                    // StartPos stays put and EndPos moves to the new word's last character.
                    // Replacing "Helo" at 0..3 in "Helo world" with "Hello" gives EndPos 0+5-1 = 4
                    // and the text "Hello world".
                    EndPos = Text.LeftPart.Length + value.Length - 1;

                    mCurrentTextString = Text.LeftPart + value + newsentenceright;
                }
            }
        }

        public static bool SelectWord(int CaretPosition)
        {
            // A caret outside the text clears the selection.
            if (CaretPosition < 0)
            {
                StartPos = -1;
                EndPos = -1;
                return false;
            }
            if (CaretPosition > mCurrentTextChars.Length - 1)
            {
                StartPos = -1;
                EndPos = -1;
                return false;
            }

            if (IsLetter(CaretPosition))
            {
                if (CaretPosition == 0)
                {
                    StartPos = CaretPosition;
                }
                else
                {
                    // Backup to start of word.
                    for (int pos = CaretPosition; IsLetter(pos); pos--)
                    {
                        // The loop stops at the first non-letter or at -1, leaving StartPos on the
                        // word's leftmost letter. For "Hi" with caret 1 it sets 1 and then 0.
                        StartPos = pos;
                    }
                }
            }
            else
            {
                // Advance to start of next word.
                int pos = CaretPosition;

                // A non-letter in the last position means no word can follow it.
                if (CaretPosition == (mCurrentTextChars.Length - 1))
                {
                    StartPos = -1;
                    EndPos = -1;
                    return false;
                }

                // Checks positions after the caret up to the last index. In "Hi, you" from caret 2
                // it passes 3 and stops on 'y' at 4.
                do
                {
                    pos += 1;
                } while (pos < (mCurrentTextChars.Length - 1) && !(char.IsLetter(mCurrentTextChars[pos])));

                // The loop can exit on the bound alone, so the last character still needs its own
                // letter test.
                if (pos == (mCurrentTextChars.Length - 1) && !(char.IsLetter(mCurrentTextChars[pos])))
                {
                    StartPos = -1;
                    EndPos = -1;
                    return false;
                }
                StartPos = pos;
            }

            // A single letter at the end of the text is a one-letter word. Otherwise walk right
            // while letters continue, so "you" starting at 4 sets EndPos to 6.
            if (StartPos == (mCurrentTextChars.Length - 1))
            {
                EndPos = StartPos;
            }
            else
            {
                for (int pos = StartPos; IsLetter(pos); pos++)
                {
                    EndPos = pos;
                }
            }

            return true;
        }

        /// <summary>
        /// Out-of-range positions count as non-letters, so the backward and forward walks stop at
        /// the text's edges. char.IsLetter means digits, apostrophes and hyphens end a word.
        /// </summary>
        private static bool IsLetter(int Position)
        {
            if (Position < 0)
            {
                return false;
            }
            if (Position >= mCurrentTextChars.Length)
            {
                return false;
            }
            return char.IsLetter(mCurrentTextChars[Position]);
        }
    }
}
