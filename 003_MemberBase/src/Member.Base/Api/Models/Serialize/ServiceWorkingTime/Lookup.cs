/*
 * Pairs a working time id with an optional title, which is left out when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServiceWorkingTime
{
    [DataContract]
    public class Lookup
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }
    }
}
