/*
 * Carries a maximum activation count and the number already used.
 */
namespace Ixrarel.Authorization.Common.DTO
{
    public class ActivationUsage
    {
        public int MaxActivations;
        public int UsedActivations;
    }

}
