/*
 * Describes a time slot from Since to Till as NodaTime Instant values, both always written. The
 * optional trainer activity is left out when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.TimeSlot
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "since")]
        public NodaTime.Instant Since { get; set; }

        [DataMember(Name = "till")]
        public NodaTime.Instant Till { get; set; }

        [DataMember(Name = "trainer_activity", EmitDefaultValue = false)]
        public TrainerActivity.Index TrainerActivity { get; set; }
    }
}
