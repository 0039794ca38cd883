using System.Collections.Generic;

namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// A class encapsulating a sentence of foreign language (input text) 
	/// </summary>
	public class Sentence
	{
		/// <summary>
		/// Constructs a sentence from its constituent words
		/// </summary>
		public Sentence(IList<WordInText> words)
		{
			// Keeps the caller's list reference, so later changes to that list show through Words.
			Words = words;
		}

		/// <summary>
		/// The ordered list of words that make up this sentence.
		/// </summary>
		public IList<WordInText> Words { get; }
		
		/// <summary>
		/// Print the sentence as text (join each WordInText with an empty string, which will include all tokens).
		/// </summary>
		public override string ToString()
		{
			// string.Join calls ToString on each word, so the tokens around each word's content
			// are rebuilt in order; null entries add nothing.
			return string.Join("", Words);
		}
	}
}
