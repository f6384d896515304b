using Member.Base.Api.Models.Serialize.Occurrence;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Wait
{
    [DataContract]
    public class Response : App.Platform.Api.ResponseMessage
    {
        /// <summary>
        /// Same shape as the show response; both reuse Occurrence.Form under the occurrence key.
        /// </summary>
        [DataMember(Name = "occurrence")]
        public Member.Base.Api.Models.Serialize.Occurrence.Form Occurrence { get; set; }
    }
}
