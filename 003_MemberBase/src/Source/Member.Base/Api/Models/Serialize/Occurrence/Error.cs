/*
 * One entry of the Errors or Warnings lists in Occurrence.Form; the flags there match only its
 * Type string.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    [DataContract]
    public class Error
    {
        [DataMember(Name = "on")]
        public string On { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }
    }
}
