using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    /// <summary>
    /// Reads and writes one engine setting as text and describes its values.
    /// </summary>
    internal interface ICoreSpellCheckerOptionHandler
    {
        void SetValue(string value);
        string GetValue();
        string ValueDescription { get; }
        IEnumerable<string> Labels { get; }
    }
}
