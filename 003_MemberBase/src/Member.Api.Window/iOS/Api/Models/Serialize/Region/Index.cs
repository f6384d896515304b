/*
 * Models a region entry with id, name and disabled flag, all with default DataMember settings.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Region {
	using Newtonsoft.Json;

	// ReSharper disable InconsistentNaming
	[DataContract]
	public class Index {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "name")]
		public String Name { get; set; }

		[DataMember(Name = "disabled")]
		public Boolean Disabled { get; set; }

	}
}
