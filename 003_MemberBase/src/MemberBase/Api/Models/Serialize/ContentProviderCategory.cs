/*
 * List-item shape of a content provider category from the API, with its name, type, optional logo,
 * product count and starred flag; disabled is kept as a string and is omitted from output when
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.ContentProviderCategory
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "type")]
        public string Type { get; set; }
        [DataMember(Name = "disabled", EmitDefaultValue = false)]
        public string Disabled { get; set; }
        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }
        [DataMember(Name = "products_count")]
        public long ProductsCount { get; set; }
        [DataMember(Name = "starred")]
        public bool Starred { get; set; }
    }
}
