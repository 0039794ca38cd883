using System;

namespace Ixrarel.SpellCheckProvider.API
{
    public enum LookupType
    {
        SingleWord,
        DoubleWord,
        Lexicon,
        BigWord,
        Exact,
        COMBINE,
        SpellingCompoundReversed
    }

    public enum PredictionType
    {
        Undefined,
        Standard,
        Corrective
    }

    /// <summary>
    /// Represents a spelling suggestion for a word or phrase.
    /// </summary>
    public class Suggestion
    {
        #region Constructors

        /// <summary>
        /// Constructor for a spelling suggestion. Takes two texts. The text for the suggestion to be used
        /// in '''spell.check''' operations and the text to be displayed. If this is a suggestion to an
        /// unknown word, the display text is one that is suitable for concatenation.
        /// Example: If a user has typed "recieve" and we suggest "receive", recieve will be a Suggestion
        /// for which receive is the text and "receive" is the display text.
        /// If the user has typed "recieveing" and we suggest "receive", then the suggestion would have
        /// the invocation text "receive" and the display text "receiv".
        /// </summary>
        /// <param name="resultText">Text to use in spell check operation, as well as result text of the Suggestion</param>
        /// <param name="displayText">Text to display</param>
        /// <param name="lookUpType">The lookup value in the speller</param>
        /// <param name="predictionType">Kind of prediction this suggestion represents</param>
        public Suggestion(
            string resultText,
            string displayText,
            LookupType lookUpType,
            PredictionType predictionType)
        {
            // Both texts must be non-null; an empty string is allowed.
            if (resultText == null || displayText == null)
            {
                throw new ArgumentException("A Suggestion instance cannot be created with null text parameters.");
            }
            ResultText = resultText;
            DisplayText = displayText;
            LookUpType = lookUpType;
            PredictionType = predictionType;
            // Text is always the same as ResultText.
            Text = ResultText;
        }

        /// <summary>
        /// Constructor for a spelling suggestion.
        /// Takes two texts. The text for the suggestion to be used in '''spell.check''' operations and 
        /// the text to be displayed.
        /// If this is a suggestion to an unknown word, the display text is one that is suitable for 
        /// concatenation.
        /// Please note that this constructor provides a default value of PredictionType.Undefined 
        /// for the 'predictionType' parameter. This makes sense for suggestions that are spelling
        /// suggestions, not likewise for word predictions or corrective word predictions.
        /// Therefore if you are using this constructor to provide a word prediction or corrective 
        /// word prediction, please do strive to use the alternate constructor and specify an 
        /// appropriate predictionType.
        /// </summary>
        /// <param name="resultText">Text to use in spell check operation, as well as result text of the Suggestion</param>
        /// <param name="displayText">Text to display</param>
        /// <param name="lookUpType">The lookup value in the speller</param>
        public Suggestion(
            string resultText,
            string displayText,
            LookupType lookUpType)
            : this(resultText, displayText, lookUpType, PredictionType.Undefined)
        { }

        /// <summary>
        /// Constructor for a spelling suggestion. Takes only one text parameter. The text for the suggestion
        /// to be used both in '''spell.check''' operations and as display text.
        /// </summary>
        /// <param name="resultText">Text to use in spell check operation, as well as to display</param>
        /// <param name="lookUpType">Pass LookUpType.SingleWord or LookUpType.DoubleWord. Kind of lookup to make.</param>
        public Suggestion(
            string resultText,
            LookupType lookUpType)
        {
            if (resultText == null)
            {
                throw new ArgumentException("A Suggestion instance cannot be created with a null text parameter.");
            }
            ResultText = resultText;
            DisplayText = resultText;
            LookUpType = lookUpType;
            PredictionType = PredictionType.Undefined; ;
            Text = resultText;
        }

        /// <summary>
        /// Text to be used in '''spell.check''' operations.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Text to be used as the result of a spell check operation.
        /// </summary>
        public string ResultText { get; }

        /// <summary>
        /// Text to be displayed in the UI.
        /// </summary>
        public string DisplayText { get; }

        /// <summary>
        /// What engine lookup method to use.
        /// </summary>
        public LookupType LookUpType { get; }

        /// <summary>
        /// Suggestion direction.
        /// </summary>
        public PredictionType PredictionType { get; }

        #endregion Constructors

        #region Methods

        public override string ToString() => ResultText;

        /// <summary>
        /// The hash uses the same four fields as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = ResultText?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) + (DisplayText?.GetHashCode() ?? 0);
                hashCode = ((hashCode * 397) ^ (int)LookUpType) ^ (int)PredictionType;
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Equality needs an exact type match, so an instance of a derived type never equals a
            // base Suggestion.
            if (obj.GetType() != GetType()) return false;
            return Equals((Suggestion)obj);
        }

        private bool Equals(Suggestion other)
        {
            return
                string.Equals(ResultText, other.ResultText) &&
                string.Equals(DisplayText, other.DisplayText) &&
                LookUpType == other.LookUpType &&
                PredictionType == other.PredictionType;
        }
        #endregion Methods
    }
}
