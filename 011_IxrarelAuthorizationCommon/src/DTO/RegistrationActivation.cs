/*
 * Registration contact data for an activation code, combined with its verified flag and activation
 * counts.
 */
namespace Ixrarel.Authorization.Common.DTO
{
    public class RegistrationActivation
    {
        public string ActivationCode;
        public string Email;
        public string Phone;
        public bool Verified;
        public int MaxActivations;
        public int UsedActivations;
    }
}
