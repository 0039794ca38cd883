// Stand-in for NHunspell's MyThes (not served): reads a MyThes thesaurus (.dat) file.
// The file's first line names its encoding; then each entry is "word|count" followed by count
// meaning lines "(part of speech)|term|term...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NHunspell
{
    public class MyThes
    {
        private readonly Dictionary<string, List<ThesMeaning>> _entries = new Dictionary<string, List<ThesMeaning>>();

        public MyThes(string datFile)
        {
            var bytes = File.ReadAllBytes(datFile);
            var firstLine = Encoding.ASCII.GetString(bytes).Split('\n')[0].Trim();
            var lines = ReadEncoding(firstLine).GetString(bytes).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

            for (int i = 1; i < lines.Length; i++)
            {
                var head = lines[i].Split('|');
                int count;
                if (head.Length != 2 || !int.TryParse(head[1], out count))
                {
                    continue;
                }
                var meanings = new List<ThesMeaning>();
                for (int n = 0; n < count && i + 1 < lines.Length; n++)
                {
                    var fields = lines[++i].Split('|');
                    var synonyms = fields.Skip(1).Where(s => s.Length > 0).ToList();
                    var description = (fields[0] + " " + synonyms.FirstOrDefault()).Trim();
                    meanings.Add(new ThesMeaning(description, synonyms));
                }
                _entries[head[0]] = meanings;
            }
        }

        public ThesResult Lookup(string word)
        {
            List<ThesMeaning> meanings;
            return word != null && _entries.TryGetValue(word, out meanings) ? new ThesResult(meanings) : null;
        }

        /// <summary>
        /// Falls back to the root word that the speller finds for an inflected form.
        /// </summary>
        public ThesResult Lookup(string word, Hunspell stemming)
        {
            var result = Lookup(word);
            if (result == null && stemming != null)
            {
                var root = stemming.Root(word);
                if (!string.IsNullOrEmpty(root) && root != word)
                {
                    result = Lookup(root);
                }
            }
            return result;
        }

        private static Encoding ReadEncoding(string name)
        {
            foreach (var candidate in new[] { name, name.Replace("ISO8859", "ISO-8859") })
            {
                try
                {
                    return Encoding.GetEncoding(candidate);
                }
                catch (ArgumentException)
                {
                }
            }
            return Encoding.UTF8;
        }
    }

    public class ThesResult
    {
        public ThesResult(List<ThesMeaning> meanings)
        {
            Meanings = meanings;
        }

        public List<ThesMeaning> Meanings { get; }
    }

    public class ThesMeaning
    {
        public ThesMeaning(string description, List<string> synonyms)
        {
            Description = description;
            Synonyms = synonyms;
        }

        public string Description { get; }

        public List<string> Synonyms { get; }
    }
}
