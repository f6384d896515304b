/*
 * Models a purchase request naming a product by type and id with a quantity. Every member lacks
 * EmitDefaultValue = false, so none is skipped as a default.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Purchase {
	[DataContract]
	public class Form {
		[DataMember(Name = "quantity")]
		public Int64 Quantity { get; set; }

		/// <summary>
		/// EnumMember gives each value its string on the wire, such as "service_package" for
		/// ServicePackage.
		/// </summary>
		[DataContract]
		public enum ProductTypeEnum {
			[EnumMember(Value = "service")] Service = 0,
			[EnumMember(Value = "service_package")] ServicePackage = 1,
			[EnumMember(Value = "content_provider_product")] ContentProviderProduct = 2,
		}

		[DataMember(Name = "product_type")]
		public ProductTypeEnum ProductType { get; set; }

		[DataMember(Name = "product_id")]
		public Int64 ProductId { get; set; }

	}
}
