/*
 * Page of clubs in the Serialize.Club.Lookup form under "data", plus a separate Count, both
 * written even at their defaults.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Club;

namespace Member.Base.Api.Models.ContentProviderClubs.Lookup
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "data",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Club.Lookup> Data { get; set; }

		[DataMember(
			Name = "count",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long Count { get; set; }
	}
}
