/*
 * Reply listing confirmations as Serialize.Confirmation.Index entries under "confirmations",
 * written even when null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Confirmation;

namespace Member.Base.Api.Models.Confirmations.Index
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "confirmations",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Confirmation.Index> Confirmations { get; set; }
	}
}
