using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.CreditCards.Update
{
	/// <summary>
	/// CreditCards.Update response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// CreditCards.Update response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "credit_card", EmitDefaultValue = false)]
		public Member.Base.Api.Models.Serialize.CreditCard.Index CreditCard { get; set; }

		/// <summary>
		/// CreditCards.Update response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "errors", EmitDefaultValue = false)]
		public List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
	}
}
