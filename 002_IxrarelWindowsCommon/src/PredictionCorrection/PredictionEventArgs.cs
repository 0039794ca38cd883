using System;
using Ixrarel.Windows.Interop.Documents;

namespace Ixrarel.Windows.Common.PredictionCorrection
{
	/// <summary>
    ///   EventArgs class for predictions and corrections
	/// </summary>	
	public class PredictionEventArgs : EventArgs
	{
		/// <summary>
        /// Init a new instance
		/// </summary>
		/// <param name="key">Key Pressed</param>
		public PredictionEventArgs(char key, bool isValidWords, WordInfo wordInfo, string previousText)
		{
			// The key character is stored in the int Key property through an implicit char to int
			// conversion.
			Key = key;
			WordInfo = wordInfo;	
			PreviousText = previousText;
			IsValidWords = isValidWords;
		}

		/// <summary>
        /// Init a new instance
		/// </summary>
		public PredictionEventArgs(bool isValidWords)
		{
			// Only the validity flag is set; Key stays 0 and WordInfo and PreviousText stay null.
			IsValidWords = isValidWords;
		}

		/// <summary>
		/// IsValidWords
		/// </summary>
		public bool IsValidWords { get; set; }

		/// <summary>
		/// Gets or Sets IsPredictionTurnedOn
		/// </summary>
		public bool IsPredictionTurnedOn { get; set; }

		/// <summary>
		/// Gets or Sets Key
		/// </summary>
		public int Key { get; set; }

		public string PreviousText { get; set; }

		public WordInfo WordInfo { get; set; }
	}
}
