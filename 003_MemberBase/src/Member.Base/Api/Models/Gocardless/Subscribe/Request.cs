using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Gocardless.Subscribe
{
	/// <summary>
	/// Gocardless.Subscribe request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Parameters needed to send from GC
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class GocardlessHash
		{
			/// <summary>&lt;value&gt;Order ID to bill&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "order_id")]
			public long OrderId { get; set; }

			/// <summary>&lt;value&gt;Mandate ID from the GC&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "mandate_id")]
			public string MandateId { get; set; }
		}

		/// <summary>
		/// Parameters needed to send from GC
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "gocardless")]
		public GocardlessHash Gocardless { get; set; }
	}
}
