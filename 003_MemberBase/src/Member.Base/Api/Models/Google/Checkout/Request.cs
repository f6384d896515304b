using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Google.Checkout
{
	/// <summary>
	/// Google.Checkout request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Google.Checkout request parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "order_id")]
		public long OrderId { get; set; }

		/// <summary>
		/// Google.Checkout request parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "receipt")]
		public string Receipt { get; set; }
	}
}
