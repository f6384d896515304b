/*
 * Page of content provider products under "content_provider_products" as
 * Serialize.ContentProviderProduct.Index entries, plus a separate Count. Both are written even at
 * their defaults.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.ContentProviderProduct;

namespace Member.Base.Api.Models.ContentProviderProducts.Index
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "content_provider_products",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.ContentProviderProduct.Index> ContentProviderProducts { get; set; }

		[DataMember(
			Name = "count",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long Count { get; set; }
	}
}
