using System;
using System.Runtime.Serialization;
using Newtonsoft;
using Member.Base.Api.Models;

// UnifiedFiltersHash is an object wrapping root-level filters
// that refine this (or any) action.
//
// [t] $                 (object)
// |- [t] :is_overall_category  (boolean)
// |- [t] :starred     (boolean)
// |- [t] :fulltext      (string)

// UnifiedSortingHash is an object wrapping root-level sorting
// constructs that refine this (or any) action.
//
// [t] $                 (object)
// |- [t] :priority     (boolean)

namespace Member.Base.Api.Models.AnnouncementCategories.Index
{
    /// <summary>
    /// The three nested objects are optional. Each is dropped from the payload when null because of
    /// EmitDefaultValue=false.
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
            /// Disabled, IsOverallCategory and Starred are nullable so that false can be sent as a
            /// filter; only null is omitted.
            /// </summary>
            [DataMember (Name="disabled", EmitDefaultValue=false)]
            public Boolean? Disabled { get; set; }

            [DataMember (Name="is_overall_category", EmitDefaultValue=false)]
            public Boolean? IsOverallCategory { get; set; }

            [DataMember (Name="starred", EmitDefaultValue=false)]
            public Boolean? Starred { get; set; }

            /// <summary>
            /// A null ClubId sends no club filter. 0 is not the default of Int64?, so it would be
            /// sent.
            /// </summary>
            [DataMember (Name="club_id", EmitDefaultValue=false)]
            public Int64? ClubId { get; set; }
        }

        [DataContract]
        public class UnifiedSortingHash
        {
            [DataMember (Name="priority", EmitDefaultValue=false)]
            public Boolean? Priority { get; set; }
        }

        [DataContract]
        public class LimitHash
        {
            /// <summary>
            /// Start and Count are always serialized once Limit exists: Start = 0, Count = 20 sends
            /// both values.
            /// </summary>
            [DataMember (Name="start")]
            public Int64 Start { get; set; }

            [DataMember (Name="count")]
            public Int64 Count { get; set; }
        }
    }
}
