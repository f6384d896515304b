/*
 * Defines the request and response for listing service packages. The request carries nullable
 * filters, two sort keys and a page window, and the response returns
 * Serialize.ServicePackage.Index items with a count. The caller fills only the nested objects and
 * fields it needs. Because the top-level members and each filter are EmitDefaultValue = false,
 * anything left null is omitted from the body instead of being sent as null.
 */
using System;
using Member.Base.Api.Models.Serialize.ServicePackage;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ServicePackages.Index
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
            /// Each filter is nullable and omitted when null. With TrainerId = 5 and LocationId = 3
            /// set, only trainer_id and location_id appear under unified_filters.
            /// </summary>
            [DataMember(Name = "fulltext", EmitDefaultValue = false)]
            public string Fulltext { get; set; }
            [DataMember(Name = "trainer_id", EmitDefaultValue = false)]
            public long? TrainerId { get; set; }
            [DataMember(Name = "location_id", EmitDefaultValue = false)]
            public long? LocationId { get; set; }
            [DataMember(Name = "trainer_as_payee_id", EmitDefaultValue = false)]
            public long? TrainerAsPayeeId { get; set; }
            [DataMember(Name = "service_category_id", EmitDefaultValue = false)]
            public long? ServiceCategoryId { get; set; }
            /// <summary>
            /// Each member carries the lowercase wire string from its EnumMember attribute,
            /// "stripe" or "paypal", rather than its C# name.
            /// </summary>
            [DataContract]
            public enum PaymentProviderEnum
            {
                [EnumMember(Value = "stripe")]
                Stripe,
                [EnumMember(Value = "paypal")]
                Paypal,
            };
            /// <summary>
            /// This is nullable so that leaving it null sends no payment_provider key at all.
            /// </summary>
            [DataMember(Name = "payment_provider", EmitDefaultValue = false)]
            public PaymentProviderEnum? PaymentProvider { get; set; }
        }
        [DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataContract]
        public class UnifiedSortingHash
        {
            public UnifiedSortingHash() {}
            /// <summary>
            /// Name and Position are independent nullable keys. Setting only Position writes
            /// position and leaves name out, while an explicit false is still written.
            /// </summary>
            [DataMember(Name = "name", EmitDefaultValue = false)]
            public bool? Name { get; set; }
            [DataMember(Name = "position", EmitDefaultValue = false)]
            public bool? Position { get; set; }
        }
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class LimitHash
        {
            public LimitHash() {}
            /// <summary>
            /// These have no EmitDefaultValue = false, so a set Limit always sends both numbers,
            /// including zeros.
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
        [DataMember(Name = "service_packages")]
        public List<Member.Base.Api.Models.Serialize.ServicePackage.Index> ServicePackages { get; set; }
        /// <summary>
        /// This count is a separate field from the list and is not derived from ServicePackages.
        /// </summary>
        [DataMember(Name = "count")]
        public long Count { get; set; }
    }
}
