/*
 * Request and response contracts for listing workout categories. The request may carry filters on
 * id, full text, the hidden and starred flags and club. It may also carry a sort flag on priority
 * and a paging window. Every block and filter is left out of the body when null. The response
 * returns the matching page under "data" along with a count.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.WorkoutCategories.Index
{
    [DataContract]
    public class Request : RequestMessage
    {
        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// Id is a string here, while ClubId is a long. Any filter property that is null is dropped
        /// from the body rather than sent as null.
        /// </summary>
        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets Id
            /// </summary>
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public string Id { get; set; }

            /// <summary>
            /// Gets or Sets Fulltext
            /// </summary>
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
            /// <summary>
            /// Gets or Sets Hidden
            /// </summary>
            [DataMember(Name = "hidden", EmitDefaultValue = false)]
            public bool? Hidden { get; set; }
            /// <summary>
            /// Gets or Sets Starred
            /// </summary>
            [DataMember(Name = "starred", EmitDefaultValue = false)]
            public bool? Starred { get; set; }
            /// <summary>
            /// Gets or Sets ClubId
            /// </summary>
            [DataMember(Name = "club_id", EmitDefaultValue = false)]
            public long? ClubId { get; set; }

        }

        /// <summary>
        /// A single nullable flag; when the block is set but Priority is null, the body gets an
        /// empty sorting object.
        /// </summary>
        [DataContract]
        public class UnifiedSortingHash
        {
            /// <summary>
            /// Gets or Sets Priority
            /// </summary>
            [DataMember(Name = "priority", EmitDefaultValue = false)]
            public bool? Priority { get; set; }

        }

        /// <summary>
        /// Start and Count are always written once the block exists: start 20 with count 10 sends
        /// both values, and an untouched block sends zeros.
        /// </summary>
        [DataContract]
        public class LimitHash
        {
            /// <summary>
            /// Gets or Sets Start
            /// </summary>
            [DataMember(Name = "start")]
            public long Start { get; set; }

            /// <summary>
            /// Gets or Sets Count
            /// </summary>
            [DataMember(Name = "count")]
            public long Count { get; set; }

        }
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "data")]
        public List<Serialize.WorkoutCategory.Index> Data { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
