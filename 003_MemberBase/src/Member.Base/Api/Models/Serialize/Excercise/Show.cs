using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Excercise
{
    /// <summary>One exercise of a workout; times are in seconds.</summary>
    [DataContract]
    public class Show
    {
        [DataContract]
        public enum KindEnum
        {
            /// <summary>
            /// The EnumMember strings are the wire values, so a member can be renamed without
            /// changing what is sent or read.
            /// </summary>
            [EnumMember(Value = "time")]
            Time = 0,

            [EnumMember(Value = "circuit")]
            Circuit = 1,

            [EnumMember(Value = "sets_reps")]
            Sets_Reps = 2,
        }

        [DataContract]
        public class VideoHash
        {
            /// <summary>"video" or "image".</summary>
            [DataMember(Name = "kind", EmitDefaultValue = false)]
            public string Kind { get; set; }

            [DataMember(Name = "url", EmitDefaultValue = false)]
            public string Url { get; set; }

            [DataMember(Name = "player_url", EmitDefaultValue = false)]
            public string PlayerUrl { get; set; }

            [DataMember(Name = "file_url", EmitDefaultValue = false)]
            public string FileUrl { get; set; }

            [DataMember(Name = "sub_title", EmitDefaultValue = false)]
            public string SubTitle { get; set; }

            [DataMember(Name = "description", EmitDefaultValue = false)]
            public string Description { get; set; }
        }

        /// <summary>
        /// Both video classes only add their own contract type to the shared fields, so the two can
        /// be told apart.
        /// </summary>
        [DataContract]
        public class LoopVideoHash : VideoHash
        {
        }

        [DataContract]
        public class PreviewVideoHash : VideoHash
        {
        }

        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>The heading of the part of the workout this exercise starts, if it starts one.</summary>
        [DataMember(Name = "section_title", EmitDefaultValue = false)]
        public string SectionTitle { get; set; }

        [DataMember(Name = "kind")]
        public KindEnum Kind { get; set; }

        [DataMember(Name = "prepare")]
        public long Prepare { get; set; }

        [DataMember(Name = "work")]
        public long Work { get; set; }

        [DataMember(Name = "rest")]
        public long Rest { get; set; }

        [DataMember(Name = "sessions")]
        public long Sessions { get; set; }

        [DataMember(Name = "cycles")]
        public long Cycles { get; set; }

        /// <summary>
        /// Nullable so that an unknown value differs from zero; with EmitDefaultValue = false a
        /// null is left out when written.
        /// </summary>
        [DataMember(Name = "kcals", EmitDefaultValue = false)]
        public long? Kcals { get; set; }

        [DataMember(Name = "note", EmitDefaultValue = false)]
        public string Note { get; set; }

        [DataMember(Name = "notes", EmitDefaultValue = false)]
        public string Notes { get; set; }

        [DataMember(Name = "thumbnail_url", EmitDefaultValue = false)]
        public string ThumbnailUrl { get; set; }

        [DataMember(Name = "loop_video", EmitDefaultValue = false)]
        public LoopVideoHash LoopVideo { get; set; }

        [DataMember(Name = "preview_video", EmitDefaultValue = false)]
        public PreviewVideoHash PreviewVideo { get; set; }

        /// <summary>How long the exercise plays, in seconds: each session prepares, then works and rests each cycle.</summary>
        [IgnoreDataMember]
        public long Duration
        {
            get
            {
                // Rest is added to each cycle only when positive, so zero or negative rest never
                // shortens the time. Sessions and cycles below one count as one. With 2 sessions,
                // prepare 10, 3 cycles, work 30 and rest 15, the duration is 2 × (10 + 3 × 45) =
                // 290; with rest 0 it is 2 × (10 + 3 × 30) = 200.
                if (Rest <= 0)
                {
                    return Math.Max(Sessions, 1) * (Prepare + Math.Max(Cycles, 1) * Work);
                }

                return Math.Max(Sessions, 1) * (Prepare + Math.Max(Cycles, 1) * (Work + Rest));
            }
        }
    }
}
