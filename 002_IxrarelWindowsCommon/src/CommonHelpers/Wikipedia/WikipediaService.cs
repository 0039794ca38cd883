/*
 * Looks up a Wikipedia article for a phrase through the MediaWiki search API and returns the best
 * hit together with its article URL. One shared instance comes from Instance, and callers set
 * Culture first, because its two-letter language selects the wiki subdomain. Search downloads JSON
 * and prefers a hit whose title equals the query ignoring case, otherwise the first hit. When a
 * Nynorsk search finds nothing, it retries in Bokmål. Any failure is logged, and the method
 * returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;

namespace Ixrarel.Windows.Common.CommonHelpers.Wikipedia
{
    public enum Format
    {
        xml,
        json      
    }

    public class WikipediaService
    {
        /// <summary>
        /// One WebClient serves every search, and a null Proxy makes requests bypass any system
        /// proxy.
        /// </summary>
        private WebClient _wc = new WebClient {Proxy = null};

        // The "WikipediaSearchUrl" app setting points the search at another server (same
        // placeholders: language, format, query).
        private static readonly string BaseUrl = System.Configuration.ConfigurationManager.AppSettings["WikipediaSearchUrl"]
                                                 ?? @"http://{0}.wikipedia.org/w/api.php?format={1}&action=query&list=search&srsearch={2}";
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof (WikipediaService));

        /// <summary>
        /// volatile, together with the second null check inside the lock, ensures only one instance
        /// is created when several threads call Instance at once.
        /// </summary>
        private static volatile WikipediaService _wikipediaService;
        private static readonly object _syncRoot = new object();

        public static WikipediaService Instance
        {
            get
            {
                Log.Debug("GetInstance called: " + _wikipediaService);
                if (_wikipediaService == null)
                {
                    lock (_syncRoot)
                    {
                        if (_wikipediaService == null)
                        {
                            _wikipediaService = new WikipediaService();
                        }
                    }
                }
                Log.Debug("GetInstance before return: " + _wikipediaService);
                return _wikipediaService;
            }
        }

        /// <summary>
        /// Search reads this through TwoLetterLanguage. If it is null, the resulting
        /// NullReferenceException is caught and Search returns null. Search may also replace it
        /// with nb-NO.
        /// </summary>
        public CultureInfo Culture { get; set; }


        private string TwoLetterLanguage {
            get
            {
                return Culture.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Always json; formatting the enum into the URL writes its name, "json".
        /// </summary>
        public Format Format
        {
            get
            {
                return Format.json;
            }
        }
         

        public SearchItem Search(string query)
        {
            try
            {
                Log.InfoFormat("Search: {0}", query);
                var twoLetterLanguage = TwoLetterLanguage;
                var url = string.Format(BaseUrl, twoLetterLanguage, Format, Uri.EscapeDataString(query));
                Log.InfoFormat("Url: {0}", url);
                var stringResult = _wc.DownloadString(url);
                Log.InfoFormat("Response: {0}", stringResult);

                var queryResult = JsonConvert.DeserializeObject<QueryResult>(stringResult);
                // A response without query or search, such as an API error object, skips straight
                // to the final return null.
                if (queryResult.Query != null && queryResult.Query.Search != null)
                {
                    // When a Nynorsk search returns no hits, Culture switches to nb-NO and the
                    // search runs again. The switch stays in place for later calls. The retry
                    // cannot loop, because "nb" no longer matches "nn".
                    if (queryResult.Query.Search.Count == 0 &&
                        twoLetterLanguage.Equals("nn", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Culture = new CultureInfo("nb-NO");
                        return Search(query);
                    }
                
                    // Example: the query "oslo" picks a hit titled "Oslo" even when that hit is
                    // not first in the list.
                    var item =
                        queryResult.Query.Search.FirstOrDefault(
                            i => i.Title.ToLower() == query.ToLower());
                    if (item == null)
                    {
                        item = queryResult.Query.Search.FirstOrDefault();
                    }
                    if (item == null && twoLetterLanguage.Equals("nn", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Culture = new CultureInfo("nb-NO");
                        return Search(query);
                    }

                    if (item != null)
                        item.Url = new Uri("http://" + twoLetterLanguage + ".wikipedia.org/wiki/" + item.Title);
                    return item;
                }
                
            }
            catch (Exception ex)
            {
                Log.Error("Exception in Search", ex);
            }

            return null;
        }
    }
}
