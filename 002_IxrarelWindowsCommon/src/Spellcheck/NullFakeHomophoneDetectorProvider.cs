/*
 * Homophone detector that detects nothing: DetectHomophones returns null rather than an empty
 * sequence, versions are null, and language tags are empty strings.
 */
using System.Collections.Generic;
using Ixrarel.HomophoneDetectorProvider.API;

namespace Ixrarel.Windows.Common.Spellcheck
{
	public class NullFakeHomophoneDetectorProvider: IHomophoneDetector
	{
		public IEnumerable<DetectionResult> DetectHomophones(string sentence)
		{
			return null;
		}

		public SemanticVersion HomophoneDataVersion => null;

		public string LanguageTag => "";

		public string UserNativeLanguage => "";

		public SemanticVersion Version => null;
	}
}
