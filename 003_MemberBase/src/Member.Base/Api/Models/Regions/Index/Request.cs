/*
 * Query for the regions index, carrying optional unified filters and an optional paging window;
 * each is written only when set.
 */
using Member.Base.Api.Models.Serialize.Region;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Regions.Index
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// A null filter hash is omitted. Inside it, any null field is dropped, so setting only
        /// Fulltext sends just the fulltext key.
        /// </summary>
        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class UnifiedFiltersHash
        {
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public long? Id { get; set; }

            [DataMember(Name = "disabled", EmitDefaultValue = false)]
            public bool? Disabled { get; set; }

            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
        }

        [DataContract]
        public class LimitHash
        {
            /// <summary>
            /// Start and Count are plain longs with no omit rule. Once Limit is set, both always go
            /// out, so an unset pair is sent as 0 and 0.
            /// </summary>
            [DataMember(Name = "start")]
            public long Start { get; set; }

            [DataMember(Name = "count")]
            public long Count { get; set; }
        }
    }
}
