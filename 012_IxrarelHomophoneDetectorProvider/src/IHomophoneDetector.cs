using System.Collections.Generic;

namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// One detector serves one target language and native-language pair fixed at creation; per call
	/// it takes only raw sentence text.
	/// </summary>
	public interface IHomophoneDetector
	{
	    /// <summary>
	    /// Entry point for the API. Detects homophones from the input sentence given the configuration
	    /// information provided when this object was created.
	    /// </summary>
	    /// <param name="sentence">The sentence to detect homophones in</param>
	    /// <returns>A list of detection results.</returns>
	    IEnumerable<DetectionResult> DetectHomophones(string sentence);
	    
		/// <summary>
		/// The version of the homophone detector
		/// </summary>
		SemanticVersion HomophoneDataVersion { get; }
		
		/// <summary>
		/// The language tag that detection is being performed with respect to.
		/// </summary>
		string LanguageTag { get; }

		/// <summary>
		/// The native language of the user. Some rules may take this into account.
		/// </summary>
		string UserNativeLanguage { get; }
		
		/// <summary>
		/// The version of the underlying package, expressed in a major, minor, patch style adherent to Semantic Versioning.
		/// </summary>
		SemanticVersion Version { get; }
	}
}
