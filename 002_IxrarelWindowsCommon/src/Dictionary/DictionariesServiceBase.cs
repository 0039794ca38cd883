/*
 * Keeps one composite article provider per language-profile culture and answers dictionary lookups
 * with the provider for the active profile's main culture. Each profile-changed event calls
 * OnProfileDictionariesChanged, which pairs the culture with its current active dictionaries. If
 * no cached entry equals that pair, it disposes and drops the culture's old entry and asks the
 * subclass to build a new provider. Lookups either return article index names or build a full HTML
 * page, with a header per dictionary and embedded stylesheets in the head. Dispose releases every
 * cached provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Ixrarel.Dictionaries.API;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.Dictionary
{
    public abstract class DictionariesServiceBase : IAppDictionariesService, IDisposable
    {
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(DictionariesServiceBase));
        /// <summary>
        /// {0} receives the collected style elements for the head and {1} the concatenated article
        /// HTML for the body.
        /// </summary>
        public static string EmptyDocumentFormat = "<!DOCTYPE html ><html><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'><head>{0}</head><body>{1}</body></html>";

        protected readonly IAppLanguageProfileService AppLanguageProfileService;

        protected abstract DictionaryProvider DictionaryProvider { get; }
        /// <summary>
        /// Re-evaluated on every access against the active profile. It is null until
        /// OnProfileDictionariesChanged has stored an entry for the current culture, and both
        /// lookup methods then return their empty result.
        /// </summary>
        private IArticleProvider CompositeArticleProvider => _compositeArticleProviders.FirstOrDefault(a => a.ProfileCulture.Equals(AppLanguageProfileService.ActiveLanguageProfile.MainCulture))?.CompositeArticleProvider;
        /// <summary>
        /// The provider returned here is cached in _compositeArticleProviders and later disposed by
        /// this class, either when the culture's dictionaries change or in Dispose.
        /// </summary>
        protected abstract IArticleProvider GetCompositeArticleProvider(IEnumerable<DictionaryDescription> activeDictionaries);
        /// <summary>
        /// OnProfileDictionariesChanged removes all entries for a culture before adding one, so
        /// this list holds at most one entry per culture.
        /// </summary>
        private readonly List<CompositeArticleProviderInfo> _compositeArticleProviders;


        public IEnumerable<DictionaryDescription> AvailableDictionaries => DictionaryProvider.AvailableDictionaries;

        /// <summary>
        /// Keeps the order of AvailableDictionaries and selects only the dictionaries whose Id
        /// appears in the active profile's list.
        /// </summary>
        public IEnumerable<DictionaryDescription> ActiveDictionaries => AvailableDictionaries.Where(d => AppLanguageProfileService.ActiveLanguageProfile.ActiveDictionaries.Contains(d.Id));

        protected DictionariesServiceBase(IAppLanguageProfileService appLanguageProfileService)
        {
            this.AppLanguageProfileService = appLanguageProfileService;
            this._compositeArticleProviders = new List<CompositeArticleProviderInfo>();
            this.AppLanguageProfileService.LanguageProfileChangedEvent += (sender, args) => OnProfileDictionariesChanged();
        }

        /// <summary>
        /// Returns null, not an empty array, when there is no provider for the active culture or
        /// when the provider throws.
        /// </summary>
        public string[] ActiveDictionariesFindArticlesNames(string phrase, int maxArticles = 6)
        {
            Log.Debug($"ActiveDictionariesFindArticles in {CompositeArticleProvider} for ({phrase})");
            if (CompositeArticleProvider != null)
            {
                Log.Debug($"Calling _compositeArticleProvider");
                try
                {
                    return CompositeArticleProvider.FindArticleIndexes(phrase, maxArticles);
                }
                catch (Exception ex)
                {
                    Log.Error($"ActiveDictionariesFindArticlesFor: {phrase}", ex);
                }
            }
            return null;
        }

        public void OnProfileDictionariesChanged()
        {
            try
            {
                CultureInfo languageProfileCulture = this.AppLanguageProfileService.ActiveLanguageProfile.MainCulture;
                // Materialised once so that the equality check and the new provider both use the
                // same snapshot of the active dictionaries.
                var activeDictionaries = ActiveDictionaries.ToList();
                CompositeArticleProviderInfo newProviderInfo = new CompositeArticleProviderInfo
                {
                    ProfileCulture = languageProfileCulture,
                    DictionaryDescriptions = activeDictionaries
                };

                // When an equal culture/dictionaries entry already exists, the cached provider is
                // reused and nothing is rebuilt.
                if (!this._compositeArticleProviders.Any(a => a.Equals(newProviderInfo)))
                {
                    // Old providers for this culture are disposed before their entries are
                    // removed, so none is dropped while still open.
                    foreach (var providerInfo in this._compositeArticleProviders.Where(a => a.ProfileCulture.Equals(languageProfileCulture)))
                    {
                        if (providerInfo.CompositeArticleProvider != null)
                        {
                            providerInfo.CompositeArticleProvider.Dispose();
                            providerInfo.CompositeArticleProvider = null;
                        }
                    }

                    this._compositeArticleProviders.RemoveAll(a => a.ProfileCulture.Equals(languageProfileCulture));
                    // If building the provider throws, the culture's old entry is already gone and
                    // the new one is never added. The culture then has no provider until the next
                    // profile change, because the exception is swallowed below.
                    newProviderInfo.CompositeArticleProvider = this.GetCompositeArticleProvider(activeDictionaries);
                    this._compositeArticleProviders.Add(newProviderInfo);
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Compares against cultureInfo.ToString(), which is the culture name such as "nb-NO". For
        /// Norwegian "nb" or "nn", a dictionary must have that name as both source and target
        /// language. For every other language, either side may match.
        /// </summary>
        public IEnumerable<DictionaryDescription> GetDictionariesAvailableForCulture(CultureInfo cultureInfo)
        {
            // norwegian support
            if (cultureInfo.TwoLetterISOLanguageName.ToLower().Equals("nb") || cultureInfo.TwoLetterISOLanguageName.ToLower().Equals("nn"))
            {
                return AvailableDictionaries.Where(a => a.SourceLanguage.Equals(cultureInfo.ToString()) && a.TargetLanguage.Equals(cultureInfo.ToString()));
            }

            return AvailableDictionaries.Where(a => a.SourceLanguage.Equals(cultureInfo.ToString()) || a.TargetLanguage.Equals(cultureInfo.ToString()));
        }

        /// <summary>
        /// Always returns a complete HTML document. When there is no provider or an error occurs,
        /// the body holds whatever was appended before that point, which may be nothing.
        /// </summary>
        public string ActiveDictionariesFindArticlesFor(IIxrarelProductConfig config, string phrase)
        {
            Log.Debug($"ActiveDictionariesFindArticlesFor in {CompositeArticleProvider} for ({phrase})");
            StringBuilder html = new StringBuilder();
            string styleSheet = string.Empty;
            if (CompositeArticleProvider != null)
            {
                Log.Debug("Calling _compositeArticleProvider");
                try
                {
                    // The phrase is first looked up as given. Only if that yields nothing is it
                    // retried in lower case, so "Hund" falls back to "hund". Sorting by
                    // DictionaryId keeps each dictionary's articles contiguous.
                    IOrderedEnumerable<IArticle> articles = this.CompositeArticleProvider.FindArticlesFor(phrase).OrderBy(a => a.DictionaryId);
                    if (articles.Count() == 0)
                    {
                        articles = this.CompositeArticleProvider.FindArticlesFor(phrase.ToLowerInvariant()).OrderBy(a => a.DictionaryId);
                    }

                    // Despite its name, this holds the last display name. A header and a
                    // stylesheet are added whenever the name differs from that of the previous
                    // article.
                    string lastDictionaryId = string.Empty;
                    foreach (var article in articles)
                    {
                        Log.Debug("Next article: " + article.Id);
                        // First throws if an article's dictionary is no longer active. The catch
                        // below then ends the loop, keeping the HTML built so far.
                        var dictionaryDescription = ActiveDictionaries.First(d => d.Id == article.DictionaryId);
                        string dictionaryName = dictionaryDescription.DisplayName;
                        if (!lastDictionaryId.Equals(dictionaryName))
                        {
                            lastDictionaryId = dictionaryName;
                            html.Append("<hr>").Append(dictionaryName).Append("<hr>");
                            styleSheet += this.AddDictionaryStyleSheet(config, dictionaryDescription);
                        }

                        html.Append(article.Content);
                    }
                }
                catch (Exception e)
                {
                    Log.Error($"ActiveDictionariesFindArticlesFor: {phrase}", e);
                }
            }

            Log.Debug("Exiting ActiveDictionariesFindArticlesFor");
            return string.Format(EmptyDocumentFormat, styleSheet, html);
        }

        /// <summary>
        /// Only dictionaries whose Id contains "Vega" get a stylesheet. It is read from the entry
        /// assembly's embedded resources and returned as an inline style element, or as an empty
        /// string when absent or on error.
        /// </summary>
        private string AddDictionaryStyleSheet(IIxrarelProductConfig config, DictionaryDescription dictionaryDescription)
        {
            if (dictionaryDescription.Id.Contains("Vega"))
            {
                var dictionaryAssembly = Assembly.GetEntryAssembly();
                try
                {

                    string lingName = config.ProductName;

                    // Lingdys should refer to the same dictionaries and stylesheets as LingX
                    if (config.ProductName == "Lingdys")
                    {
                        lingName = "LingX";
                    }

                    // The resource name is built from product and dictionary id, e.g.
                    // "Ixrarel.LingX.Dictionaries.<id>.css"; a missing resource yields an empty
                    // string.
                    using (var stream = dictionaryAssembly.GetManifestResourceStream($"Ixrarel.{lingName}.Dictionaries.{dictionaryDescription.Id}.css"))
                    {
                        if (stream != null)
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                return "<style type='text/css'>" + reader.ReadToEnd() + "</style>";
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Exception when loading dictionary stylesheets", e);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Providers are disposed and nulled, but their entries stay in the list.
        /// </summary>
        public void Dispose()
        {
            foreach (var compositeArticleProvider in _compositeArticleProviders)
            {
                if (compositeArticleProvider.CompositeArticleProvider != null)
                {
                    compositeArticleProvider.CompositeArticleProvider.Dispose();
                    compositeArticleProvider.CompositeArticleProvider = null;
                }
            }
        }

    }
}
