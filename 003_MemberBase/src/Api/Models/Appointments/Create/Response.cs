/*
 * Reply to appointment creation, mapped with Newtonsoft.Json property names instead of data
 * contract attributes. Its only content is an errors list nested under "appointment".
 */
using Newtonsoft.Json;

using App.Platform.Api;

using Member.Base.Api.Models.Serialize.TimeSlot;
using Member.Base.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Appointments.Create
{
    public class Response : ResponseMessage
    {
		[JsonProperty(PropertyName = "appointment")]
		public AppointmentHash Appointment { get; set; }

		public class AppointmentHash
		{
			/// <summary>
			/// Each entry reuses Serialize.Error.Index, the same error type that the benchmark
			/// replies use.
			/// </summary>
			[JsonProperty(PropertyName = "errors")]
			public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
		}
	}
}
