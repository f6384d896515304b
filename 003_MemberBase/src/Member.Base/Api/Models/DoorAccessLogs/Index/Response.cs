using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.DoorAccessLog;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.DoorAccessLogs.Index
{
	/// <summary>
	/// DoorAccessLogs.Index response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// DoorAccessLogs.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "data")]
		public List<Member.Base.Api.Models.Serialize.DoorAccessLog.Index> Data { get; set; }

		/// <summary>
		/// DoorAccessLogs.Index response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "count")]
		public long Count { get; set; }
	}
}
