/*
 * Holds two lookup tables keyed by exact SAPI voice name: listed voices with their user-facing
 * names, and a blacklist. SapiVoice uses the list to decide when to speak FriendCode.Code. The
 * enumerator uses both tables to hide blacklisted voices, rename listed ones and check claims
 * against the renamed display name.
 */
using System.Collections.Generic;

namespace Ixrarel.Voices.Utilities
{
    internal static class IxrarelVoiceNames
    {
        /// <summary>
        /// Several engine names share one display name. For example, "Isak HTS (bokmål)" and "Isak
        /// HTS (nynorsk)" both map to "Isak", so one claim for that display name admits both
        /// voices.
        /// </summary>
        private static readonly Dictionary<string, string> VoiceNames = new Dictionary<string, string>
                                                                            {
                                                                                {"Nuance Anna (Ixrarel)", "Nuance Anna"},
                                                                                {"Nuance Serena (Ixrarel)", "Nuance Serena"},
                                                                                {"Nuance Stine (Ixrarel)", "Nuance Stine"},
                                                                                {"Nuance Monica (Ixrarel)", "Nuance Monica"},
                                                                                {"Nuance Thomas (Ixrarel)", "Nuance Thomas"},
                                                                                {"Inger HTS (bokmål)", "Inger"},
                                                                                {"Inger HTS (nynorsk)", "Inger"},
                                                                                {"Inger Enkeltord HTS (bokmål)", "Inger Enkeltord"},
                                                                                {"Inger Enkeltord HTS (nynorsk)", "Inger Enkeltord"},
                                                                                {"Isak HTS (bokmål)", "Isak"},
                                                                                {"Isak HTS (nynorsk)", "Isak"}
                                                                            };

		/// <summary>
		/// Only the keys are read; each value just repeats its key.
		/// </summary>
		private static readonly Dictionary<string, string> BlacklistVoiceNames = new Dictionary<string, string>
		{
				{"Tor (Norwegian bokmål)", "Tor (Norwegian bokmål)"},
				{"Olai (Norwegian nynorsk)", "Olai (Norwegian nynorsk)"},
				{"Claire (English)", "Claire (English)"},
				{"Felix (German)", "Felix (German)"},
				{"Manuel (Spanish)", "Manuel (Spanish)"},
				{"Sebastienne (French)", "Sebastienne (French)"}
		};
		public static IEnumerable<string> AllNames { get { return VoiceNames.Keys; } }

        /// <summary>
        /// Uses an exact, case-sensitive match with the default comparer, and a null name makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static bool IsAIxrarelVoiceName(this string sapiVoiceName)
        {
            return VoiceNames.ContainsKey(sapiVoiceName);
        }

		public static bool IsBlacklistVoice(this string sapiVoiceName)
		{
			return BlacklistVoiceNames.ContainsKey(sapiVoiceName);
		}

		/// <summary>
		/// Example: "Nuance Thomas (Ixrarel)" gives "Nuance Thomas", while an unlisted name returns
		/// defaultName unchanged, which for SAPI voices is the token description.
		/// </summary>
		public static string GetDisplayNameFor(string sapiVoiceName, string defaultName)
        {
            if (!sapiVoiceName.IsAIxrarelVoiceName())
                return defaultName;
            return VoiceNames[sapiVoiceName];
        }
    }
}
