/*
 * Query for appointment time slots between Since and Till, narrowed by optional trainer activity,
 * service, location and client ids.
 */
using System.Runtime.Serialization;
using App.Platform.Api;
using NodaTime;

namespace Member.Base.Api.Models.Appointments.TimeSlots
{
	[DataContract]
	public class Request : RequestMessage
	{
		/// <summary>
		/// Since and Till are non-nullable and always written, so both should be set; otherwise the
		/// default Instant is sent as the bound.
		/// </summary>
		[DataMember(
			Name = "since",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Instant Since { get; set; }

		[DataMember(
			Name = "till",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Instant Till { get; set; }

		/// <summary>
		/// The four id filters are nullable and left out when null, so an unset filter sends no key
		/// at all instead of an id of 0.
		/// </summary>
		[DataMember(
			Name = "trainer_activity_id",
			IsRequired = false,
			EmitDefaultValue = false)]
		public long? TrainerActivityId { get; set; }

		[DataMember(
			Name = "service_id",
			IsRequired = false,
			EmitDefaultValue = false)]
		public long? ServiceId { get; set; }

		[DataMember(
			Name = "location_id",
			IsRequired = false,
			EmitDefaultValue = false)]
		public long? LocationId { get; set; }

		[DataMember(
			Name = "client_id",
			IsRequired = false,
			EmitDefaultValue = false)]
		public long? ClientId { get; set; }
	}
}
