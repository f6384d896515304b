/*
 * Request and response contracts for a version check: the request names an app and its platform,
 * and the response returns a version string and an optional url.
 */
using App.Platform.Api;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Versions.Check
{
    [DataContract]
    public class Request : RequestMessage
    {
        [DataMember(Name = "app")]
        public string App { get; set; }

        [DataMember(Name = "platform")]
        public PlatformEnum Platform { get; set; }

        /// <summary>
        /// Platform has no EmitDefaultValue setting, so it is always sent; an unset value is Ios
        /// (0) and serializes as "ios".
        /// </summary>
        [DataContract]
        public enum PlatformEnum
        {
            /// <summary>
            /// Enum Ios for "ios"
            /// </summary>
            [EnumMember(Value = "ios")]
            Ios = 0,

            /// <summary>
            /// Enum Android for "android"
            /// </summary>
            [EnumMember(Value = "android")]
            Android = 1
        }

    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "version")]
        public string Version { get; set; }

        [DataMember(Name = "url", EmitDefaultValue = false)]
        public string Url { get; set; }
    }
}
