namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// An enumerated set of values describing the confidence attached to a given homophone detection result (DetectionResult).
	/// </summary>
	public enum Confidence
	{
	    /// <summary>
	    /// Not a word, or a word in the dictionary, nor misspelled, but odd sequence of allophones that can be detected by the rules.
	    /// </summary>
		None,
		/// <summary>
		/// A misspelling detected by a tier 3 ("Weak") rule.
		/// </summary>
		Weak,
		/// <summary>
		/// A misspelling detected by a tier 2 ("Strong") rule.
		/// </summary>
		Strong,
		/// <summary>
		/// A word that is in the lexicon but nevertheless contains an allophone that can confuse the learner.
		/// </summary>
		AlmostCertain
	}
}
