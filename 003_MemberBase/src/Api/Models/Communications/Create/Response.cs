/*
 * Reply to creating a communication, carrying either the created item or errors.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Communication;
using Member.Base.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Communications.Create
{
	[DataContract]
    public class Response : ResponseMessage
    {
		/// <summary>
		/// Communication is left out when null, while Errors is always written, so a failed create
		/// can arrive with errors and no communication key.
		/// </summary>
		[DataMember(
			Name = "communication",
			IsRequired = false,
			EmitDefaultValue = false)]
		public Member.Base.Api.Models.Serialize.Communication.Show Communication { get; set; }

		[DataMember(
			Name = "errors",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
	}
}
