/*
 * Models a compact service entry with id, title, description and image URL, all with default
 * DataMember settings.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Service {
	[DataContract]
	public class Lookup {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "title")]
		public String Title { get; set; }

		[DataMember(Name = "description")]
		public String Description { get; set; }

		[DataMember(Name = "image_url")]
		public String ImageUrl { get; set; }

	}
}
