/*
 * Request and response contracts for listing money transactions. The request can filter by a date
 * range and an income flag, sort by creation time and page the results. Each block and each filter
 * is nullable and left out when unset. The response returns a page of transaction entries under
 * "data" plus a count.
 */
using App.Platform.Api;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Transactions.Money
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
        /// Till and Since are NodaTime LocalDate values, calendar dates with no time of day or
        /// zone, so the range is given in whole days. Either bound may be null and is then left out
        /// of the body.
        /// </summary>
        [DataContract]
        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Gets or Sets Till
            /// </summary>
            [DataMember(Name = "till", EmitDefaultValue = false)]
            public NodaTime.LocalDate? Till { get; set; }

            /// <summary>
            /// Gets or Sets Since
            /// </summary>
            [DataMember(Name = "since", EmitDefaultValue = false)]
            public NodaTime.LocalDate? Since { get; set; }
            /// <summary>
            /// Gets or Sets Income
            /// </summary>
            [DataMember(Name = "income", EmitDefaultValue = false)]
            public bool? Income { get; set; }

        }

        /// <summary>
        /// A single nullable flag that is dropped when null; a set block with CreatedAt null
        /// serializes as an empty object.
        /// </summary>
        [DataContract]
        public class UnifiedSortingHash
        {
            /// <summary>
            /// Gets or Sets CreatedAt
            /// </summary>
            [DataMember(Name = "created_at", EmitDefaultValue = false)]
            public bool? CreatedAt { get; set; }

        }

        /// <summary>
        /// Start and Count are always serialized, so an untouched block sends zeros for both.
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
        public List<Serialize.PaymentTransaction.Money> Data { get; set; }

        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
