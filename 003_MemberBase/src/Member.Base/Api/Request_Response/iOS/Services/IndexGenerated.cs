/*
 * Defines the request and response for listing services. The request narrows results by several
 * optional ids, a full-text string and a starred flag, sorts by name and pages with start and
 * count. The response returns Serialize.Service.Index items with a count. Nullable members left
 * null are omitted through EmitDefaultValue = false, so the caller sends only the criteria it
 * sets.
 */
using System;
using Member.Base.Api.Models.Serialize.Service;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Services.Index
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataContract]
        public class UnifiedFiltersHash
        {
            public UnifiedFiltersHash() {}
            /// <summary>
            /// Each id filter is long?, so unset ids are dropped. Setting ServiceCategoryId = 7 and
            /// TrainerId = 2 sends just service_category_id 7 and trainer_id 2.
            /// </summary>
            [DataMember(Name = "activity_category_id", EmitDefaultValue = false)]
            public long? ActivityCategoryId { get; set; }
            [DataMember(Name = "trainer_id", EmitDefaultValue = false)]
            public long? TrainerId { get; set; }
            [DataMember(Name = "location_id", EmitDefaultValue = false)]
            public long? LocationId { get; set; }
            [DataMember(Name = "service_category_id", EmitDefaultValue = false)]
            public long? ServiceCategoryId { get; set; }
            [DataMember(Name = "service_working_time_id", EmitDefaultValue = false)]
            public long? ServiceWorkingTimeId { get; set; }
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
            /// <summary>
            /// Starred is bool?, so false is sent as a filter value and only null removes the key.
            /// </summary>
            [DataMember(Name = "starred", EmitDefaultValue = false)]
            public bool? Starred { get; set; }
        }
        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataContract]
        public class UnifiedSortingHash
        {
            public UnifiedSortingHash() {}
            /// <summary>
            /// Name is the only sort key and is omitted when null.
            /// </summary>
            [DataMember(Name = "name", EmitDefaultValue = false)]
            public bool? Name { get; set; }
        }
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class LimitHash
        {
            public LimitHash() {}
            /// <summary>
            /// Both numbers are written whenever Limit is set, including a start of 0.
            /// </summary>
            [DataMember(Name = "start")]
            public long Start { get; set; }
            [DataMember(Name = "count")]
            public long Count { get; set; }
        }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "services")]
        public List<Member.Base.Api.Models.Serialize.Service.Index> Services { get; set; }
        /// <summary>
        /// Count is a field separate from the list and is not computed from it.
        /// </summary>
        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
