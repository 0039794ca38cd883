namespace Ixrarel.Windows.Interop.Documents.BehaviourRules
{
    /// <summary>
    /// What the programs may do in a window.
    /// </summary>
    public enum DocumentSupportMode
    {
        /// <summary>
        /// Nothing: no reading, correction or prediction.
        /// </summary>
        Disabled,
        /// <summary>
        /// Reading and the dictionary, no correction or prediction.
        /// </summary>
        DefaultBehaviour,
        CorrectionAndPredictionEnabled,
        MadeReadOnlyByUser,
        EnableInProcessAndAllowCore,
        ReadOnly,
        SupportedWithWordPredictionOnly,
        ChangesNotTracking,
        TextInsert,
        /// <summary>
        /// The program's own editor window.
        /// </summary>
        Editor,
        /// <summary>
        /// The program's own suggestion window, which reads words aloud.
        /// </summary>
        Sapi51,

        // Other names the programs use for the modes above.
        Disable = Disabled,
        Deactivted = Disabled,
        NoSupport = Disabled,
        Auto = DefaultBehaviour,
        Enable = CorrectionAndPredictionEnabled,
        Wordwrap = CorrectionAndPredictionEnabled,
        FullSupport = CorrectionAndPredictionEnabled,
        SupportedWithFullFeatureSet = CorrectionAndPredictionEnabled
    }
}
