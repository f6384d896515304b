/*
 * Describes a location as the server sends it: names and codes, an optional parent and region, an
 * address, coordinates and two flags. Id, name, hidden and directory_is_enabled are always
 * written; every member marked EmitDefaultValue = false is dropped while null. RealId is never
 * serialized, and it is null for an id of 0 as well as for a negative one, so 42 gives 42 while 0
 * and -1 both give null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Location
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "short_code", EmitDefaultValue = false)]
        public string ShortCode { get; set; }

        /// <summary>
        /// When no name code was set, reading falls back to ShortCode, so serializing writes the
        /// short code under name_code too. If both are null, the key is left out.
        /// </summary>
        [DataMember(Name = "name_code", EmitDefaultValue = false)]
        public string NameCode { get => _nameCode ?? ShortCode; set => _nameCode = value; }
        private string _nameCode;

        [DataMember(Name = "parent_id", EmitDefaultValue = false)]
        public long? ParentId { get; set; }

        [DataMember(Name = "parent_name", EmitDefaultValue = false)]
        public string ParentName { get; set; }

        [DataMember(Name = "region_id", EmitDefaultValue = false)]
        public long? RegionId { get; set; }

        [DataMember(Name = "hidden")]
        public bool Hidden { get; set; }

        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }

        [DataMember(Name = "latitude", EmitDefaultValue = false)]
        public float? Latitude { get; set; }

        [DataMember(Name = "longitude", EmitDefaultValue = false)]
        public float? Longitude { get; set; }

        [DataMember(Name = "directory_is_enabled")]
        public bool DirectoryIsEnabled { get; set; }

        /// <summary>The server's id, or null for a stand-in location such as "all locations" (negative id).</summary>
        [IgnoreDataMember]
        public long? RealId => Id > 0 ? Id : (long?)null;
    }
}
