/*
 * Represents a version as major, minor and patch numbers plus an optional pre-release tag, either
 * parsed from text such as 1.2.3-beta.1 or built from numbers. Ordering comes from CompareTo,
 * which compares the three numbers in turn and then the tags through ComparePreReleaseStrings and
 * CompareParts. Equals and GetHashCode use the same four fields, while == is not overloaded and so
 * stays reference equality.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// This adheres to the version number conventions for Semantic Versions
// cf. https://semver.org/
namespace Ixrarel.SpellCheckProvider.API
{
    public class SemanticVersion : IComparable
    {
        /// <summary>
        /// Splits at the first '-' only, so in 1.2.3-rc-1 the tag is rc-1. The numeric part takes
        /// one to three dot-separated unsigned numbers, and an omitted minor or patch stays 0, so
        /// "2" gives 2.0.0.
        /// </summary>
        public SemanticVersion(string version)
        {
            // Set before any parsing so that a version without a tag holds "" rather than null,
            // because ToString and IsPreRelease read its Length.
            PreReleaseVersion = "";
            // An empty string is refused here; otherwise the split below would return no entries
            // to index.
            if (version.Length == 0)
            {
                throw new FormatException("Cannot convert supplied string to SemanticVersion");
            }
            var versionWithOptionalPreRelease = version.Split(new[] { '-' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var preReleaseString = "";
            if (versionWithOptionalPreRelease.Length > 1)
            {
                preReleaseString = versionWithOptionalPreRelease[1];
            }
            string[] versionNumbers = versionWithOptionalPreRelease[0].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var numberOfParts = versionNumbers.Length;
            if (numberOfParts > 3 || numberOfParts < 1)
            {
                throw new FormatException("Cannot convert supplied string to SemanticVersion");
            }
            if (numberOfParts > 0)
            {
                uint part;
                if (UInt32.TryParse(versionNumbers[0], out part))
                {
                    MajorVersion = part;
                }
                else
                {
                    throw new FormatException("Cannot convert supplied string to SemanticVersion");
                }
            }
            if (numberOfParts > 1)
            {
                uint part;
                if (UInt32.TryParse(versionNumbers[1], out part))
                {
                    MinorVersion = part;
                }
                else
                {
                    throw new FormatException("Cannot convert supplied string to SemanticVersion");
                }
            }
            if (numberOfParts > 2)
            {
                uint part;
                if (UInt32.TryParse(versionNumbers[2], out part))
                {
                    PatchVersion = part;
                }
                else
                {
                    throw new FormatException("Cannot convert supplied string to SemanticVersion");
                }
            }
            // A tag is accepted only after all three numbers: 1.2.3-rc keeps rc, while 1.2-rc
            // throws below.
            if (numberOfParts == 3 && preReleaseString != "")
            {
                PreReleaseVersion = preReleaseString;
            }
            if (numberOfParts < 3 && preReleaseString != "")
            {
                throw new FormatException("Cannot convert supplied string to SemanticVersion");
            }
        }

        /// <summary>
        /// Stores the tag as given, without the checks that the string constructor applies.
        /// </summary>
        public SemanticVersion(uint majorVersion, uint minorVersion, uint patchVersion, string preReleaseVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            PatchVersion = patchVersion;
            PreReleaseVersion = preReleaseVersion;
        }

        public SemanticVersion(uint majorVersion, uint minorVersion, uint patchVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            PatchVersion = patchVersion;
            PreReleaseVersion = "";
        }

        public SemanticVersion(uint majorVersion, uint minorVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            PatchVersion = 0;
            PreReleaseVersion = "";
        }

        public SemanticVersion(uint majorVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = 0;
            PatchVersion = 0;
            PreReleaseVersion = "";
        }

        /// <summary>
        /// Always prints three numbers, so new SemanticVersion(4) gives 4.0.0, and appends -tag
        /// only when a tag is set.
        /// </summary>
        public override string ToString()
        {
            string versionString = MajorVersion.ToString() + "." + MinorVersion.ToString() + "." + PatchVersion.ToString();
            if (PreReleaseVersion.Length > 0)
            {
                versionString += "-" + PreReleaseVersion;
            }
            return versionString;
        }

        public uint MajorVersion { get; set; }

        public uint MinorVersion { get; set; }

        public uint PatchVersion { get; set; }

        public string PreReleaseVersion { get; set; }

        /// <summary>
        /// Is this version a preRelease (alpha or beta) version?
        /// </summary>
        /// <returns></returns>
        public bool IsPreRelease()
        {
            // True for any non-empty tag, including one passed to the four-argument constructor.
            return PreReleaseVersion.Length > 0;
        }

        /// <summary>
        /// CompareTo compares 2 versions
        /// </summary>
        /// <param name="obj">the right hand side of the comparison</param>
        /// <returns>1 if this version is greater, -1 if this version is lesser, and 0 if versions are equal</returns>
        public int CompareTo(object obj)
        {
            // Any version ranks above null.
            if (obj == null)
            {
                return 1;
            }

            SemanticVersion rhs = obj as SemanticVersion;
            // Compares major, then minor, then patch as numbers, so 1.10.0 ranks above 1.2.9; the
            // tags decide only when all three match.
            if (this.MajorVersion > rhs.MajorVersion)
            {
                return 1;
            }
            if (this.MajorVersion < rhs.MajorVersion)
            {
                return -1;
            }
            if (this.MinorVersion > rhs.MinorVersion)
            {
                return 1;
            }
            if (this.MinorVersion < rhs.MinorVersion)
            {
                return -1;
            }
            if (this.PatchVersion > rhs.PatchVersion)
            {
                return 1;
            }
            if (this.PatchVersion < rhs.PatchVersion)
            {
                return -1;
            }
            return ComparePreReleaseStrings(PreReleaseVersion, rhs.PreReleaseVersion);
        }

        /// <summary>
        /// Tags are compared with string ==, so two versions are equal only when their tags are
        /// identical.
        /// </summary>
        public override bool Equals(object obj)
        {
            SemanticVersion s = obj as SemanticVersion;
            return s != null && this.MajorVersion == s.MajorVersion && this.MinorVersion == s.MinorVersion && this.PatchVersion == s.PatchVersion && this.PreReleaseVersion == s.PreReleaseVersion;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing under
            // checked arithmetic.
            unchecked
            {
                int hashCode = -644504628;
                hashCode = (-1521134295 * hashCode) + MajorVersion.GetHashCode();
                hashCode = (-1521134295 * hashCode) + MinorVersion.GetHashCode();
                hashCode = (-1521134295 * hashCode) + PatchVersion.GetHashCode();
                hashCode = (-1521134295 * hashCode) + EqualityComparer<string>.Default.GetHashCode(PreReleaseVersion);
                return hashCode;
            }
        }

        /// <summary>
        /// Both operators delegate to CompareTo; no &gt;= or &lt;= operators are defined.
        /// </summary>
        public static bool operator >(SemanticVersion lhs, SemanticVersion rhs)
        {
            return lhs.CompareTo(rhs) > 0;
        }

        public static bool operator <(SemanticVersion lhs, SemanticVersion rhs)
        {
            return lhs.CompareTo(rhs) < 0;
        }

        /// <summary>
        /// Compares dot-separated parts in turn. If every shared part ties, the tag with fewer
        /// parts ranks lower, so alpha comes before alpha.1. Numeric parts compare as numbers, so
        /// beta.2 comes before beta.11.
        /// </summary>
        private static int ComparePreReleaseStrings(string lhs, string rhs)
        {
            if (lhs == rhs)
            {
                return 0;
            }
            // A release version ranks above any pre-release of the same version.
            if (lhs.Length == 0)
            {
                return 1;
            }
            if (rhs.Length == 0)
            {
                return -1;
            }
            char[] separator = { '.' };
            var lhsParts = lhs.Split(separator);
            var rhsParts = rhs.Split(separator);
            int partsToCompare = Math.Min(lhsParts.Length, rhsParts.Length);
            for (int i = 0; i < partsToCompare; i++)
            {
                var result = CompareParts(lhsParts[i], rhsParts[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            if (lhsParts.Length != rhsParts.Length)
            {
                return lhsParts.Length < rhsParts.Length ? -1 : 1;
            }
            return 0;
        }

        /// <summary>
        /// A numeric part ranks below a text part, so 1 comes before beta. Two numbers return their
        /// difference, so 2 against 11 gives -9. Two text parts use string.CompareTo, which is
        /// culture-sensitive.
        /// </summary>
        private static int CompareParts(string lhs, string rhs)
        {
            int lhsAsInteger, rhsAsInteger;
            if (Int32.TryParse(lhs, out lhsAsInteger))
            {
                if (!Int32.TryParse(rhs, out rhsAsInteger))
                {
                    return -1;
                }
                return lhsAsInteger - rhsAsInteger;    // Note the same trick as dotnet
            }
            if (Int32.TryParse(rhs, out rhsAsInteger))
            {
                return 1;
            }
            return lhs.CompareTo(rhs);
        }
    }
}
