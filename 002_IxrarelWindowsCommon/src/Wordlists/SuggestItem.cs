/*
 * Holds one suggestion row: id, key, word text, optional lookup type and word positions; a null
 * lookup type marks a grammar item.
 */
using System.Collections.Generic;
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.Windows.Common.Wordlists
{
	public class SuggestItem 
	{
		public int Id { get; set; }
		public string Key { get; set; }
		public string Word { get; set; }

		public LookupType? LookUpType { get; set; }

		public List<WordPositionInfo> WordPositionInfos { get; internal set; }
	}
}
