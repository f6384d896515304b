using Member.Base.Api.Models.Serialize.Region;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Regions.Index
{
    [DataContract]
    public class Response : App.Platform.Api.ResponseMessage
    {
        [DataMember(Name = "regions")]
        public List<Member.Base.Api.Models.Serialize.Region.Index> Regions { get; set; }

        /// <summary>
        /// Count is its own field; nothing here ties it to the length of Regions.
        /// </summary>
        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
