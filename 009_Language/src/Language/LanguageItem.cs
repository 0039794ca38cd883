/*
 * Holds one row of the language list: its code, its display name and whether it is ticked to show.
 */
namespace Language
{
    public class LanguageItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }

        public LanguageItem(string code, string name, bool enabled)
        {
            Code = code;
            Name = name;
            Enabled = enabled;
        }
    }
}
