using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Join
{
	/// <summary>
	/// Occurrences.Join request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Filtering multiple parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "client_id", EmitDefaultValue = false)]
		public long? ClientId { get; set; }

		/// <summary>
		/// Passed on if the chosen spot was supposed to happen
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "room_map_spot_id", EmitDefaultValue = false)]
		public long? RoomMapSpotId { get; set; }

		/// <summary>
		/// For optimistic locking
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "lock_version", EmitDefaultValue = false)]
		public long? LockVersion { get; set; }
	}
}
