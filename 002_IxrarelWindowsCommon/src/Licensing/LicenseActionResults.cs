/*
 * Outcome codes for license activation and for user registration.
 */
namespace Ixrarel.Windows.Common.Licensing
{
    public enum LicenseActivationResult
    {
        Success,
        WrongActivationCode,
        TooManyActivations,
        EmptyClaimsList,
        ExceptionDuringActivation,
        ValidAddonKey,
        WrongAppIdActivation,
        WrongAppIdSite,
        WrongDateOnComputer,
        LicenseNotFoundForGuid
    }

    public enum LicenseRegistrationResult
    {
        Success,
        Failure,
        EmailAlreadyExists,
        /// <summary>
        /// UserRegisteredSuccessfully equals Success (0), so the two compare equal.
        /// </summary>
        UserRegisteredSuccessfully = Success
    }
}
