using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Trainer;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Trainers.Index
{
    [DataContract]
    public class Request : RequestMessage
    {

        /// <summary>
        /// Omitted when null. It lives outside unified_filters.
        /// </summary>
        [DataMember(Name = "client_id", EmitDefaultValue = false)]
        public long? ClientId { get; set; }

        [DataMember(Name = "unified_filters", EmitDefaultValue = false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// Each key is dropped only when null. Fulltext = "" is still sent as an empty string, and
        /// Disabled = false or IndividualTrainers = false is sent as false.
        /// </summary>
        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets LocationIds
            /// </summary>
            [DataMember(Name = "location_ids", EmitDefaultValue = false)]
            public long? LocationIds { get; set; }

            /// <summary>
            /// Gets or Sets TrainerActivityLocationIds
            /// </summary>
            [DataMember(Name = "trainer_activity_location_ids", EmitDefaultValue = false)]
            public long? TrainerActivityLocationIds { get; set; }

            /// <summary>
            /// Gets or Sets ServiceCategoryId
            /// </summary>
            [DataMember(Name = "service_category_id", EmitDefaultValue = false)]
            public long? ServiceCategoryId { get; set; }

            /// <summary>
            /// Gets or Sets ServiceWorkingTimeId
            /// </summary>
            [DataMember(Name = "service_working_time_id", EmitDefaultValue = false)]
            public long? ServiceWorkingTimeId { get; set; }

            /// <summary>
            /// Gets or Sets ServiceId
            /// </summary>
            [DataMember(Name = "service_id", EmitDefaultValue = false)]
            public long? ServiceId { get; set; }
            /// <summary>
            /// Gets or Sets Disabled
            /// </summary>
            [DataMember(Name = "disabled", EmitDefaultValue = false)]
            public bool? Disabled { get; set; }
            /// <summary>
            /// Gets or Sets Fulltext
            /// </summary>
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
            /// <summary>
            /// Gets or Sets IndividualTrainers
            /// </summary>
            [DataMember(Name = "individual_trainers", EmitDefaultValue = false)]
            public bool? IndividualTrainers { get; set; }

        }

        /// <summary>
        /// Start and Count are written even at 0 once Limit is non-null.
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
    
    /// <summary>
    /// Count is read from its own key, separately from the Trainers list.
    /// </summary>
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "trainers")]
        public List<Serialize.Trainer.Index> Trainers { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
