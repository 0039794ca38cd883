using System;

namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// A description of a word in text (input string).
	/// </summary>
	public class WordInText
	{
		/// <summary>
		/// Sets no MatchResult, so words built this way have a null MatchResult, and
		/// DetectionResult.MatchedWords throws on them.
		/// </summary>
		[Obsolete("This method is deprecated.")]
		public WordInText(string preToken, string content, string postToken, Range originalRange)
		{
			ContentTag = ContentTagValue.Undefined;
			Content = content;
			PreToken = preToken;
			PostToken = postToken;
			OriginalRange = originalRange;
		}

		/// <summary>
		/// Pretoken is always empty here; any text between words is meant to sit in the previous
		/// word's PostToken.
		/// </summary>
		public WordInText(ContentTagValue contentTag, string content, string ignorablePostToken, Range originalRange,
			MatchResult matchResult)
		{
			ContentTag = contentTag;
			PreToken = "";
			Content = content;
			PostToken = ignorablePostToken;
			OriginalRange = originalRange;
			// A null argument becomes an unmatched result, so MatchResult is never null from this
			// constructor.
			MatchResult = matchResult ?? new MatchResult(); // handle null case gracefully
		}

		public WordInText(ContentTagValue contentTag, string content, string ignorablePostToken, Range originalRange)
			: this(contentTag, content, ignorablePostToken, originalRange, new MatchResult())
		{
		}

		/// <summary>
		/// Undefined is only set by the obsolete constructor.
		/// </summary>
		public enum ContentTagValue
		{
			Undefined, Pre, Body, Post
		}

		public ContentTagValue ContentTag { get; }
		
		/// <summary>
		/// A string containing the word content of this WordInText.
		/// </summary>
		public string Content { get; }

		/// <summary>
		/// A character string consisting of the non-word characters that preceded Content.
		/// Currently not used in the Homophone Detector API.
		/// </summary>
		[Obsolete("This attribute is deprecated.")]
		public string PreToken { get; }

		/// <summary>
		/// A character string consisting of the non-word characters that followed Content.
		/// </summary>
		public string PostToken { get; }

		/// <summary>
		/// The "coordinates" of this WordInText, specifically the index of Content within the input string.
		/// </summary>
		public Range OriginalRange { get; }

		/// <summary>
		/// A field containing the results of matching content.
		/// </summary>
		public MatchResult MatchResult { get; }

		/// <summary>
		/// Reconstitute the original WordInText as a string by concatenating the PreToken, Content, and PostTokens.
		/// </summary>
		public override string ToString()
		{
			// A null part is treated as empty by string concatenation.
			return PreToken + Content + PostToken;
		}
	}
}
