/*
 * Types for deserializing a MediaWiki search response with Newtonsoft.Json: QueryResult.query
 * holds searchinfo.totalhits and the list of search hits.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixrarel.Windows.Common.CommonHelpers.Wikipedia
{
    public class QueryInfo
    {
        [JsonProperty("searchinfo")]
        public SearchInfo SearchInfo { get; set; }

        [JsonProperty("search")]
        public List<SearchItem> Search { get; set; }
    }

    public class QueryResult
    {
        [JsonProperty("query")]
        public QueryInfo Query { get; set; }
    }

    public class SearchInfo
    {
        [JsonProperty("totalhits")]
        public int TotalHits { get; set; }
    }

    public class SearchItem
    {
        /// <summary>
        /// "ns" is the MediaWiki namespace number of the page the hit belongs to.
        /// </summary>
        [JsonProperty("ns")]
        public int NS { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("snippet")]
        public string Snippet { get; set; }

        [JsonProperty("size")]
        public int Size { get; set; }

        [JsonProperty("wordcount")]
        public int WordCount { get; set; }

        [JsonProperty("timestamp")]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute; WikipediaService.Search sets it to the article link after
        /// it picks a hit.
        /// </summary>
        public Uri Url { get; set; }
    }
}
