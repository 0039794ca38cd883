/*
 * Keeps one spell checker and one homophone detector per culture, created on first request and
 * cached in concurrent dictionaries. Before creating either, it checks that the factory supports
 * the culture with the licensed speller type. A new speller then gets the user's correction
 * settings, its word lists, and the dialect and extended-support groups from the matching language
 * profile. Unsupported or failing cultures get null-fake providers, which are cached like real
 * ones. Suggestion lookups apply user replacement rules and match the input word's casing. Cached
 * providers see changed settings only when the update methods re-apply them.
 */
using Ixrarel.Authorization.Client;
using Ixrarel.SpellCheckProvider;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Factories;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.HomophoneDetectorProvider.Factories;

namespace Ixrarel.Windows.Common.Spellcheck
{
	public class AppSpellerService : IAppSpellerService
	{
		private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(AppSpellerService));
		private readonly ISpellCheckProviderFactory _factory;
		private readonly IHomophoneDetectorFactory _factoryHomphone;
		private readonly IAppLanguageProfileService _languageProfileService;
		private readonly IAppWordlistService _appWordlistService;
		private readonly ILicensingHelper _licensingHelper;
		private readonly ICorrectionAndPredictionSettings _correctionAndPredictionSettings;

		/// <summary>
		/// Keyed by culture. Entries are only ever added here, never replaced or removed, so a
		/// culture whose creation failed keeps its null-fake provider.
		/// </summary>
		private ConcurrentDictionary<CultureInfo, ISpellCheckProvider> SpellCheckProviders { get; set; }

		private ConcurrentDictionary<CultureInfo, IHomophoneDetector> HomophoneProviders { get; set; }

		public AppSpellerService(
			IClaimsManager claimsManager,
			IAppLanguageProfileService languageProfileService,
			IAppWordlistService appWordlistService,
			ILicensingHelper licensingHelper,
			ICorrectionAndPredictionSettings correctionAndPredictionSettings,
            ISpellCheckProviderFactory factory = null,
			IHomophoneDetectorFactory factoryHomphone = null
		)
		{
			Logger.Debug("AppSpellerService constructor.");
			// Injected factories take precedence; without one, the factory is built from the
			// claims manager.
			_factory = factory ?? SpellCheckProviderFactory.Create(claimsManager);
			_factoryHomphone = factoryHomphone ?? HomophoneDetectorFactory.Create(claimsManager);
			_languageProfileService = languageProfileService;
			_appWordlistService = appWordlistService;
			_licensingHelper = licensingHelper;
			_correctionAndPredictionSettings = correctionAndPredictionSettings;

			SpellCheckProviders = new ConcurrentDictionary<CultureInfo, ISpellCheckProvider>();
			HomophoneProviders = new ConcurrentDictionary<CultureInfo, IHomophoneDetector>();
		}

		/// <summary>
		/// Saves word lists only for providers already created for a profile's main culture; it
		/// never creates a provider.
		/// </summary>
		public void SaveAllSpellersWordlists()
		{
			foreach (var languageProfile in _languageProfileService.LanguageProfiles)
			{
				if (SpellCheckProviders.ContainsKey(languageProfile.MainCulture))
				{
					var provider = SpellCheckProviders[languageProfile.MainCulture];
					_appWordlistService.Save(provider);
				}
			}
		}

		public IEnumerable<WordListConfigurationKey> SupportedConfigurations
		{
			get
			{
				if (_factory == null) return Enumerable.Empty<WordListConfigurationKey>();
				return _factory.SupportedConfigurations;
			}
		}

		/// <summary>
		/// Read on every access, so a license change affects only providers created after it.
		/// </summary>
		private SpellerType SpellerTypeFromLicense => _licensingHelper.IsExtendedSpellerEnabled ? SpellerType.Extended : SpellerType.Core;


		#region [spellcheck providers]

