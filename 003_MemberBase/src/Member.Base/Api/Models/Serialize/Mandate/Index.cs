/*
 * Names a mandate by a string id, unlike the long ids most models here use, with a title left out
 * when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Mandate
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }
    }
}
