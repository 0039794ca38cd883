/*
 * Marks a verification state as needing suggestions only when it is NotFound or ForbiddenSpelling;
 * Check reports just these states.
 */
namespace Ixrarel.SpellCheckProvider.Verification
{
    public static class VerificationStateMethods
    {
        public static bool NeedsSuggestions(this VerificationState verification)
        {
            return verification == VerificationState.NotFound || verification == VerificationState.ForbiddenSpelling;
        }
    }
}
