/*
 * A user rule (id, attribute, value) that records the ids of the word lists it belongs to,
 * serialized either through DataContract or as XML attributes. Equality compares the id,
 * attribute, value and the set of list ids. The static helpers keep membership consistent in both
 * directions: each WordList's UserRules holds rule ids, and each rule's WordLists holds list ids.
 * Copy, Remove and Move update both sides. Move also moves the boosted word with the same text
 * when no other rule shares that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Helpers;

namespace Ixrarel.Windows.Common.Wordlists
{
	[DataContract]
	public class UserRuleExt : UserRule, IXmlSerializable
	{
		/// <summary>
		/// Attribute and Value are stored in this class's own properties as well as passed to the
		/// base constructor.
		/// </summary>
		public UserRuleExt(int id, string attribute, string value) : base(attribute, value)
		{
			Id = id;
			Attribute = attribute;
			Value = value;
			WordLists = new List<int>();
		}
		public UserRuleExt(int id, string attribute, string value, int wordListId) : base(attribute, value)
		{
			Id = id;
			Attribute = attribute;
			Value = value;
			WordLists = new List<int> { wordListId };
		}

		/// <summary>
		/// Parameterless form for serializers; the base receives empty strings and the list of ids
		/// starts empty.
		/// </summary>
		public UserRuleExt() : base("", "")
		{
			WordLists = new List<int>();
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Attribute { get; set; }
		[DataMember]
		public string Value { get; set; }
		[DataMember]
		public List<int> WordLists { get; set; }


		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// List ids are written comma-joined, e.g. [1, 3] becomes "1,3"; an empty list writes an
		/// empty string.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Id", Id.ToString());
			writer.WriteAttributeString("Attribute", Attribute);
			writer.WriteAttributeString("Value", Value);
			writer.WriteAttributeString("MemberOfWordList", string.Join(",", WordLists));
		}

		/// <summary>
		/// Id must parse as an integer. A missing or empty MemberOfWordList leaves WordLists as the
		/// constructor built it. Skip moves the reader past this element so the caller continues at
		/// the next one.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			Id = int.Parse(reader.GetAttribute("Id"));
			Attribute = reader.GetAttribute("Attribute");
			Value = reader.GetAttribute("Value");
			var wordLists = reader.GetAttribute("MemberOfWordList");
			if (!string.IsNullOrEmpty(wordLists))
			{
				WordLists = wordLists.Split(',').Select(int.Parse).ToList();
			}

			reader.Skip();
		}

		/// <summary>
		/// The static object.Equals avoids re-entering this operator; two nulls compare equal, and
		/// one null compares unequal.
		/// </summary>
		public static bool operator ==(UserRuleExt par1, UserRuleExt par2)
		{
			if (Equals(par1, null))
			{
				return Equals(par2, null);
			}

			return par1.Equals(par2);
		}

		public static bool operator !=(UserRuleExt par1, UserRuleExt par2)
		{
			return !(par1 == par2);
		}

		/// <summary>
		/// Except works on sets, so list order and duplicates are ignored: [1, 1, 2] equals [2, 1].
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is UserRuleExt))
			{
				return false;
			}

			var rule = (UserRuleExt) obj;
			if (Id != rule.Id)
			{
				return false;
			}

			if (Attribute != rule.Attribute)
			{
				return false;
			}

			if (Value != rule.Value)
			{
				return false;
			}

			// Checks that both rules belong to the same set of lists.
			return !WordLists.Except(rule.WordLists).Any() && !rule.WordLists.Except(WordLists).Any();
		}

		/// <summary>
		/// List ids are de-duplicated and XOR-combined, so order and duplicates leave the hash
		/// unchanged, consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode() ^
			       Tuple.Create(Attribute, Value).GetHashCode() ^
			       WordLists.Distinct().Aggregate(0, (a, b) => a.GetHashCode() ^ b.GetHashCode());
		}

		/// <summary>
		/// Ids below 1 are redirected to the default list. Each side gains its id at most once. A
		/// list with the target id and a rule with itemId are expected to exist.
		/// </summary>
		public static void Copy(int itemId, int wordlistToId, ref List<WordList> wordlists, ref List<UserRuleExt> userRules)
		{
			if (wordlistToId < 1)
			{
				wordlistToId = WordListService.DefaultWordListId;
			}

			var wordlist = wordlists.FirstOrDefault(a => a.Id == wordlistToId);

			if (!wordlist.UserRules.Contains(itemId))
			{
				wordlist.UserRules.Add(itemId);
			}

			var userRule = userRules.FirstOrDefault(a => a.Id == itemId);
			// Adds the list id only if not already present.
			if (!userRule.WordLists.Contains(wordlistToId))
			{
				userRule.WordLists.Add(wordlistToId);
			}
		}

		/// <summary>
		/// wordlistId 0 deletes the rule from the rule collection and from every list. Any other id
		/// detaches the rule from that list only, and deletes the rule once no list references it.
		/// </summary>
		public static void Remove(ILanguageData source, int id, int wordlistId)
		{

			var wordLists = source.Wordlists;

			if (wordlistId == 0)
			{
				source.UserRules = source.UserRules.Where(a => a.Id != id).ToList(); // Remove all

				foreach (var wordlist in wordLists)
				{
					if (wordlist.UserRules.Contains(id))
					{
						wordlist.UserRules.Remove(id);
					}
				}
			}
			else
			{
				var wordlist = wordLists.FirstOrDefault(a => a.Id == wordlistId);
				if (wordlist != null && wordlist.UserRules.Contains(id))
				{
					wordlist.UserRules.Remove(id);
				}

				var userRules = source.UserRules;
				// First throws if no rule has this id.
				var userRule = source.UserRules.First(a => a.Id == id);
				if (userRule.WordLists.Contains(wordlistId))
				{
					userRule.WordLists.Remove(wordlistId);
				}

				// Example: a rule in lists 2 and 5 removed from list 2 is kept; a later removal
				// from list 5 deletes it.
				if (!wordLists.Any(a => a.UserRules.Contains(id)))
				{
					userRules = userRules.Where(a => a.Id != id).ToList();
				}

				source.UserRules = userRules;
			}

			source.Wordlists = wordLists;
		}

		/// <summary>
		/// If either list is missing, nothing changes.
		/// </summary>
		public static void Move(ILanguageData source, int itemId, int wordlisFromtId, int wordlistToId)
		{
			var wordLists = source.Wordlists;
			var fromWordlist = wordLists.FirstOrDefault(a => a.Id == wordlisFromtId);
			var toWordlist = wordLists.FirstOrDefault(a => a.Id == wordlistToId);

			if (fromWordlist == null || toWordlist == null)
			{
				return;
			}

			if (fromWordlist.UserRules.Contains(itemId))
			{
				fromWordlist.UserRules.Remove(itemId);
			}

			if (!toWordlist.UserRules.Contains(itemId))
			{
				toWordlist.UserRules.Add(itemId);
			}
			
			var userRules = source.UserRules;
			var item = userRules.FirstOrDefault(a => a.Id == itemId);
			item.WordLists.Remove(wordlisFromtId);
			if (!item.WordLists.Contains(wordlistToId))
			{
				item.WordLists.Add(wordlistToId);
			}

			
			// Rules and lists are written back before BoostedWordEx.Move is called with the same
			// source.
			if (!source.UserRules.Any(a => a.Value == item.Value && a.Id != itemId))
			{
				var userWord = source.UserWords.FirstOrDefault(a => a.Word == item.Value);
				source.UserRules = userRules;
				source.Wordlists = wordLists;

				if (userWord != null)
				{
					BoostedWordEx.Move(source, userWord.Id, wordlisFromtId, wordlistToId);
				}
			}
			else
			{
				source.UserRules = userRules;
				source.Wordlists = wordLists;
			}
		}
	}
}
