/*
 * Models one room-map row as three nullable Int64 values keyed left, center and right.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.RoomMap {
	[DataContract]
	public class Row {
		[DataMember(Name = "left")]
		public Int64? Left { get; set; }

		[DataMember(Name = "center")]
		public Int64? Center { get; set; }

		[DataMember(Name = "right")]
		public Int64? Right { get; set; }

	}
}
