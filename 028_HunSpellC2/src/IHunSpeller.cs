/*
 * Declares the COM contract that HunSpeller implements: dictionary loading, stepping a spell check
 * through a sentence, thesaurus and suggestion lookups, and a text log.
 */
using System;
using System.Runtime.InteropServices;

namespace HunSpellC2 {
    /// <summary>
    /// The GUID is the interface ID that clients bind to. As an IUnknown-based interface, its
    /// members are called through vtable slots in declaration order. Reordering, inserting or
    /// removing members therefore changes the binary contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("071B2577-310E-4B4D-ABB7-D2113CE04823")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IHunSpeller {
        [DispId(1)]
        void AddWordToDictionary(string Word);

        [DispId(2)]
        void ClearLog();

        [DispId(3)]
        string CurrentWord();

        [DispId(4)]
        string CurrentSentence();

        [DispId(5)]
        string[] GetMeanings(string Word);

        [DispId(6)]
        string[] GetSuggestions(string Word);

        [DispId(7)]
        string[] GetSynonyms(string Word, string Meaning);

        [DispId(8)]
        bool IsDictionaryLoaded();

        [DispId(9)]
        bool IsWord(string Word);

        [DispId(10)]
        string LeftPart();

        [DispId(11)]
        bool LoadSpellcheckLanguage(string AFFPath, string DICPath, string DATPath);

        [DispId(12)]
        string Log();

        [DispId(13)]
        void RemoveWordFromDictionary(string Word);

        [DispId(14)]
        void ReplaceCurrentWord(string newWord);

        [DispId(15)]
        string RightPart();

        [DispId(16)]
        void StartSpellcheck(string Sentence);

        [DispId(17)]
        void ProgressSpellcheck();

        [DispId(18)]
        void Quit();
    }
}
