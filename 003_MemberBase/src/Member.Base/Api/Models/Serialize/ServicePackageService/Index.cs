/*
 * One service inside a package, named by its service id with an optional title. Credits and price
 * are whole numbers that are always written, even when zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ServicePackageService
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "service_id")]
        public long ServiceId { get; set; }

        [DataMember(Name = "service_title", EmitDefaultValue = false)]
        public string ServiceTitle { get; set; }

        [DataMember(Name = "credits")]
        public long Credits { get; set; }

        [DataMember(Name = "price")]
        public long Price { get; set; }
    }
}
