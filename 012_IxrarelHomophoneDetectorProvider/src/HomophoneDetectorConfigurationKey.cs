/*
 * Holds a culture id and user native language, set once in the constructor; the language defaults
 * to "no".
 */
namespace Ixrarel.HomophoneDetectorProvider.API
{
	public class HomophoneDetectorConfigurationKey
	{
		public HomophoneDetectorConfigurationKey(string cultureId, string userNativeLanguage = "no")
		{
			CultureId = cultureId;
			UserNativeLanguage = userNativeLanguage;
		}

		public string CultureId { get; private set; }
		public string UserNativeLanguage { get; private set; }
	}
}
