/*
 * Groups norms into a named set with a disabled flag that is always written. The list of Norm.Show
 * items is left out of the payload when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.NormSet
{
    [DataContract]
    public class Show
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "disabled")]
        public bool Disabled { get; set; }

        [DataMember(Name = "norms", EmitDefaultValue = false)]
        public List<Norm.Show> Norms { get; set; }
    }
}
