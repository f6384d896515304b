/*
 * Request and response contracts for listing trainer activities. A request may name a client and
 * ask for a paging window. It may also narrow results by trainer, location, service and service
 * category, and by the single and starred flags. Every top-level block and every filter is
 * nullable and is left out of the body when unset. The response returns the page of activities
 * together with a count.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.TrainerActivity;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.TrainerActivities.Index
{
    [DataContract]
    public class Request : RequestMessage
    {
        /// <summary>
        /// The client id is sent at the top level, next to the filter block rather than inside it;
        /// null leaves it out.
        /// </summary>
        [DataMember(Name = "client_id", EmitDefaultValue = false)]
        public long? ClientId { get; set; }

        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// Each filter is nullable, so only the ones the caller assigns reach the server, and
        /// several set together travel in one object.
        /// </summary>
        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets TrainerId
            /// </summary>
            [DataMember(Name = "trainer_id", EmitDefaultValue = false)]
            public long? TrainerId { get; set; }

            /// <summary>
            /// Gets or Sets LocationId
            /// </summary>
            [DataMember(Name = "location_id", EmitDefaultValue = false)]
            public long? LocationId { get; set; }

            /// <summary>
            /// Gets or Sets ServiceId
            /// </summary>
            [DataMember(Name = "service_id", EmitDefaultValue = false)]
            public long? ServiceId { get; set; }

            /// <summary>
            /// Gets or Sets ServiceCategoryId
            /// </summary>
            [DataMember(Name = "service_category_id", EmitDefaultValue = false)]
            public long? ServiceCategoryId { get; set; }
            /// <summary>
            /// Gets or Sets Single
            /// </summary>
            [DataMember(Name = "single", EmitDefaultValue = false)]
            public bool? Single { get; set; }
            /// <summary>
            /// Gets or Sets Starred
            /// </summary>
            [DataMember(Name = "starred", EmitDefaultValue = false)]
            public bool? Starred { get; set; }

        }

        /// <summary>
        /// Unlike the filters, Start and Count are plain longs that are always serialized, so a
        /// block created without setting them requests start 0 and count 0.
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
        [DataMember(Name = "trainer_activities")]
        public List<Serialize.TrainerActivity.Index> TrainerActivities { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
