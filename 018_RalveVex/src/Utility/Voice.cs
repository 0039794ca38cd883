/*
 * Splits a display string at its last " - " into a voice name and language, and ToString joins
 * them back in the same form.
 */
namespace RalveVex.Utility
{
	public class Voice
	{
		public string Name { get; set; }
		public string Language { get; set; }

		public Voice(string display)
		{
			if (display.Contains(" - "))
			{
				// For example, "A - B - en" gives Name "A - B" and Language "en".
				Name = display.Substring(0, display.LastIndexOf(" - "));
				Language = display.Substring(display.LastIndexOf(" - ") + 3);
			}
			else
			{
				// Language stays null, so ToString returns just the name.
				Name = display;
			}
		}

		public override string ToString()
		{
			if (string.IsNullOrWhiteSpace(Language))
				return Name??"";
			return Name + " - " + Language;
		}
	}
}
