/*
 * Extends the spell-check BoostedWord with an id, a left-side context and the ids of the word
 * lists the word belongs to, all as data contract members. Equality compares these fields together
 * with the word and the boost. The static Copy, Remove and Move helpers keep two sides in step:
 * each WordList's UserWords holds word ids, and each word's WordLists holds list ids, so every
 * change updates both.
 */
using Ixrarel.SpellCheckProvider.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Ixrarel.Windows.Common.Wordlists
{
	[DataContract]
	public class BoostedWordEx : BoostedWord
	{
		public BoostedWordEx()
		{
			WordLists = new List<int>();
		}

		public BoostedWordEx(int id, string word, int boost)
			: base(word, boost)
		{
			Id = id;
			WordLists = new List<int>();
		}

		public BoostedWordEx(int id, string word, int boost, int wordListId)
			: base(word, boost)
		{
			Id = id;
			WordLists = new List<int> { wordListId };
		}

		public BoostedWordEx(string word, int boost = 0) : base(word, boost) {
			WordLists = new List<int>();
		}

		[DataMember]
		public int Id { get; set; }

		/// <summary>
		/// Declared with new, so code that holds the object through a BoostedWord reference does
		/// not reach this property.
		/// </summary>
		[DataMember]
		public new string LeftSideContext { get; set; }

		[DataMember]
		public List<int> WordLists { get; set; }

		public static bool operator ==(BoostedWordEx par1, BoostedWordEx par2)
		{
			// Uses object.Equals for the null checks so this operator is not re-entered. Two nulls
			// are equal; null and non-null are not.
			if (object.Equals(par1, null))
				return object.Equals(par2, null);
			return par1.Equals(par2);
		}

		public static bool operator !=(BoostedWordEx par1, BoostedWordEx par2)
		{
			return !(par1 == par2);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is BoostedWordEx))
				return false;

			var tCompare = (BoostedWordEx)obj;

			if (Id != tCompare.Id) return false;
			if (Word != tCompare.Word) return false;
			if (Boost != tCompare.Boost) return false;
			if (LeftSideContext != tCompare.LeftSideContext) return false;
			// Compares WordLists as sets, ignoring order and duplicates. For example, [1,2,2]
			// equals [2,1] because both Except results are empty.
			if (WordLists.Except(tCompare.WordLists).Any() || tCompare.WordLists.Except(WordLists).Any()) return false;

			return true;
		}

		public override int GetHashCode()
		{
            // Distinct and an order-independent XOR over the list ids keep the hash consistent
            // with the set comparison in Equals.
            return Id.GetHashCode() ^ Tuple.Create(Word, LeftSideContext).GetHashCode() ^ Boost.GetHashCode() ^
                WordLists.Distinct().Aggregate(0, (a,b) => a.GetHashCode() ^ b.GetHashCode() );         
		}

        /// <summary>
        /// Adds the word id to the target list and the list id to the word, each only if it is
        /// absent. If the target list is missing, nothing changes. If the word is missing, the list
        /// still gains the id.
        /// </summary>
        public static void Copy(int itemId, int wordlistToId, ref List<WordList> wordlists, ref List<BoostedWordEx> userWords)
        {
            var wordlistTo = wordlists.FirstOrDefault(w => w.Id == wordlistToId);

            if (wordlistTo == null)
                return;

            if (!wordlistTo.UserWords.Contains(itemId))
                wordlistTo.UserWords.Add(itemId);

            var item = userWords.FirstOrDefault(w => w.Id == itemId);

            if (item != null && !item.WordLists.Contains(wordlistToId))
                item.WordLists.Add(wordlistToId);
            
        }

        public static void Remove(ILanguageData source, int id, int wordlistId)
        {
            var lists = source.Wordlists;

            // A wordlistId of 0 removes the word everywhere: from UserWords and from every list.
            if (wordlistId == 0)
            {
                source.UserWords  = source.UserWords.Where(w => w.Id != id).ToList();

                foreach (var wl in lists)
                {
                    if (wl.UserWords.Contains(id))
                        wl.UserWords.Remove(id);
                }
            }
            else
            {
                var wordList = lists.FirstOrDefault(w => w.Id == wordlistId);

                if (wordList != null && wordList.UserWords.Contains(id))
                    wordList.UserWords.Remove(id);

                var words = source.UserWords;
                // First requires the word to exist; an unknown id throws InvalidOperationException
                // after the list has already been updated.
                var item = source.UserWords.First(w => w.Id == id);

                if (item.WordLists.Contains(wordlistId))
                    item.WordLists.Remove(wordlistId);

                // The word leaves UserWords only when no list still references it and its own
                // WordLists is empty.
                if (!lists.Any(l => l.UserWords.Contains(item.Id)) && item.WordLists.Count == 0)
                {
                    words = words.Where(w => w.Id != id).ToList();
                }                

                source.UserWords = words;
            }

            source.Wordlists = lists;
        }

        /// <summary>
        /// Moves the id from one list to the other, and does nothing unless both lists exist. If
        /// the word is found, its own WordLists is updated the same way.
        /// </summary>
        public static void Move(ILanguageData source, int itemId, int wordlisFromtId, int wordlistToId)
        {
            var lists = source.Wordlists;

            var listFrom = lists.FirstOrDefault(l => l.Id == wordlisFromtId);
            var listTo = lists.FirstOrDefault(l => l.Id == wordlistToId);

            if (listFrom == null || listTo == null)
                return;

            if (listFrom.UserWords.Contains(itemId))
                listFrom.UserWords.Remove(itemId);

            if (!listTo.UserWords.Contains(itemId))
                listTo.UserWords.Add(itemId);

            var words = source.UserWords;

            var item = words.FirstOrDefault(w => w.Id == itemId);

            if (item != null)
            {
                item.WordLists.Remove(wordlisFromtId);

                if (!item.WordLists.Contains(wordlistToId))
                    item.WordLists.Add(wordlistToId);
            }
                       
            source.UserWords = words;
            source.Wordlists = lists;
        }

    }
}
