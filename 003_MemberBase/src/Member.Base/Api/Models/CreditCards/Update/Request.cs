using System.Runtime.Serialization;

namespace Member.Base.Api.Models.CreditCards.Update
{
	/// <summary>
	/// CreditCards.Update request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Parameters needed to send to stripe
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class StripeHash
		{
			/// <summary>&lt;value&gt;Get this from stripe.js&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "token", EmitDefaultValue = false)]
			public string Token { get; set; }

			/// <summary>&lt;value&gt;The id of the user for whom the card is being changed.&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "user_id")]
			public long UserId { get; set; }
		}

		/// <summary>
		/// Parameters needed to send to stripe
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "stripe")]
		public StripeHash Stripe { get; set; }
	}
}
