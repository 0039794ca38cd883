/*
 * Holds one selectable voice: engine name, the name shown to users, and culture, all set once by
 * the constructor.
 */
using System.Globalization;

namespace Ixrarel.Voices.API
{
    public class VoiceOnSystem
    {
        public VoiceOnSystem(string name, string displayName, CultureInfo cultureInfo)
        {
            Name = name;
            DisplayName = displayName;
            CultureInfo = cultureInfo;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public CultureInfo CultureInfo { get; private set; }

        public override string ToString()
        {
            // Example: DisplayName "Nuance Anna" and Name "Nuance Anna (Ixrarel)" give "Nuance
            // Anna (Nuance Anna (Ixrarel))".
            return $"{DisplayName} ({Name})";
        }
    }
}
