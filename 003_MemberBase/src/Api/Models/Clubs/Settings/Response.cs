/*
 * Reply holding the club settings as one Serialize.Club.Settings value under "settings".
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Club;

namespace Member.Base.Api.Models.Clubs.Settings
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "settings",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Member.Base.Api.Models.Serialize.Club.Settings Settings { get; set; }
	}
}
