// Stand-in for NHunspell's Hunspell (not served): hands spelling and suggestions to WeCantSpell.Hunspell.
using System;
using System.Collections.Generic;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell : IDisposable
    {
        private WordList _words;

        public Hunspell(string affFile, string dictFile)
        {
            _words = WordList.CreateFromFiles(dictFile, affFile);
        }

        public bool Spell(string word)
        {
            return Words.Check(word);
        }

        public List<string> Suggest(string word)
        {
            return Words.Suggest(word).ToList();
        }

        public bool Add(string word)
        {
            return Words.Add(word);
        }

        public bool Remove(string word)
        {
            return Words.Remove(word) > 0;
        }

        /// <summary>
        /// The root word that the dictionary derives a correct word from, or null.
        /// </summary>
        internal string Root(string word)
        {
            return Words.CheckDetails(word).Root;
        }

        public void Dispose()
        {
            _words = null;
        }

        private WordList Words
        {
            get { return _words ?? throw new ObjectDisposedException(nameof(Hunspell)); }
        }
    }
}
