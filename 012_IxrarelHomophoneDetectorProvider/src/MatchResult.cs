namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// This class is attached to each Word object and describes the result of the detection process on this particular word.
	/// 
	/// SimpleDescription will be "Misspelled," "Unmatched," or "Correct" and represents the three possibilities for matches.
	/// DetailedDescription is a text string explaining the output of the homophone detection rule engine. For example "Omits Glottal Stop."
	/// </summary>
	public class MatchResult
	{
		/// <summary>
		/// An unmatched result: IsMatch is false and both descriptions are empty strings, never
		/// null.
		/// </summary>
		public MatchResult()
		{
			IsMatch = false;
			SimpleDescription = "";
			DetailedDescription = "";
		}

		/// <summary>
		/// Any result built with descriptions counts as a match, whatever the description text
		/// says.
		/// </summary>
		public MatchResult(string simpleDescription, string detailedDescription)
		{
			IsMatch = true;
			SimpleDescription = simpleDescription;
			DetailedDescription = detailedDescription;
		}

		public bool IsMatch { get; }
		public string SimpleDescription { get; }
		public string DetailedDescription { get; }
	}
}
