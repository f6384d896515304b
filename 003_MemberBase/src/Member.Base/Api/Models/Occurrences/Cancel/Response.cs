using Member.Base.Api.Models.Serialize.Occurrence;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Occurrences.Cancel
{
    /// <summary>
    /// Occurrences.Cancel response object
    /// </summary>
    [DataContract]
    public class Response : App.Platform.Api.ResponseMessage
    {
        /// <summary>
        /// Occurrences.Cancel response message
        /// </summary>
        /// <returns></returns>
        [DataMember(Name = "occurrence")]
        public Form Occurrence { get; set; }
    }
}
