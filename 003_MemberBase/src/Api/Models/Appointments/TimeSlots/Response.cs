/*
 * Reply listing time slots as Serialize.TimeSlot.Index entries under "time_slots"; the list is
 * written even when it is null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.TimeSlot;

namespace Member.Base.Api.Models.Appointments.TimeSlots
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "time_slots",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.TimeSlot.Index> TimeSlots { get; set; }
	}
}
