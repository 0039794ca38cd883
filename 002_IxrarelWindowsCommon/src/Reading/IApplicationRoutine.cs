/*
 * Contract for the application's central coordinator. It raises reading, document and focus
 * events. It also covers UI-thread dispatch, the suggestion and dictionary windows, spell-check
 * runs, loading, importing and exporting settings, and layout and toolbar updates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Interop.Documents;

namespace Ixrarel.Windows.Common.Reading
{
    public interface IApplicationRoutine
    {
        event EventHandler<ReadingEventArgs> SpeakChanged;
        event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        event EventHandler<FocusChangedEventArgs> FocusChanged;

        IMainViewModel MainViewModel { get; set; }

        void Invoke(Action action);
        int SetForegroundWithThreadAttchment(IntPtr hWnd);
        /// <summary>
        /// charAferWord defaults to '\0' when the caller supplies no following character.
        /// </summary>
        void UpdatePredictionAfterInsertWord(string word, char charAferWord = '\0');
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling method's name whenever methodName
        /// is left out.
        /// </summary>
        void HideSuggestionForm([CallerMemberName] string methodName = null);

        LanguageProfile ActiveLanguageProfile { get; set; }
        bool DictionaryWindowIsVisible { get; }
        Point DictionaryWindowPosition { get; }
        Size DictionaryWindowSize { get; }
        string DictionaryWindowArticleText { get; }

        /// <summary>
        /// Returns Task&lt;bool&gt;, like SpellCheckDocument and GoogleDocOpenDictionary, so
        /// callers await a success flag.
        /// </summary>
        Task<bool> GoogleDocPerformReading();
        void GoogleDocPerformShowEditorOrSaveToMp3();
        void ShowEditorOrSaveToMp3(string text, bool hotKeyActive = false);
        void UpdatePrediction(object sender, PredictionEventArgs e);
        void UpdateCorrection(object sender, WordInfoEventArgs e);
        Task<bool> SpellCheckDocument(SpellCheckMode mode);
        Task<bool> GoogleDocOpenDictionary();
        void OpenDictionary(string word);
        void OnSettingsShow(bool invokeNeeded);
        void ScanAndRead();
        void OnClose(bool invokeNeeded);
        void ResetSettings(IIxrarelProductConfig config);
        /// <summary>
        /// filter is optional for both export and import and defaults to null.
        /// </summary>
        void ExportSettings(IIxrarelProductConfig config, string filter = null);
        void ImportSettings(IIxrarelProductConfig config, string filter = null);
        void SetLoggingLevelFromSettings(bool value);

        IUserSettings UserSettings { get; }

        void UpdateViewMode();
        bool GramarCheck(string currentSentence, WordInfo wordInfo, IEnumerable<IDetectionResult> detectHomophones);
        void SpellCheckDocumentFinished(bool isInterrupted, bool hideMessage = false);
        void UpdateSuggestionsWindowPosition(int left, int top, int bottom);
        string GetJsonSettings(IUserSettings userSettings, ILicensingHelper licenseHelper);
        /// <summary>
        /// waitTimeout defaults to 400 when the caller gives none.
        /// </summary>
        void UpdateSuggestionsWindowPositionSync(WordInfo wordInfo, int waitTimeout = 400);
        void UpdateLayout();
        void UpdateToolbar();

        System.Collections.Generic.Dictionary<string, int> HotKeyOrders { get; }

        /// <summary>
        /// Has the same signature as the updateStatusFn callback of
        /// IAutofacContainersBridge.GetNextWordWrapper: current progress and an optional total.
        /// </summary>
        void SpellCheckStatusUpdate(double current, double? total);
        /// <summary>
        /// Returns a success flag and hands the loaded settings back through the out parameter.
        /// </summary>
        bool LoadSettings(IIxrarelProductConfig config, LicenseManager licenseManager, out IUserSettings settings);
    }
}
