/*
 * Parses plist XML into a dictionary whose values are dynamic: strings, ints, floats, bools, lists
 * and nested parsers for inner dicts. The parser instance itself holds the top-level dict's
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Ixrarel.Windows.Common.LanguageProfiles.Dialect
{
    // a very, very simple PList parser
    public class PListSimpleParser : Dictionary<string, dynamic>
    {
        public PListSimpleParser()
        {
        }

        public PListSimpleParser(string content)
        {
            Parse(content);
        }

        private void Parse(string content)
        {
            // Clears first so a parser only ever holds the entries of the latest content.
            this.Clear();
            var xml = XDocument.Parse(content);
            var els = xml.Element("plist").Element("dict").Elements();
            Parse(this, els);
        }

        private void Parse(PListSimpleParser dict, IEnumerable<XElement> elements)
        {
            // Sibling elements must alternate key, value; an odd count makes ElementAt throw on
            // the last key. The key element's name is not checked, and a repeated key overwrites
            // the earlier value.
            for (int index = 0; index < elements.Count(); index += 2)
            {
                var key = elements.ElementAt(index);
                var value = elements.ElementAt(index + 1);
                dict[key.Value] = ParseValue(value);
            }
        }

        private List<dynamic> ParseArray(IEnumerable<XElement> elements)
        {
            var list = new List<dynamic>();
            foreach (var el in elements)
            {
                list.Add(ParseValue(el));
            }
            return list;
        }

        private dynamic ParseValue(XElement val)
        {
            var valtype = val.Name.ToString();
            switch (valtype)
            {
                case "string":
                    return val.Value;
                case "integer":
                    // int.Parse uses the current culture and throws on non-integer text.
                    return int.Parse(val.Value);
                case "real":
                    // Invariant culture makes "1.5" parse as 1.5 regardless of the machine's
                    // decimal separator.
                    return float.Parse(val.Value, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "dict":
                    // A nested dict becomes its own PListSimpleParser, so callers can index it
                    // like the top level.
                    var pv = new PListSimpleParser();
                    Parse(pv, val.Elements());
                    return pv;
                case "array":
                    return ParseArray(val.Elements());
                default:
                    // Any other element type, such as date or data, aborts the whole parse with
                    // this exception.
                    throw new ArgumentException("Unsupported");
            }
        }
    }
}
