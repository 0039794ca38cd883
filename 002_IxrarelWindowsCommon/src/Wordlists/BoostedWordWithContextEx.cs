/*
 * A settable copy of a word with its left-side context and boost. It has a parameterless
 * constructor and a constructor that copies all three values from a BoostedWordWithContext.
 */
using Ixrarel.SpellCheckProvider.API;
using System.Xml.Serialization;

namespace Ixrarel.Windows.Common.Wordlists
{
	public class BoostedWordWithContextEx
	{
		public string LeftSideContext { get; set; }
		public int Boost { get; set; }
		public string Word { get; set; }

		public BoostedWordWithContextEx()
		{
		}

		public BoostedWordWithContextEx(string leftSideContext, string word, int boost)
		{
			LeftSideContext = leftSideContext;
			Word = word;
			Boost = boost;
		}

		public BoostedWordWithContextEx(BoostedWordWithContext boostedWordWithContext)
		{
			LeftSideContext = boostedWordWithContext.LeftSideContext;
			Word = boostedWordWithContext.Word;
			Boost = boostedWordWithContext.Boost;
		}		
	}
}
