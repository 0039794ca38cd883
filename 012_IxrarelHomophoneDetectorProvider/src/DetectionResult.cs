using System.Collections.Generic;
using System.Linq;

namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// Encapsulates the Sentence output plus meta-data describing the detection process.	
	/// </summary>
	public class DetectionResult
	{
		/// <summary>
		/// Arguments are stored as given, with no null checks; MatchedWords needs a non-null
		/// sentence with a non-null word list.
		/// </summary>
		public DetectionResult(Confidence confidence, Sentence sentence , string detailedMatchDescription, string simpleMatchDescription)
		{
			this.Confidence = confidence;
			this.Sentence = sentence; 
			DetailedMatchDescription = detailedMatchDescription;
			SimpleMatchDescription = simpleMatchDescription;
		}

		/// <summary>
		/// A value from the Confidence enum describing the overall result.
		/// Essentially, a misspelling detected by a tier 2 rule is a strong match, a misspelling detected by a tier 3 rule is Weak,
		/// a correct word detected by a tier 1 rule is a alomostCertain, and a linguistically suspicious construct detectd by a tier 4 rule is "none".
		/// </summary>
		public Confidence Confidence { get; private set; }

		/// <summary>
		/// The Sentence as provided by the foreign language parsing component.
		/// </summary>
		public Sentence Sentence { get; private set; }

		/// <summary>
		/// A string containing the detailed description of the match.
		/// </summary>
		public string DetailedMatchDescription { get; private set; }

		/// <summary>
		/// A string containing the simple description of the match.
		/// </summary>
		public string SimpleMatchDescription { get; private set; }

		/// <summary>
		/// Provide a list of all matched words in the detection result
		/// </summary>
		/// <returns>The matched words</returns>
		public IEnumerable<WordInText> MatchedWords()
		{
			// Filters by each word's own MatchResult, so the result keeps sentence order and may
			// be empty even when Confidence is not None.
			return this.Sentence.Words.Where(w => w.MatchResult.IsMatch);
		}
	}
}
