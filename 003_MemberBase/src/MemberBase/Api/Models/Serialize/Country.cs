/*
 * A country record from the API, with an optional abbreviation and dialing code.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api.Fields;

namespace Member.Base.Api.Models.Serialize.Country
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "abbr", EmitDefaultValue = false)]
        public string Abbr { get; set; }
        [DataMember(Name = "dialing_code", EmitDefaultValue = false)]
        public string DialingCode { get; set; }
        /// <summary>
        /// Built on each read and not serialized; a null Abbr or DialingCode leaves an empty gap in
        /// the text.
        /// </summary>
        public string Description => $"Country description {Abbr} phone {DialingCode}";
    }
}
