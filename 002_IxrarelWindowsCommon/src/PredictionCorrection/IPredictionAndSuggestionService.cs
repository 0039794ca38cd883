/*
 * Spell-check modes, and the contract for a service that handles key presses, corrections and
 * post-processing for prediction and suggestions.
 */
using System;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.PredictionCorrection
{
    /// <summary>
    /// CheckSpelling, OnlySpellCheck and ModeWriting are aliases equal to Default (1), so they
    /// compare equal to it.
    /// </summary>
    public enum SpellCheckMode
    {
        NoSpellCheck,
        Default,
        CheckGrammar,
        AdvancedSpellCheck,
        CheckSpelling = Default,
        OnlySpellCheck = Default,
        ModeWriting = Default
    }

    public interface IPredictionAndSuggestionService
    {
        event EventHandler<CorrectionsEventArgs> OnCorrectionNeeded;
        bool Enabled { get; set; }
        void SynchronizeLanguage(int languageId);
        void OnProcessKeyDown(object sender, PredictionCorrectionEventArgs e);
        void OnDoCorrection(bool hasErrors, string currentWord, string previousWord, int keyPressed);

        /// <summary>
        /// Receives the word, its spelling errors, the key event and the current prediction and
        /// correction modes, and returns a bool.
        /// </summary>
        bool OnPostProcess(string word, ISpellingError[] errors, PredictionCorrectionEventArgs e,
            bool predictionEnabled, CorrectionMode correctionType, PredictionMode predictionType, bool isDeleteMode);
    }
}
