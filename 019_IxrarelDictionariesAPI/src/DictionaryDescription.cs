using System;

namespace Ixrarel.Dictionaries.API
{
    /// <summary>
    /// Describes one dictionary a provider offers; two descriptions with the same values are equal.
    /// </summary>
    public class DictionaryDescription : IEquatable<DictionaryDescription>
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string SourceLanguage { get; set; }
        public string TargetLanguage { get; set; }

        public bool Equals(DictionaryDescription other)
        {
            return other != null && Id == other.Id && DisplayName == other.DisplayName
                && SourceLanguage == other.SourceLanguage && TargetLanguage == other.TargetLanguage;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DictionaryDescription);
        }

        public override int GetHashCode()
        {
            return (Id ?? "").GetHashCode() ^ (SourceLanguage ?? "").GetHashCode() ^ (TargetLanguage ?? "").GetHashCode();
        }
    }
}
