/*
 * Defines the request contract and the type names that travel in its RequestType field.
 * RequestDecoder resolves the request class from that field by name, so each constant must equal a
 * class name in the Ixrarel.Authorization.Common.Requests namespace.
 */
using Newtonsoft.Json;

namespace Ixrarel.Authorization.Common.Requests
{
    public static class RequestTypes
    {
        public const string ActivateDesktop = "ActivateDesktopRequest";
        public const string ActivateDesktopWithGuid = "ActivateDesktopWithGuidRequest";
        public const string ActivateSiteLicense = "ActivateSiteLicenseRequest";
        public const string DeactivateDesktop = "DeactivateDesktopRequest";
        public const string UpgradeSchool = "UpgradeSchoolRequest";
        public const string GetSchoolClaims = "GetSchoolClaimsRequest";
        public const string GetClaimsByUser = "GetClaimsByUserRequest";
        public const string GetDesktopClaimsByGuid = "GetDesktopClaimsByGuidRequest";
		public const string GetDesktopClaimsByActivationCode = "GetDesktopClaimsByActivationCodeRequest";
		public const string AllocatedProductVariants = "AllocatedProductVariantsRequest";
		public const string DeallocatedProductVariants = "DeallocatedProductVariantsRequest";
		public const string UpdateGuidSchool = "UpdateGuidSchoolRequest";
		public const string AccountAccess = "AccountAccessRequest";
    }

    public interface IRequest
    {
        /// <summary>
        /// Holds one of the RequestTypes names, which selects the concrete class when decoding.
        /// </summary>
        string RequestType { get; set; }
        string AppId { get; set; }
    }
}
