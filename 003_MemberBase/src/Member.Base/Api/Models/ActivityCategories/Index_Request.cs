using System;
using System.Runtime.Serialization;
using Newtonsoft;
using Member.Base.Api.Models;

// UnifiedFiltersHash is an object wrapping root-level filters
// that refine this (or any) action.
//
// [t] $                 (object)
// |- [t] :fulltext      (string)

// UnifiedSortingHash is an object wrapping root-level sorting
// constructs that refine this (or any) action.
//
// [t] $                 (object)
// |- [t] :name     (boolean)

namespace Member.Base.Api.Models.ActivityCategories.Index
{
    /// <summary>
    /// All the filter, sorting and limit objects are optional. Because of EmitDefaultValue=false, a
    /// null one is left out of the payload entirely.
    /// </summary>
    [DataContract]
    public class Request
        : App.Platform.Api.RequestMessage
    {
        [DataMember (Name="unified_filters", EmitDefaultValue=false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember (Name="unified_sorting", EmitDefaultValue=false)]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [DataMember (Name="limit", EmitDefaultValue=false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class UnifiedFiltersHash
        {
            [DataMember (Name="fulltext", EmitDefaultValue=false)]
            public String Fulltext { get; set; }

            /// <summary>
            /// Boolean? makes null the default, so null is omitted but an explicit false is still
            /// sent.
            /// </summary>
            [DataMember (Name="single", EmitDefaultValue=false)]
            public Boolean? Single { get; set; }

            [DataMember(Name="service_category_id", EmitDefaultValue=false)]
            public Int64? ServiceCategoryId { get; set; }
        }

        [DataContract]
        public class UnifiedSortingHash
        {
            [DataMember (Name="name", EmitDefaultValue=false)]
            public Boolean? Name { get; set; }
        }

        [DataContract]
        public class LimitHash
        {
            /// <summary>
            /// Start and Count lack EmitDefaultValue=false, so once Limit is set both are always
            /// written, zeros included.
            /// </summary>
            [DataMember (Name="start")]
            public Int64 Start { get; set; }

            [DataMember (Name="count")]
            public Int64 Count { get; set; }
        }
    }
}
