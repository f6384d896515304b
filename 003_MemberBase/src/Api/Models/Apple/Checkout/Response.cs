/*
 * Reply to an Apple checkout, carrying the purchased order as a Serialize.Order.Purchased under
 * "order", written even when null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Order;

namespace Member.Base.Api.Models.Apple.Checkout
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "order",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Member.Base.Api.Models.Serialize.Order.Purchased Order { get; set; }
	}
}
