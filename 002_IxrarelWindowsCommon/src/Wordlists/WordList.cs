/*
 * Holds a numbered, named word list whose equality and hash depend only on Id, Active and Name,
 * not on its rule or word ids. Remove detaches a list from a language data source: it strips the
 * list's id from every user rule and word, returns those left in no list, and writes the filtered
 * collections back to the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrarel.Windows.Common.Wordlists
{
    public class WordList
    {
        public WordList()
        {
        }

        /// <summary>
        /// A list built here starts active with empty rule and word id lists; the parameterless
        /// constructor leaves both lists null.
        /// </summary>
        public WordList(int id, string name)
        {
            this.Id = id;

            this.Name = name;

            this.Active = true;

            this.UserRules = new List<int>();

            this.UserWords = new List<int>();
        }
        public int Id { get; set; }

        public bool Active { get; set; }

        public string Name { get; set; }

        public List<int> UserRules { get; set; }

        public List<int> UserWords { get; set; }

        public static bool operator == (WordList par1, WordList par2)
        {
            // This is the static object.Equals, so it does not call back into this operator; two
            // nulls compare equal.
            if (Equals(par1, null))
            {
                return Equals(par2, null);
            }

            return par1.Equals(par2);
        }

        public static bool operator !=(WordList par1, WordList par2)
        {
            return !(par1 == par2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WordList item))
            {
                return false;
            }

            if (Id != item.Id)
            {
                return false;
            }

            if (Active != item.Active)
            {
                return false;
            }

            if (Name != item.Name)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Only the three fields Equals compares feed the hash, so equal lists get equal
            // hashes.
            return Id.GetHashCode() ^ Tuple.Create(Active, Name).GetHashCode();
        }

        public static bool CanEdit(WordList item)
        {
            // Returns false only for Id 0; item must not be null.
            return item.Id != 0;
        }

        public static void Remove(ILanguageData source, int wordlistId, out List<BoostedWordEx> removedWords, out List<UserRuleExt> removedRules)
        {
            var wordlists = source.Wordlists;
            var userrules = source.UserRules;
            var userwords = source.UserWords;
            var wordlist = wordlists.FirstOrDefault(a => a.Id == wordlistId);

            foreach (var userrule in userrules)
            {
                if (userrule.WordLists.Contains(wordlistId))
                {
                    userrule.WordLists.Remove(wordlistId);
                }
            }

            // A rule whose lists were {3} loses 3 and lands here, while one in {3, 5} keeps {5}
            // and stays.
            removedRules = userrules.Where(a => a.WordLists.Count == 0).ToList();

            userrules = userrules.Where(a => a.WordLists.Count > 0).ToList();

            foreach (var userword in userwords)
            {
                if (userword.WordLists.Contains(wordlistId))
                {
                    userword.WordLists.Remove(wordlistId);
                }
            }

            removedWords = userwords.Where(a => a.WordLists.Count == 0).ToList();

            userwords = userwords.Where(a => a.WordLists.Count > 0).ToList();

            wordlists.Remove(wordlist);

            // The filtered collections are new lists, so they must be assigned back for the source
            // to drop the emptied rules and words.
            source.UserRules = userrules;

            source.UserWords = userwords;

            source.Wordlists = wordlists;
        }
    }
}
