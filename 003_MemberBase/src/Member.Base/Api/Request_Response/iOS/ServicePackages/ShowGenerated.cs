/*
 * Request and response for fetching a single service package. The request body adds no fields of
 * its own, and the response wraps one Serialize.ServicePackage.Show under service_package, which
 * is left out of output when null.
 */
using Member.Base.Api.Models.Serialize.ServicePackage;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ServicePackages.Show
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "service_package", EmitDefaultValue = false)]
        public Member.Base.Api.Models.Serialize.ServicePackage.Show ServicePackage { get; set; }
    }
}
