/*
 * Page of clients linked to the caller as Serialize.Client.Index entries, with a separate Count.
 * Both are written even at their defaults.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.Serialize.Client;

namespace Member.Base.Api.Models.Clients.Linked
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "clients",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Client.Index> Clients { get; set; }

		[DataMember(
			Name = "count",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long Count { get; set; }
	}
}
