/*
 * Describes one spelling error: its span in the text, the corrective action and the replacement.
 */
namespace Ixrarel.SpellCheckProvider.API
{
    public interface ISpellingError
    {
        CorrectiveAction CorrectiveAction { get; }

        int Length { get; }

        string Replacement { get; }

        int StartIndex { get; }
    }
}
