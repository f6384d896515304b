/*
 * Defines the shop purchase request and response. The request gives optional return URLs, a target
 * user, a location and a list of Serialize.Purchase.Form items. The response returns a
 * PaymentIntent. Every request member is EmitDefaultValue = false, so unset values are left out of
 * the body.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Purchase;

namespace Member.Base.Api.Models.Shop.Purchase
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "success_url", EmitDefaultValue = false)]
        public string SuccessUrl { get; set; }
        [DataMember(Name = "failure_url", EmitDefaultValue = false)]
        public string FailureUrl { get; set; }
        /// <summary>
        /// TargetUserId and LocationId are long?, so null drops the key, while 0 would still be
        /// sent.
        /// </summary>
        [DataMember(Name = "target_user_id", EmitDefaultValue = false)]
        public long? TargetUserId { get; set; }
        [DataMember(Name = "location_id", EmitDefaultValue = false)]
        public long? LocationId { get; set; }
        /// <summary>
        /// A null list is omitted, but an empty list is sent as an empty array.
        /// </summary>
        [DataMember(Name = "purchases", EmitDefaultValue = false)]
        public List<Member.Base.Api.Models.Serialize.Purchase.Form> Purchases { get; set; }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        /// <summary>
        /// PaymentIntent is omitted from output when null, so readers should expect it may be
        /// absent.
        /// </summary>
        [DataMember(Name = "payment_intent", EmitDefaultValue = false)]
        public PaymentIntent PaymentIntent { get; set; }
    }
}
