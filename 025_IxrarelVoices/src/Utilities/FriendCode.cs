/*
 * Turns three fixed integer tables into one string by subtracting 4000 from each value and casting
 * the result to a character. SapiVoice says that string before the text for listed voices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixrarel.Voices.Utilities
{
	/// <summary>
	/// Builds the string spoken before Ixrarel voices: header, then hash, then footer.
	/// </summary>
	internal static class FriendCode
	{
		private static readonly List<int> Header = new List<int> { 4076, 4105, 4078, 4103, 4072, 4101, 4065, 4100, 4069, 4114, 4095 };

		private static readonly List<int> Footer = new List<int> { 4095, 4076, 4105, 4078, 4103, 4070, 4111, 4079, 4116, 4069, 4114 };

		private static readonly List<int> FriendHash = new List<int>
		{
			// FRIEND_HASH_PLACEHOLDER
		};


		public static string Code
		{
			get
			{
				// The string is rebuilt on each read, and the concatenation order sets the
				// character order.
				return ToText(Header.Concat(FriendHash).Concat(Footer));
			}
		}

		private static string ToText(IEnumerable<int> nums)
		{
			var sb = new StringBuilder();
			foreach (var num in nums)
			{
				sb.Append((char)(num - 4000));
			}
			return sb.ToString();
		}
	}
}
