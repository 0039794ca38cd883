using System.Globalization;

namespace Ixrarel.SpellCheckProvider.Utilities
{
    /// <summary>
    /// Names a speller language in the current UI language.
    /// </summary>
    public static class LocalizedNameCollection
    {
        public static string GetNameFor(string cultureId)
        {
            try
            {
                return new CultureInfo(cultureId).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                return cultureId;
            }
        }
    }
}
