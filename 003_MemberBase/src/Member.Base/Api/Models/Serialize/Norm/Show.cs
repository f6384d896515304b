/*
 * Describes one norm with an id, a title, an optional unit and options holding choices. The unit
 * travels as its EnumMember string, such as "kg", rather than as its number. OptionsHash keeps the
 * server's choice list together with a parallel list of ChoiceModel objects that can be marked
 * selected. Its Choices property switches between the two lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Member.Base.Api.Models.Serialize.Norm
{
    [DataContract]
    public class Show
    {
        [DataContract]
        public enum UnitEnum
        {
            [EnumMember(Value = "count")]
            Count = 0,

            [EnumMember(Value = "choice")]
            Choice = 1,

            [EnumMember(Value = "seconds")]
            Seconds = 2,

            [EnumMember(Value = "kg")]
            Kg = 3,
        }

        [DataContract]
        public class OptionsHash
        {
            private List<string> choices;

            /// <summary>The choices the server offers; once the member picks, the ones picked.</summary>
            [DataMember(Name = "choices", EmitDefaultValue = false)]
            public List<string> Choices
            {
                // Example: after the server sends ["a","b","c"], all three models start
                // unselected, so this returns an empty list until one is marked; marking "b" makes
                // it return ["b"]. The raw list comes back only while ChoiceModels is null.
                get => ChoiceModels != null ? ChoiceModels.Where(x => x.IsSelected).Select(x => x.Value).ToList() : choices;
                set
                {
                    choices = value;
                    ChoiceModels = value?.Select(x => new ChoiceModel { Value = x }).ToList();
                }
            }

            /// <summary>The choices as the member picks them.</summary>
            [IgnoreDataMember]
            public List<ChoiceModel> ChoiceModels { get; set; }

            public class ChoiceModel
            {
                public string Value { get; set; }

                public bool IsSelected { get; set; }
            }
        }

        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "unit", EmitDefaultValue = false)]
        public UnitEnum? Unit { get; set; }

        [DataMember(Name = "options", EmitDefaultValue = false)]
        public OptionsHash Options { get; set; }
    }
}
