using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrarel.Authorization.Client;
using Ixrarel.Dictionaries.API;

namespace Ixrarel.LegacyDictionaryProvider
{
    /// <summary>
    /// Serves the dictionaries installed as files in the program's "Dictionaries" folder, one file
    /// "&lt;Id&gt;.dict" a dictionary: its first line is "DisplayName\tSourceLanguage\tTargetLanguage",
    /// every further line "headword\tarticle (html)". A dictionary is listed only with the
    /// "ixrarel.dictionary" claim whose value is its Id.
    /// </summary>
    public class LegacyDictionaryProvider : DictionaryProvider
    {
        public const string FileExtension = ".dict";
        private readonly string _folder;

        public LegacyDictionaryProvider(IClaimsManager claimsManager)
            : this(claimsManager, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dictionaries"))
        {
        }

        public LegacyDictionaryProvider(IClaimsManager claimsManager, string folder) : base(claimsManager)
        {
            _folder = folder;
        }

        protected override IEnumerable<DictionaryDescription> UnfilteredDictionaries
        {
            get
            {
                if (!Directory.Exists(_folder))
                {
                    return Enumerable.Empty<DictionaryDescription>();
                }
                return Directory.GetFiles(_folder, "*" + FileExtension).OrderBy(f => f).Select(ReadDescription).Where(d => d != null).ToList();
            }
        }

        protected override string GetClaimValueForDictionary(DictionaryDescription aDictionary) => aDictionary.Id;

        public override IArticleProvider CreateArticleProvider(IEnumerable<DictionaryDescription> descriptions)
        {
            return new ArticleProvider(descriptions.Select(d => new DictionaryFile(d.Id, Path.Combine(_folder, d.Id + FileExtension))).ToList());
        }

        private static DictionaryDescription ReadDescription(string path)
        {
            var header = File.ReadLines(path).FirstOrDefault()?.Split('\t');
            if (header == null || header.Length < 3)
            {
                return null;
            }
            return new DictionaryDescription
            {
                Id = Path.GetFileNameWithoutExtension(path),
                DisplayName = header[0],
                SourceLanguage = header[1],
                TargetLanguage = header[2]
            };
        }

        private class Article : IArticle
        {
            public string Id { get; set; }
            public string DictionaryId { get; set; }
            public IEnumerable<string> IndexWords { get; set; }
            public string Content { get; set; }
        }

        /// <summary>
        /// The articles of one dictionary file, read once; an article's Id is "dictionaryId/line".
        /// </summary>
        private class DictionaryFile
        {
            public DictionaryFile(string id, string path)
            {
                Articles = File.ReadLines(path).Skip(1)
                    .Select((line, index) => new { Parts = line.Split(new[] { '\t' }, 2), Line = index + 2 })
                    .Where(a => a.Parts.Length == 2 && a.Parts[0].Length > 0)
                    .Select(a => new Article { Id = id + "/" + a.Line, DictionaryId = id, IndexWords = new[] { a.Parts[0] }, Content = a.Parts[1] })
                    .ToList();
            }

            public List<Article> Articles { get; }
        }

        /// <summary>
        /// Searches the articles of the given dictionaries together.
        /// </summary>
        private class ArticleProvider : IArticleProvider
        {
            private List<DictionaryFile> _files;

            public ArticleProvider(List<DictionaryFile> files)
            {
                _files = files;
            }

            private IEnumerable<Article> Articles => _files.SelectMany(f => f.Articles);

            /// <summary>
            /// The articles whose headword is the phrase, as written (case counts).
            /// </summary>
            public IEnumerable<IArticle> FindArticlesFor(string phrase)
            {
                return Articles.Where(a => a.IndexWords.Contains(phrase)).ToList();
            }

            public IArticle LoadArticleFor(string id)
            {
                return Articles.FirstOrDefault(a => a.Id == id);
            }

            /// <summary>
            /// Headwords that begin with the phrase (case ignored), each once, in dictionary order.
            /// </summary>
            public string[] FindArticleIndexes(string phrase, int numberOfArticles)
            {
                return Articles.SelectMany(a => a.IndexWords)
                    .Where(w => w.StartsWith(phrase, StringComparison.CurrentCultureIgnoreCase))
                    .Distinct().Take(numberOfArticles).ToArray();
            }

            public void Dispose()
            {
                _files = new List<DictionaryFile>();
            }
        }
    }
}