		private ISpellCheckProvider CreateSpellCheckProvider(CultureInfo cultureInfo)
		{

			var configKey = new WordListConfigurationKey(cultureInfo.Name, SpellerTypeFromLicense, "nb");
			// The key is used only when the culture name and licensed type both appear among the
			// supported configurations; for example, "nb-NO" under Extended licensing needs an
			// entry with CultureId "nb-NO" and SpellerType Extended.
			if (!SupportedConfigurations.Any(a => a.CultureId == cultureInfo.Name && a.SpellerType == SpellerTypeFromLicense))
			{
				Logger.ErrorFormat("Can't create speller with culture {0} and type {1} because config is not supported. IsExtendedSpellerEnabled: {2}", cultureInfo.Name, SpellerTypeFromLicense, _licensingHelper.IsExtendedSpellerEnabled);
			}
			else
			{
				try
				{
					var instance = _factory.CreateSpellCheckProviderWithSortingDynamics(configKey);
					// Options are set before the word lists are initialized, and groups are set
					// last.
					UpdateSpellerOptions(instance);

					_appWordlistService.InitializeSpellCheckProvider(instance);

					UpdateSpellcheckProviderGroups(instance, cultureInfo);

					return instance;
				}
				catch (Exception ex)
				{
					Logger.Error("Error when creating spellcheck provider. With following culture:" + cultureInfo.TwoLetterISOLanguageName, ex);
				}
			}

			// Reached when the configuration is unsupported or any creation step throws;
			// GetSpellCheckProvider caches this result too.
			return new NullFakeSpellcheckProvider();
		}

		private void UpdateSpellerOptions(ISpellCheckProvider provider)
		{
			if (_correctionAndPredictionSettings.ShowMyWordFirst)
			{
				provider.SetOptionValue("LookupWordFirst", "true");
			}
			else
			{
				provider.SetOptionValue("LookupWordFirst", "false");
			}

			switch (_correctionAndPredictionSettings.SpellerSuggestionMode)
			{
				case SpellerSuggestionMode.Normal:
					provider.SetOptionValue("Strategy", "OnlyBasis");
					break;
				case SpellerSuggestionMode.Advanced:
				default:
					provider.SetOptionValue("Strategy", "BasisExtension");
					break;
			}

			// Compounding follows the profile whose main culture equals the provider's language
			// tag; with no such profile it defaults to suggesting compounds.
			var mode = _languageProfileService.LanguageProfiles.FirstOrDefault(lpa => lpa.MainCulture.Equals(new CultureInfo(provider.LanguageTag)))?.SpellerCompoundsMode ?? SpellerCompoundsMode.SuggestNew;
			switch (mode)
			{
				case SpellerCompoundsMode.Ignore:
					provider.SetOptionValue("Compounding", "NoCompound");
					break;
				case SpellerCompoundsMode.SuggestNew:
				default:
					provider.SetOptionValue("Compounding", "SuggestCompound");
					break;
			}

			switch (_correctionAndPredictionSettings.SpellerVocabularySize)
			{
				case SpellerVocabularySize.Small:
					provider.SetOptionValue("WordClassification", "D1");
					break;
				case SpellerVocabularySize.Medium:
					provider.SetOptionValue("WordClassification", "D3");
					break;
				case SpellerVocabularySize.Large:
				default:
					provider.SetOptionValue("WordClassification", "C1");
					break;
			}
		}

		private IHomophoneDetector CreateHomophoneDetector(CultureInfo cultureInfo)
		{
			// Support is judged by the speller configurations, so a detector is attempted only for
			// cultures that also have a speller of the licensed type.
			if (!SupportedConfigurations.Any(a => a.CultureId == cultureInfo.Name && a.SpellerType == SpellerTypeFromLicense))
			{
				Logger.ErrorFormat("Can't create homophone detector with culture {0} and type {1} because config is not supported.", cultureInfo.Name, SpellerTypeFromLicense);
			}
			else
			{
				try
				{
					return _factoryHomphone.CreateHomophoneDetector(cultureInfo.IetfLanguageTag);
				}
				catch (Exception ex)
				{
					Logger.Error("Error when creating Homophone Detector provider. With following culture:" + cultureInfo.TwoLetterISOLanguageName, ex);
				}
			}

			return new NullFakeHomophoneDetectorProvider();
		}
		public ISpellCheckProvider ActiveSpellCheckProvider => GetSpellCheckProvider(_languageProfileService.ActiveLanguageProfile.MainCulture);
		
		public IHomophoneDetector ActiveHomophoneDetectorProvider => GetHomophoneDetectorProvider(_languageProfileService.ActiveLanguageProfile.MainCulture);

