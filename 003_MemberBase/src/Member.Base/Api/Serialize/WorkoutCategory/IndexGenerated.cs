/*
 * Describes one workout category as returned in listings. The id, name and the hidden and starred
 * flags are always present, while description, colour and logo URL are dropped from output when
 * null.
 */
using System;

using Newtonsoft.Json;
using System.Runtime.Serialization;


namespace Member.Base.Api.Models.Serialize.WorkoutCategory
{
    [DataContract]
    public class Index
    {
        public Index() {}
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        /// <summary>
        /// These three strings are EmitDefaultValue = false, so a category without a description,
        /// colour or logo simply lacks those keys.
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }
        [DataMember(Name = "colour", EmitDefaultValue = false)]
        public string Colour { get; set; }
        /// <summary>
        /// Hidden and Starred are plain bools, so a reply missing either key reads as false.
        /// </summary>
        [DataMember(Name = "hidden")]
        public bool Hidden { get; set; }
        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }
        [DataMember(Name = "starred")]
        public bool Starred { get; set; }
    }
}
