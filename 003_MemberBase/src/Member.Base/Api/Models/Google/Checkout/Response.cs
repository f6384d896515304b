using Member.Base.Api.Models.Serialize.Order;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Google.Checkout
{
	/// <summary>
	/// Google.Checkout response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// Google.Checkout response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "order")]
		public Purchased Order { get; set; }
	}
}
