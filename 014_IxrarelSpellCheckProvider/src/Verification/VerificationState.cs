/*
 * Results of checking a word; NotFound is an alias of NotVerified, value 0.
 */
namespace Ixrarel.SpellCheckProvider.Verification
{
    public enum VerificationState
    {
        NotVerified = 0,
        VerifiedCorrectCapitalization = 1,
        VerifiedIncorrectCapitalization = 2,
        NotFound = NotVerified,
        ForbiddenSpelling = 3
    }
}
