/*
 * Builds a static catalogue of voice sounds from the executing assembly's embedded WAV resources,
 * once per application domain, and exposes lookups over it. The static constructor scans every
 * manifest resource name and keeps those that match the sound-file pattern, grouping them by
 * voice. It then runs the integrity checker and refuses to continue if any voice lacks an expected
 * sound.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace Ixrarel.PhoneVoices
{
	public static class PhoneVoiceResources
	{
		private static readonly PhoneVoiceResourceCollection VoiceResources;

		static PhoneVoiceResources()
		{
			//getting all voices from sound resources
			VoiceResources = GetVoiceResourceNames();
			// A failure here surfaces as a TypeInitializationException, and every later use of
			// this class fails too.
			var integrityCheckErrors = PhoneVoicesIntegrityChecker.Check(VoiceResources).ToList();
			if (integrityCheckErrors.Count > 0)
			{
				throw new Exception($"The integrity of the the phone voices resources could not be validated. The following errors were encountered: {string.Join(", ", integrityCheckErrors)}");
			}
		}

		public static List<string> VoiceNames => VoiceResources.VoiceNames;

		internal static bool VoiceHasSoundForCharacter(string voiceName, string character)
		{
			return VoiceResources.VoiceHasSoundForCharacter(voiceName, character);
		}

		internal static string GetSoundResourceName(string voiceName, string character)
		{
			return VoiceResources.GetSoundResourceName(voiceName, character);
		}

		private static PhoneVoiceResourceCollection GetVoiceResourceNames()
		{
			var result = new PhoneVoiceResourceCollection();
			// Only names of the form Ixrarel.PhoneVoices.SoundFiles.voice.sound.wav match; voice
			// and sound may not contain dots.
			var regex = new Regex(@"Ixrarel.PhoneVoices\.SoundFiles\.(?<voice_name>[^\.]+)\.(?<sound_file_name>[^\.]+)\.(wav)");
			string[] resourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
			foreach (var resourceName in resourceNames)
			{
				AddVoiceToResourceDict(regex, resourceName, result);
			}
			return result;
		}

		private static void AddVoiceToResourceDict(Regex regex, string resourceName, PhoneVoiceResourceCollection result)
		{
			var match = regex.Match(resourceName);
			// Resources that do not fit the pattern are not voice sounds and are skipped.
			if (match.Success)
			{
				Group voiceName = match.Groups["voice_name"];
				Group sound = match.Groups["sound_file_name"];
				// For a resource named Ixrarel.PhoneVoices.SoundFiles.deep.b_bokst.wav this
				// records voice "deep" and sound "b_bokst", keeping the full name for opening the
				// stream.
				result.AddSoundFileReference(voiceName.ToString(), sound.ToString(), resourceName);
			}
		}
	}
}
