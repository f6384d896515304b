/*
 * Describes one working time of a service as a range of NodaTime Instant values from StartsAt to
 * EndsAt, both always written. The optional location and trainer ids are left out when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServiceWorkingTime
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "service_id")]
        public long ServiceId { get; set; }

        [DataMember(Name = "location_id", EmitDefaultValue = false)]
        public long? LocationId { get; set; }

        [DataMember(Name = "trainer_id", EmitDefaultValue = false)]
        public long? TrainerId { get; set; }

        [DataMember(Name = "starts_at")]
        public NodaTime.Instant StartsAt { get; set; }

        [DataMember(Name = "ends_at")]
        public NodaTime.Instant EndsAt { get; set; }
    }
}