		public ISpellCheckProvider GetSpellCheckProvider(CultureInfo cultureInfo)
		{
			// On the first request for a culture the provider is built and stored; TryAdd leaves
			// an existing entry untouched.
			if (!SpellCheckProviders.TryGetValue(cultureInfo, out var provider))
			{
				SpellCheckProviders.TryAdd(cultureInfo, provider = CreateSpellCheckProvider(cultureInfo));
			}
			return provider;
		}

		public IHomophoneDetector GetHomophoneDetectorProvider(CultureInfo cultureInfo)
		{
			// The result is read back from the dictionary after adding, so the caller gets
			// whichever detector is stored for the culture.
			if (!HomophoneProviders.ContainsKey(cultureInfo))
			{
				HomophoneProviders.TryAdd(cultureInfo, CreateHomophoneDetector(cultureInfo));
			}
			return HomophoneProviders[cultureInfo];
		}

		public void UpdateActiveSpellCheckProviderDialects()
		{
			UpdateSpellcheckProviderGroups(ActiveSpellCheckProvider, _languageProfileService.ActiveLanguageProfile);
		}

		/// <summary>
		/// Touches only providers already cached, including null-fake ones; cultures not yet
		/// requested pick up the settings when they are created.
		/// </summary>
		public void UpdateAllProvidersSpellerOptions()
		{
			foreach (var kvPair in SpellCheckProviders)
			{
				UpdateSpellerOptions(kvPair.Value);
			}
		}

		private void UpdateSpellcheckProviderGroups(ISpellCheckProvider spellCheckProvider, CultureInfo profileCulture)
		{
			// A culture with no matching profile gets only the extended support groups.
			var profile = _languageProfileService.LanguageProfiles.FirstOrDefault(lpa => lpa.MainCulture.Equals(profileCulture));
			if (profile == null)
			{
				spellCheckProvider.DeactivateAllGroups();
				UpdateExtendedSupportGroups(spellCheckProvider);
				return;
			}
			UpdateSpellcheckProviderGroups(spellCheckProvider, profile);
		}

		private void UpdateSpellcheckProviderGroups(ISpellCheckProvider spellCheckProvider, LanguageProfile profile)
		{
			Logger.Debug($"TEXV3-807 TMP DBG: UpdateSpellcheckProviderGroups: {profile.MainCulture}");

			// Groups are cleared first so dialects removed from the profile do not stay active;
			// the extended support groups are always added back at the end.
			spellCheckProvider.DeactivateAllGroups();

			if (_licensingHelper.AreDialectsEnabled)
			{
				Logger.Debug("TEXV3-807 TMP DBG: UpdateSpellcheckProviderGroups.");
				
				if (profile.CorrectDialectErrors)
				{
					Logger.Debug(
						profile.SelectedDialects
							.Where(a => a != null)
							.Aggregate("TEXV3-807 TMP DBG: UpdateSpellcheckProviderGroups: Dialects: ",
								(a, b) => a + b.CountyAndMunicipalityDisplay + "; ")
					);
					// Null dialect entries are skipped and duplicate dialect names collapse, so
					// two municipalities sharing a dialect activate it once.
					spellCheckProvider.ActivateGroups(
						profile.SelectedDialects.Where(a => a!=null)
							.Select(a => a.Dialect)
							.Distinct()
					);
				}
				if (profile.CorrectVisualErrors)
				{
					spellCheckProvider.ActivateGroups(Enumerable.Repeat("Visuelle feil", 1));
				}
			}
			UpdateExtendedSupportGroups(spellCheckProvider);
		}

