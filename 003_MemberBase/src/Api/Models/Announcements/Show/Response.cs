/*
 * Reply for showing one announcement: a single Serialize.Announcement.Show value under the wire
 * name "announcement", which is written even when it is null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Announcement;

namespace Member.Base.Api.Models.Announcements.Show
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "announcement",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Member.Base.Api.Models.Serialize.Announcement.Show Announcement { get; set; }
	}
}
