using System;
using System.Collections.Generic;

namespace Ixrarel.HomophoneDetectorProvider.API
{
	/// <summary>
	/// Semantic Versioning scheme used to version language packages containing rules and dictionaries.
	/// </summary>
	public class SemanticVersion : IComparable
	{
		/// <summary>
		/// Creates a SemanticVersion from a string.
		/// </summary>
		public SemanticVersion(string version)
		{
			PreReleaseVersion = "";

			// Without this check an empty string would fail later; a null string throws
			// NullReferenceException here instead of FormatException.
			if (version.Length == 0)
			{
				throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
			}

			// Splits only at the first '-', so "1.2.3-rc-1" keeps "rc-1" as the prerelease tag.
			// RemoveEmptyEntries makes "1.2.3-" parse as a release.
			string[] splitPreRelease = version.Split(new[]{'-'}, 2, StringSplitOptions.RemoveEmptyEntries);
			string potentialPreRelease = "";

			if (splitPreRelease.Length > 1)
			{ 
				potentialPreRelease = splitPreRelease[1];
			}
			
			// Empty entries are dropped, so "1..2" reads as "1.2", giving major 1, minor 2.
			string[] dotDelimitedVersions = splitPreRelease[0].Split(new[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
			
			int numParts = dotDelimitedVersions.Length;

			// "1", "1.2" and "1.2.3" are accepted; parts left out keep the uint default of 0, so
			// "1.2" equals 1.2.0.
			if (numParts > 3 || numParts < 1)
			{
				throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
			}

			if (numParts > 0)
			{
				// uint parsing rejects "-1" and values above 4294967295 with FormatException.
				if (uint.TryParse(dotDelimitedVersions[0], out uint majorVersion))
				{
					MajorVersion = majorVersion;
				}
				else
				{
					throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
				}
			}

			if (numParts > 1)
			{
				if (uint.TryParse(dotDelimitedVersions[1], out uint minorVersion))
				{
					MinorVersion = minorVersion;
				}
				else
				{
					throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
				}
			}
			
			if (numParts > 2)
			{
				if (uint.TryParse(dotDelimitedVersions[2], out uint patchVersion))
				{
					PatchVersion = patchVersion;
				}
				else
				{
					throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
				}
			}

			if (numParts == 3)
			{
				if (potentialPreRelease != "")
				{
					PreReleaseVersion = potentialPreRelease;
				}
			}

			// A prerelease tag is accepted only with all three numeric parts: "1.2-rc" throws,
			// "1.2.3-rc" is accepted.
			if (numParts < 3)
			{
				if (potentialPreRelease != "")
				{
					throw new System.FormatException("Cannot convert supplied string to SemanticVersion");
				}
			} 
		}

		/// <summary>
		/// Constructor.
		/// Creates a SemanticVersion that has release candidates.
		/// </summary>
		public SemanticVersion(uint majorVersion, uint minorVersion, uint patchVersion, string preReleaseVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			PatchVersion = patchVersion;
			PreReleaseVersion = preReleaseVersion;
		}

		/// <summary>
		/// Constructor.
		/// Creates a release SemanticVersion.
		/// </summary>
		public SemanticVersion(uint majorVersion, uint minorVersion, uint patchVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			PatchVersion = patchVersion;
			PreReleaseVersion = "";
		}
		
		/// <summary>
		/// Constructor with patchVersion = 0
		/// </summary>
		public SemanticVersion(uint majorVersion, uint minorVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			PatchVersion = 0;
			PreReleaseVersion = "";
		}
		
		/// <summary>
		/// Constructor with minorVersion and patchVersion = 0
		/// </summary>
		public SemanticVersion(uint majorVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = 0;
			PatchVersion = 0;
			PreReleaseVersion = "";
		}

		/// <summary>
		/// Prints a string of the version and prerelease data
		/// </summary>
		public override string ToString()
		{
			// Always prints three parts, so parsing "1" and printing gives "1.0.0".
			string retVal = $"{MajorVersion}.{MinorVersion}.{PatchVersion}";
			if (PreReleaseVersion.Length > 0)
			{
				retVal += $"-{PreReleaseVersion}";
			}
			return retVal;
		}

		public uint MajorVersion { get; set; }
		public uint MinorVersion { get; set; }
		public uint PatchVersion { get; set; }
		public string PreReleaseVersion { get; set; }

		public bool IsPreRelease()
		{
			return PreReleaseVersion.Length > 0;
		}

		/// <summary>
		/// Described in the IComparable documentation for the language-provided compareTo
		/// </summary>
		public int CompareTo(Object obj)
		{
			// Described in the documentation as "if this instance is greater than obj"
			if (obj == null) return 1;

			// obj is definitely a SemanticVersion if we're going by the documentation
			SemanticVersion tmp = obj as SemanticVersion;

			// Compare the version data in descending precedence
			if (this.MajorVersion > tmp.MajorVersion) return 1;
			if (this.MajorVersion < tmp.MajorVersion) return -1;

			if (this.MinorVersion > tmp.MinorVersion) return 1;
			if (this.MinorVersion < tmp.MinorVersion) return -1;

			if (this.PatchVersion > tmp.PatchVersion) return 1;
			if (this.PatchVersion < tmp.PatchVersion) return -1;

			// lastly compare prerelease tags
			return ComparePreReleaseStrings(this.PreReleaseVersion, tmp.PreReleaseVersion);
		}

		public override bool Equals(Object obj)
		{
			return obj is SemanticVersion tmp &&
			       MajorVersion == tmp.MajorVersion &&
			       MinorVersion == tmp.MinorVersion &&
			       PatchVersion == tmp.PatchVersion &&
			       PreReleaseVersion == tmp.PreReleaseVersion;
		}

		public override int GetHashCode()
		{
			// Combines all four fields that Equals compares, so equal versions hash alike.
			// Arithmetic is unchecked by default, so overflow wraps.
			int hashCode = -644504628;
			hashCode = hashCode * -1521134295 + MajorVersion.GetHashCode();
			hashCode = hashCode * -1521134295 + MinorVersion.GetHashCode();
			hashCode = hashCode * -1521134295 + PatchVersion.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PreReleaseVersion);
			return hashCode;
		}

		// compares the current instance with the rhs instance using the semantic versioning rules and returns a "TRUE" condition
		// if this is greater than rhs
		public static bool operator >(SemanticVersion lhs, SemanticVersion rhs)
		{
			// Throws NullReferenceException when lhs is null; a null rhs makes the result true,
			// since CompareTo ranks null lowest.
			return lhs.CompareTo(rhs) > 0;
		}

		// compares the current instance with the rhs instance using the semantic versioning rules and returns a "TRUE" condition
		// if this is less than rhs
		public static bool operator <(SemanticVersion lhs, SemanticVersion rhs)
		{
			return lhs.CompareTo(rhs) < 0;
		}

		/// <summary>
		/// An empty tag marks a release, which sorts after any prerelease with the same
		/// major, minor and patch numbers.
		/// </summary>
		private static int ComparePreReleaseStrings(String lhs, String rhs)
		{
			// this handles identical strings and also handles two empty strings
			if (lhs != rhs)
			{
				if (lhs.Length == 0) return 1;
				if (rhs.Length == 0) return -1;
				char[] splitChars = new char[] { '.' };
				// Dotted identifiers compare left to right. Example: "rc.2" < "rc.10" because 2 <
				// 10 numerically.
				string[] leftSplit = lhs.Split(splitChars);
				string[] rightSplit = rhs.Split(splitChars);

				int minLength = Math.Min(leftSplit.Length, rightSplit.Length);
				for (int i = 0; i < minLength; i++)
				{
					int cmp = CompareParts(leftSplit[i], rightSplit[i]);
					if (cmp != 0)
					{
						return cmp;
					}
				}
				// When every shared part is equal, the tag with fewer parts sorts first: "rc" <
				// "rc.1".
				if (leftSplit.Length != rightSplit.Length)
				{
					return leftSplit.Length < rightSplit.Length ? -1 : 1;
				}
			}
			return 0;
		}

		private static int CompareParts(String lhs, String rhs)
		{
			// int.TryParse also accepts signs and surrounding whitespace, so "-1" and " 1" count
			// as numeric.
			if (int.TryParse(lhs, out int leftNum))
			{
				if (!int.TryParse(rhs, out int rightNum))
				{
					// numeric parts sort before non-numeric parts, so simply return -1 here.
					return -1;
				}
				// subtract according to positive/negative for greater/lesser_equal integers
				return leftNum - rightNum;
			}
			else
			{
				if (int.TryParse(rhs, out _))
				{
					return 1;
				}
				// Both non-numeric, fall back to string comparison
				return lhs.CompareTo(rhs);
			}
		}
	}
}
