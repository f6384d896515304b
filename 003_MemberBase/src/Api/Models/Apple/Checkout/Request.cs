/*
 * Request that submits a purchase receipt for an order; both members are optional when read and
 * always written, so an unset OrderId is sent as 0 and an unset Receipt as null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Apple.Checkout
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "order_id",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long OrderId { get; set; }

		[DataMember(
			Name = "receipt",
			IsRequired = false,
			EmitDefaultValue = true)]
		public string Receipt { get; set; }
	}
}
