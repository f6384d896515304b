/*
 * Describes the filter and paging body for an announcement listing, with nested types for the
 * filters, the kind enum and the limit window. Every filter member is nullable or a reference, so
 * a caller can leave any filter out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft;
using Member.Base.Api.Models;

// UnifiedFiltersHash is an object wrapping root-level filters
// that refine this (or any) action.
//
// [t] $                             (object)
// |- [] :tag_ids                    (array of values)
// |- [t] :category_ids              (integer)
// |- [t] :kind                      (values: video, pdf, text)
// |- [t] :featured                  (boolean)
// |- [t] :starred                   (boolean)
// |- [t] :fulltext                  (string)

namespace Member.Base.Api.Models.Announcements.Index
{
    [DataContract]
    public class Request
        : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// If left null, the whole unified_filters object is omitted, because EmitDefaultValue is
        /// false.
        /// </summary>
        [DataMember (Name="unified_filters", EmitDefaultValue=false)]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [DataMember (Name="limit", EmitDefaultValue=false)]
        public LimitHash Limit { get; set; }

        [DataContract]
        public class UnifiedFiltersHash
        {
            [DataMember (Name="fulltext", EmitDefaultValue=false)]
            public String Fulltext { get; set; }

            /// <summary>
            /// As a nullable bool, Starred has three states: null omits the filter, while true or
            /// false is written out, since false is not the default of bool?.
            /// </summary>
            [DataMember (Name="starred", EmitDefaultValue=false)]
            public Boolean? Starred { get; set; }

            [DataMember (Name="featured", EmitDefaultValue=false)]
            public Boolean? Featured { get; set; }

            /// <summary>
            /// The EnumMember attributes give the wire text, so Kind = Pdf is written as "pdf". The
            /// header lists the same three values.
            /// </summary>
            [DataMember (Name="kind", EmitDefaultValue=false)]
            public KindEnum? Kind { get; set; }

            [DataContract]
            public enum KindEnum
            {
                [EnumMember(Value="video")] Video,
                [EnumMember(Value="pdf")] Pdf,
                [EnumMember(Value="text")] Text,
            }

            /// <summary>
            /// This holds a single Int64, matching the header's "integer", while TagIds below is a
            /// list of ids.
            /// </summary>
            [DataMember (Name="category_ids", EmitDefaultValue=false)]
            public Int64? CategoryIds { get; set; }

            [DataMember (Name="tag_ids", EmitDefaultValue=false)]
            public List<Int64> TagIds { get; set; }
        }

        [DataContract]
        public class LimitHash
        {
            /// <summary>
            /// Start and Count lack EmitDefaultValue=false, so a Limit with Start 0 and Count 0
            /// still sends both zeros. Only a null Limit drops the window from the body.
            /// </summary>
            [DataMember (Name="start")]
            public Int64 Start { get; set; }

            [DataMember (Name="count")]
            public Int64 Count { get; set; }
        }
    }
}
