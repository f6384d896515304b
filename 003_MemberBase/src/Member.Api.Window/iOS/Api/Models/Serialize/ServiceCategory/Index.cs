/*
 * Models a service category with id, name, a separate name_in_member_app, and optional
 * description, logo and video URLs.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServiceCategory {
	[DataContract]
	public class Index {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "name")]
		public String Name { get; set; }

		/// <summary>
		/// Kept apart from name, and not derived from it here.
		/// </summary>
		[DataMember(Name = "name_in_member_app")]
		public String NameInMemberApp { get; set; }

		/// <summary>
		/// This and the two URL members below are omitted when null.
		/// </summary>
		[DataMember(Name = "description", IsRequired = false, EmitDefaultValue = false)]
		public String Description { get; set; }

		[DataMember(Name = "logo_url", IsRequired = false, EmitDefaultValue = false)]
		public String LogoUrl { get; set; }

		[DataMember(Name = "video_url", IsRequired = false, EmitDefaultValue = false)]
		public String VideoUrl { get; set; }

	}
}
