/*
 * School upgrade request carrying a licence name, an activation code and product variants with
 * quantities.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class UpgradeSchoolRequest : Request
	{
		[DataMember(Name = "licensename")]
		public string LicenseName { get; set; }

		[DataMember(Name = "activationcode")]
		public string ActivationCode;

		/// <summary>
		/// Unlike the allocation requests, here the DataMember is on the property that reads this
		/// list, which starts empty.
		/// </summary>
		private List<RequestProductVariant> _productVariants = new List<RequestProductVariant>();

		[DataMember(Name = "productvariants")]
		public List<RequestProductVariant> ProductVariants
		{
			get { return _productVariants; }
			set { _productVariants = value; }
		}
	}
}
