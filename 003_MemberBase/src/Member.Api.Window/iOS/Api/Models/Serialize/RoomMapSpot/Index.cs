/*
 * Models one spot of a room map: id, number, side string, row number and disabled flag, all with
 * default DataMember settings.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.RoomMapSpot {
	[DataContract]
	public class Index {
		[DataMember(Name = "id")]
		public Int64 Id { get; set; }

		[DataMember(Name = "number")]
		public Int64 Number { get; set; }

		[DataMember(Name = "side")]
		public String Side { get; set; }

		[DataMember(Name = "row")]
		public Int64 Row { get; set; }

		[DataMember(Name = "disabled")]
		public Boolean Disabled { get; set; }

	}
}
