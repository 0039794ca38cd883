/*
 * A binding validation rule that accepts a value only if its text is made entirely of letters.
 * Otherwise it returns a translated message with the value filled in.
 */
using System.Linq;
using System.Globalization;
using System.Windows.Controls;
using Ixrarel.Windows.Common.Localization;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class WordLettersValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null and empty strings pass. "ab c" fails because of the space, while accented
            // letters pass since char.IsLetter covers all Unicode letters.
            if (value != null && !value.ToString().All(char.IsLetter))
                return new ValidationResult(false, string.Format(TranslationSource.Instance["WordLettersValidationRule_Message"], value));
            else
                return new ValidationResult(true, null);
        }
    }
}
