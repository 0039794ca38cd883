/*
 * Case-insensitive, invariant-culture string equality as an extension, where two nulls count as
 * equal.
 */
using System;

namespace Ixrarel.Authorization.Client
{
	internal static class StringComparer
	{
		public static bool CompareCaseInsensitiveWith(this string aString, string anotherString)
		{
			return string.Equals(aString, anotherString, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
