/*
 * Request listing guid and product variant pairs to allocate under an activation code, with a flag
 * for deleting old activations.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrarel.Authorization.Common.Requests
{
	[DataContract]
	public class AllocatedProductVariantsRequest : Request
	{
		/// <summary>
		/// The DataMember sits on the private field, which starts as an empty list rather than
		/// null.
		/// </summary>
		[DataMember(Name = "userproductvariants")]
		private List<RequestUserProductVariant> _userProductVariants = new List<RequestUserProductVariant>();

		public List<RequestUserProductVariant> UserProductVariants
		{
			get { return _userProductVariants; }
			set { _userProductVariants = value; }
		}

		[DataMember(Name = "deleteoldactivations")]
		public bool DeleteOldActivations;

		[DataMember(Name = "activationcode")]
		public string ActivationCode;
	}
}
