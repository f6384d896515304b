using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Workout;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Workouts.Index
{
    [DataContract]
    public class Request : RequestMessage
    {
        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        /// <summary>
        /// Each filter is dropped only when null, so My, Disabled or Starred set to false is sent
        /// as false.
        /// </summary>
        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets Fulltext
            /// </summary>
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }

            /// <summary>
            /// Gets or Sets CategoryIds
            /// </summary>
            [DataMember(Name = "category_ids", EmitDefaultValue = false)]
            public long? CategoryIds { get; set; }

            /// <summary>
            /// Gets or Sets My
            /// </summary>
            [DataMember(Name = "my", EmitDefaultValue = false)]
            public bool? My { get; set; }
            /// <summary>
            /// Gets or Sets Disabled
            /// </summary>
            [DataMember(Name = "disabled", EmitDefaultValue = false)]
            public bool? Disabled { get; set; }
            /// <summary>
            /// Gets or Sets Starred
            /// </summary>
            [DataMember(Name = "starred", EmitDefaultValue = false)]
            public bool? Starred { get; set; }

        }

        /// <summary>
        /// Start and Count are always sent once Limit is non-null, as 0 when not assigned.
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

        /// <summary>
        /// Title and CreatedAt are independent, so both may go in one request. Each is left out
        /// only when null.
        /// </summary>
        [DataContract]
        public class UnifiedSortingHash
        {
            /// <summary>
            /// Gets or Sets Title
            /// </summary>
            [DataMember(Name = "title", EmitDefaultValue = false)]
            public bool? Title { get; set; }
            /// <summary>
            /// Gets or Sets CreatedAt
            /// </summary>
            [DataMember(Name = "created_at", EmitDefaultValue = false)]
            public bool? CreatedAt { get; set; }

        }
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        /// <summary>
        /// Count is read from the body, not computed from Workouts.
        /// </summary>
        [DataMember(Name = "workouts")]
        public List<Serialize.Workout.Index> Workouts { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
