/*
 * Request and response for subscribing to a service package. The request sends one package id, and
 * the response returns a PaymentIntent that may be absent.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Shop.Subscribe
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        /// <summary>
        /// This is a plain long with no ignore setting, so it is always sent, as 0 if never set.
        /// </summary>
        [DataMember(Name = "service_package_id")]
        public long ServicePackageId { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "payment_intent", EmitDefaultValue = false)]
        public PaymentIntent PaymentIntent { get; set; }
    }
}