		private void UpdateExtendedSupportGroups(ISpellCheckProvider spellCheckProvider)
		{
			try
			{
				// spellCheckProvider.LanguageTag "nb-NO" - but lookupMap use "nb_NO"
				var cultureKey = spellCheckProvider.LanguageTag.Replace("-", "_");
				// Tags ending in "_NO" keep their region: "nb-NO" stays "nb_NO", while "en-US"
				// becomes "en_US" and then "en".
				if (!cultureKey.EndsWith("_NO")) cultureKey = cultureKey.Substring(0, 2);

				var me = Assembly.GetExecutingAssembly();
				// Core spellers always load the nb_NO config whatever their culture; only Extended
				// spellers use the culture-specific resource.
				var resName = 
					spellCheckProvider.SpellerType == SpellerType.Extended
						? $"Ixrarel.Windows.Common.LanguageProfiles.Dialects.SpellerData{spellCheckProvider.SpellerType}.{cultureKey}.config.plist"
						: $"Ixrarel.Windows.Common.LanguageProfiles.Dialects.SpellerData{spellCheckProvider.SpellerType}.nb_NO.config.plist";
				var strm = me.GetManifestResourceStream(resName);
				if (strm != null)
				{
					var plistParser = new PListSimpleParser(new StreamReader(strm).ReadToEnd());
					dynamic config = plistParser["LingSpellGroupConfig"];
					var groups = config["ExtendedSupportGroups"];
					// OfType drops any non-string entries in the ExtendedSupportGroups array.
					spellCheckProvider.ActivateGroups(((IEnumerable<object>) groups).OfType<string>());
				}
				else
				{
					Logger.Warn("No extended config available for: " + cultureKey);
				}

			}
			catch (Exception ex)
			{
				// Failures here are only logged, so group setup never stops provider creation or a
				// group update.
				Logger.Warn("Can't activate speller extended support groups", ex);
			}
		}
		#endregion

		public IEnumerable<Suggestion> GetSuggestionsWithReplacements(
			string word,
			CultureInfo cultureInfo = null,
			string leftContext = null,
			string rightContext = null)
		{
			Logger.Debug($"TEXV3-807 TMP DBG: GetSuggestionsWithReplacements:'{leftContext}'  '{word}'  {rightContext}");
			// A null culture selects the active profile's provider, creating it if needed.
			var spell = cultureInfo == null ? ActiveSpellCheckProvider : GetSpellCheckProvider(cultureInfo);

			// NOTE: the spell suggestion lib does not handle ` - so we need to remap to '
			word = word.Replace('`', '\'');
			var result = spell.GetSuggestions(word, leftContext, rightContext).ToList();

			Logger.Debug($"TEXV3-807 TMP DBG: GetSuggestionsWithReplacements: {result.Aggregate("", (a,b) => a + b + "; ")}");

			// Each user rule whose attribute equals the word, ignoring case, moves its value to
			// the front as an Exact suggestion and removes any existing copy. With several
			// matching rules, the last one processed ends up first.
			foreach (var rule in spell.GetUserRules().Where(a => a.Attribute.Equals(word, StringComparison.InvariantCultureIgnoreCase)))
			{
				result.RemoveAll(a => a.Text.Equals(rule.Value, StringComparison.InvariantCultureIgnoreCase));
				result.Insert(0, new Suggestion(rule.Value, LookupType.Exact));
			}
			
			// Casing is fixed after the rules are inserted, so rule values also follow the word's
			// casing.
			FixSuggestionsUppercase(word, ref result);

			return result;
		}

		public void UpdateActiveSpellerCompoundsMode()
		{
			// Re-applies every speller option to the active provider, not only the compounding
			// mode.
			UpdateSpellerOptions(ActiveSpellCheckProvider);
		}

		/// <summary>
		/// Sets the correct case on the suggestions based on the input word case.
		/// </summary>
		/// <param name="word">The input word</param>
		/// <param name="suggestions">The suggestions</param>
		public static void FixSuggestionsUppercase(string word, ref List<Suggestion> suggestions)
		{
			if (string.IsNullOrEmpty(word))
				return;

			// A word starting in lower case, such as "oslo", matches neither branch and leaves the
			// suggestions unchanged.
			var newList = new List<Suggestion>();
			// The word needs more than one character, all of them upper-case: "NRK" uppercases
			// every suggestion, but "A" or "NB-2" (the hyphen is not upper-case) fall to the
			// first-letter branch.
			if (word.Length > 1 && word.ToCharArray().All(char.IsUpper))
			{
				// Make all the words upper-case
				newList.AddRange(suggestions.Select(s => new Suggestion(s.Text.ToUpperInvariant(), s.LookUpType)));
				suggestions = newList;
			}
			else if (char.IsUpper(word, 0))
			{
				// Make the first character upper-case in the suggestions
				var tempList = suggestions.Select(s => string.IsNullOrEmpty(s.Text) ? new Suggestion(string.Empty, s.LookUpType) : new Suggestion(s.Text.Substring(0, 1).ToUpperInvariant() + s.Text.Substring(1), s.LookUpType)).ToList();
				newList.AddRange(tempList);
				suggestions = newList;
			}
		}
	}
}
