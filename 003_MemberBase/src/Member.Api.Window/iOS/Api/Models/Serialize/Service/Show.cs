/*
 * Models a service detail with the same members and wire names as Service.Index but without
 * ShortName. Id, group size, the two durations, title and starred are never dropped as defaults.
 * Hours and minutes are separate Int64 members, and nothing here combines them.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Service {
	[DataContract]
	public class Show {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "group_size")]
		public Int64 GroupSize { get; set; }

		[DataMember(Name = "duration_in_hours")]
		public Int64 DurationInHours { get; set; }

		[DataMember(Name = "duration_in_minutes")]
		public Int64 DurationInMinutes { get; set; }

		/// <summary>
		/// This and the three URL members below are omitted on write when null and may be missing
		/// on read.
		/// </summary>
		[DataMember(Name = "declaration", IsRequired = false, EmitDefaultValue = false)]
		public String Declaration { get; set; }

		[DataMember(Name = "logo_url", IsRequired = false, EmitDefaultValue = false)]
		public String LogoUrl { get; set; }

		[DataMember(Name = "service_image_url", IsRequired = false, EmitDefaultValue = false)]
		public String ServiceImageUrl { get; set; }

		[DataMember(Name = "video_url", IsRequired = false, EmitDefaultValue = false)]
		public String VideoUrl { get; set; }

		[DataMember(Name = "service_title")]
		public String ServiceTitle { get; set; }

		[DataMember(Name = "starred")]
		public Boolean Starred { get; set; }

	}
}
