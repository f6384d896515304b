/*
 * Defines the request and response for the working-time lookup, built like the index listing but
 * returning Serialize.ServiceWorkingTime.Lookup items. The request nests optional filters, a title
 * sort key and a page window. Unset nullable members are dropped from the body by EmitDefaultValue
 * = false, while the paging numbers are always sent once Limit exists.
 */
using Member.Base.Api.Models.Serialize.ServiceWorkingTime;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ServiceWorkingTimes.Lookup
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
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public string Id { get; set; }
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
            /// <summary>
            /// Disabled is a string here, unlike Editable, so the caller's text is sent verbatim
            /// and omitted only when null.
            /// </summary>
            [DataMember(Name = "disabled", EmitDefaultValue = false)]
            public string Disabled { get; set; }
            /// <summary>
            /// This is bool?, so false is still written and only null is dropped.
            /// </summary>
            [DataMember(Name = "editable", EmitDefaultValue = false)]
            public bool? Editable { get; set; }
        }
        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataContract]
        public class UnifiedSortingHash
        {
            public UnifiedSortingHash() {}
            [DataMember(Name = "title", EmitDefaultValue = false)]
            public bool? Title { get; set; }
        }
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class LimitHash
        {
            public LimitHash() {}
            /// <summary>
            /// Start and Count have no EmitDefaultValue setting, so a Limit with Count = 10 still
            /// sends start 0.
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
        [DataMember(Name = "service_working_times")]
        public List<Member.Base.Api.Models.Serialize.ServiceWorkingTime.Lookup> ServiceWorkingTimes { get; set; }
        /// <summary>
        /// Count comes back beside the list as its own number.
        /// </summary>
        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
