/*
 * Request and response contracts for listing tags. The request combines three optional blocks: a
 * filter on announcement category, a sort flag on name and a paging window. Each block is left out
 * of the body when null, so only what the caller sets is sent. The response returns a page of tags
 * and a count.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Tag;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Tags.Index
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

        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets AnnouncementCategoryId
            /// </summary>
            [DataMember(Name = "announcement_category_id", EmitDefaultValue = false)]
            public long? AnnouncementCategoryId { get; set; }

        }

        /// <summary>
        /// Sorting is a nullable flag for each field, so leaving Name null drops its key from the
        /// body.
        /// </summary>
        [DataContract]
        public class UnifiedSortingHash
        {
            /// <summary>
            /// Gets or Sets Name
            /// </summary>
            [DataMember(Name = "name", EmitDefaultValue = false)]
            public bool? Name { get; set; }

        }

        /// <summary>
        /// Start and Count are always written once this block exists, so a new LimitHash sends
        /// start 0 and count 0.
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
        [DataMember(Name = "tags")]
        public List<Serialize.Tag.Index> Tags { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
