/*
 * Defines the request and response bodies for listing service categories. The request nests
 * optional filter, sort and paging objects, and the response returns a list of
 * Serialize.ServiceCategory.Index items plus a separate count. All three request members are
 * marked EmitDefaultValue = false, so any nested object left null drops its whole key from the
 * body.
 */
using System;
using Member.Base.Api.Models.Serialize.ServiceCategory;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ServiceCategories.Index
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
            [DataMember(Name = "name", EmitDefaultValue = false)]
            public string Name { get; set; }
            /// <summary>
            /// This is bool? so that null leaves show_in_member_app out, while an explicit false is
            /// still written, because false is not the default of a nullable bool.
            /// </summary>
            [DataMember(Name = "show_in_member_app", EmitDefaultValue = false)]
            public bool? ShowInMemberApp { get; set; }
        }
        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataContract]
        public class UnifiedSortingHash
        {
            public UnifiedSortingHash() {}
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
            /// Start and Count lack EmitDefaultValue = false, so once Limit is set both are
            /// written. Setting only Count = 20 sends start 0 and count 20.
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
        [DataMember(Name = "service_categories")]
        public List<Member.Base.Api.Models.Serialize.ServiceCategory.Index> ServiceCategories { get; set; }
        /// <summary>
        /// Count is its own field and is not computed from the list, so it can differ from
        /// ServiceCategories.Count.
        /// </summary>
        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
