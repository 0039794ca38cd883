/*
 * Validates a voice catalogue by checking each voice against a fixed list of 68 sounds. The list
 * holds the digits 0 to 9 and, for a to z plus å, æ and ø, both a plain sound and a "_bokst"
 * variant. Every gap becomes its own message, so checking does not stop at the first error, and
 * sounds outside the list are never reported.
 */
using System.Collections.Generic;

namespace Ixrarel.PhoneVoices
{
	public class PhoneVoicesIntegrityChecker
	{
		private static readonly List<string> ExpectedSounds = new List<string>
		{
			"0",
			"1",
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"a",
			"a_bokst",
			"b",
			"b_bokst",
			"c",
			"c_bokst",
			"d",
			"d_bokst",
			"e",
			"e_bokst",
			"f",
			"f_bokst",
			"g",
			"g_bokst",
			"h",
			"h_bokst",
			"i",
			"i_bokst",
			"j",
			"j_bokst",
			"k",
			"k_bokst",
			"l",
			"l_bokst",
			"m",
			"m_bokst",
			"n",
			"n_bokst",
			"o",
			"o_bokst",
			"p",
			"p_bokst",
			"q",
			"q_bokst",
			"r",
			"r_bokst",
			"s",
			"s_bokst",
			"t",
			"t_bokst",
			"u",
			"u_bokst",
			"v",
			"v_bokst",
			"w",
			"w_bokst",
			"x",
			"x_bokst",
			"y",
			"y_bokst",
			"z",
			"z_bokst",
			"å",
			"å_bokst",
			"æ",
			"æ_bokst",
			"ø",
			"ø_bokst"
		};

		public static List<string> Check(PhoneVoiceResourceCollection voiceResourceCollection)
		{
			var result = new List<string>();
			foreach (var voice in voiceResourceCollection.VoiceNames)
			{
				VerifyVoiceHasExpectedSounds(voiceResourceCollection, voice, result);
			}
			return result;
		}

		private static void VerifyVoiceHasExpectedSounds(PhoneVoiceResourceCollection voiceResourceCollection, string voiceResourceName, ICollection<string> result)
		{
			foreach (var expectedSound in ExpectedSounds)
			{
				if (!voiceResourceCollection.VoiceHasSoundForCharacter(voiceResourceName, expectedSound))
				{
					// A voice missing three sounds adds three messages, and an empty result means
					// every voice passed.
					result.Add($@"The voice ""{voiceResourceName}"" is missing the sound ""{expectedSound}"".");
				}
			}
		}
	}
}
