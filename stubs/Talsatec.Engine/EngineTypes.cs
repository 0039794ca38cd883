// Stand-in: the data classes the speech/scan engine (a VB6 COM server, not available here) hands out.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Talsatec
{
	public static class modPrediction
	{
		public enum PredictionType
		{
			AsTyped = 0,
			Phonetic,
			InOrder,
			Anywhere
		}
	}

	public class ClsPredictionDictionaryFile
	{
		public string Name { get; set; }
	}

	public class ClassPronunciation
	{
		public ClassPronunciation(string source, string destination)
		{
			Source = source;
			Destination = destination;
		}

		public string Source { get; set; }
		public string Destination { get; set; }
		public bool WholeWordOnly { get; set; }
	}

	public static class EngineListExtensions
	{
		/// <summary>
		/// The engine's lists come as COM collections of strings.
		/// </summary>
		public static IEnumerable<string> ToIEnumerableString(this IEnumerable list)
		{
			return list.Cast<object>().Select(o => o.ToString());
		}
	}
}

namespace Talsatec.Engine
{
	public class ClsLanguage
	{
		public string LanguageCode { get; set; }
	}
}
