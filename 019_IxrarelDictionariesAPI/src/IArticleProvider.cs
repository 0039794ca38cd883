/*
 * Defines the shape of an article and the lookup contract a provider fulfils. Providers are
 * disposable, so callers should dispose of them.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.Dictionaries.API
{
    public interface IArticle
    {
        string Id { get; }
        string DictionaryId { get; }
        IEnumerable<string> IndexWords { get; }
        string Content { get; }
    }

    public interface IArticleProvider : IDisposable
    {
        IEnumerable<IArticle> FindArticlesFor(string phrase);
        IArticle LoadArticleFor(string id);
        string[] FindArticleIndexes(string phrase, int numberOfArticles);
    }
}
