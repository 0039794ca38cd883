/*
 * Claim type names shared by claim producers and consumers, all prefixed "ixrarel.", together with
 * a list of the types grouped as Ixrarel claim types.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.Authorization.Common
{
	public static class IxrarelConstants
	{
		public static class ClaimTypes
		{
			public const string Speller = "ixrarel.speller";
			public const string ProductVariant = "ixrarel.productvariant";
			public const string Voice = "ixrarel.voice";
			public const string Dictionary = "ixrarel.dictionary";
			public const string Editor = "ixrarel.editor";
			public const string Confusables = "ixrarel.confusables";
			public const string ActivationCode = "ixrarel.activationcode";
			public const string UserId = "ixrarel.userid";
			public const string BoxId = "ixrarel.boxid";
			/// <summary>
			/// IxrarelClaim.FromClaim reads the value suffix as a licence type only for this claim
			/// type.
			/// </summary>
			public const string LicenseType = "ixrarel.licensetype";
			public const string Guid = "ixrarel.guid";
			public const string ErrorCode = "ixrarel.errorcode";
			public const string ApplicationId = "ixrarel.applicationid";

			public const string VoiceThirdParty = "ixrarel.voice.3rdparty";

			public const string Analytics = "ixrarel.analytics";

			public const string Renewed = "ixrarel.lang.renewed";

			public const string ExtraContent = "ixrarel.extra.content.available";

			public const string ProductVariantQuantity = "ixrarel.productvariantquantity";

			/// <summary>
			/// The list leaves out BoxId, Analytics and ProductVariantQuantity, so any membership
			/// check against it treats those three as outside the set. It is also a mutable static
			/// list that callers can change.
			/// </summary>
			public static List<string> IxrarelClaimTypes =
				new List<string> {Speller, ProductVariant, Voice, Dictionary, Editor, Confusables, ActivationCode, UserId, LicenseType, Guid, ErrorCode, ApplicationId, VoiceThirdParty, Renewed, ExtraContent };
		}
	}
}
