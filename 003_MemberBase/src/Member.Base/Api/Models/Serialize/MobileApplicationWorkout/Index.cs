/*
 * Describes one mobile app workout entry by id, button value, optional title and a visible flag.
 * The flag is always written, even when false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.MobileApplicationWorkout
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "button")]
        public Button Button { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "visible")]
        public bool Visible { get; set; }
    }
}
