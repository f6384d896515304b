/*
 * Ties an id to an optional trainer, service and location, each a model from its own namespace.
 * Each of the three is left out of the payload when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.TrainerActivity
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "trainer", EmitDefaultValue = false)]
        public Trainer.Index Trainer { get; set; }

        [DataMember(Name = "service", EmitDefaultValue = false)]
        public Service.Index Service { get; set; }

        [DataMember(Name = "location", EmitDefaultValue = false)]
        public Location.Index Location { get; set; }
    }
}
