/*
 * Request body for creating an appointment, nested as appointment, then its recurrence attributes,
 * then the template. Each JSON level is its own data contract class, so the nested wire shape
 * mirrors the property tree. Every member is optional when read.
 */
using NodaTime;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Appointments.Create
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "appointment",
			IsRequired = false,
			EmitDefaultValue = true)]
		public AppointmentHash Appointment { get; set; }

		[DataContract]
		public class AppointmentHash
		{
			[DataMember(
				Name = "client_ids",
				IsRequired = false,
				EmitDefaultValue = true)]
			public System.Collections.Generic.List<long> ClientIds { get; set; }

			/// <summary>
			/// LocationId is the only member of this level that is left out when null; ClientIds
			/// and TrainerActivityId are always written, so an unset TrainerActivityId goes out as
			/// 0 and an unset ClientIds as null.
			/// </summary>
			[DataMember(
				Name = "location_id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public long? LocationId { get; set; }

			[DataMember(
				Name = "trainer_activity_id",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long TrainerActivityId { get; set; }

			[DataMember(
				Name = "reccurrence_attributes",
				IsRequired = false,
				EmitDefaultValue = true)]
			public ReccurrenceAttributesHash ReccurrenceAttributes { get; set; }

			[DataContract]
			public class ReccurrenceAttributesHash
			{
				/// <summary>
				/// StartsAt and EndsAt are non-nullable Instants written even at default, so if a
				/// caller never sets them, the NodaTime default Instant is sent instead of the
				/// member being left out.
				/// </summary>
				[DataMember(
					Name = "starts_at",
					IsRequired = false,
					EmitDefaultValue = true)]
				public Instant StartsAt { get; set; }

				[DataMember(
					Name = "ends_at",
					IsRequired = false,
					EmitDefaultValue = true)]
				public Instant EndsAt { get; set; }

				[DataMember(
					Name = "template",
					IsRequired = false,
					EmitDefaultValue = true)]
				public TemplateEnum Template { get; set; }

				/// <summary>
				/// Single is the only value, and Template is non-nullable and written at default,
				/// so every request carries "single", even when Template was never assigned.
				/// </summary>
				[DataContract]
				public enum TemplateEnum
				{
					[global::System.Runtime.Serialization.EnumMember(Value = @"single")]
					Single = 0,
				}
			}
		}
	}
}
