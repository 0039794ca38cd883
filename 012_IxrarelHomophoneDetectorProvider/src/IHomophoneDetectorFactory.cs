using System.Collections.Generic;

namespace Ixrarel.HomophoneDetectorProvider.API 
{
	/// <summary>
	/// Builds detectors from per-language configuration entries keyed by culture and native
	/// language.
	/// </summary>
	public interface IHomophoneDetectorFactory
	{
        /// <summary>
        /// Get the set of languages for which this factory can create detectors.
        /// </summary>
        IEnumerable<string> SupportedLanguages { get; }

        /// <summary>
        /// Constructs an IHomophoneDetector for a target language and user's native language from artifacts residing on the filesystem
        /// as determined by a configuration file provided when the type was constructed.
        /// </summary>
        /// <returns>An instance of IHomophoneDetector that is capable of detected homophones.</returns>
        [System.Obsolete("This method will be removed; use CreateHomophoneDetector(HomophoneDetectorConfigurationKey) instead.")]
        IHomophoneDetector CreateHomophoneDetector(string languageTag, string userNativeLanguage = "no");

        /// <summary>
        /// Callers are expected to check IsSupported with the same key before creating a detector.
        /// </summary>
        IHomophoneDetector CreateHomophoneDetector(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey);

        /// <summary>
        /// Determines whether a given language is supported (i.e. there is configuration information
        ///     available to actually create an IHomophoneDetector for that language)
        /// </summary>
        /// <param name="targetLanguageTag">The BCP 47 language tag (see RFC 5646).</param>
        /// <param name="userNativeLanguage">The native language of the user, used to adjust rules/hints</param>
        /// <returns>Whether or not detection is possible.</returns>
        [System.Obsolete("This method will be removed; use IsSupported(HomophoneDetectorConfigurationKey) instead.")]
        bool IsSupported(string targetLanguageTag, string userNativeLanguage = "no");

        /// <summary>
        /// A language counts as supported only when a configuration entry exists for the whole key,
        /// native language included.
        /// </summary>
        bool IsSupported(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey);
    }
}
