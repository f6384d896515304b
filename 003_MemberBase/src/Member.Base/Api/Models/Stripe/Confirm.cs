/*
 * Request and response contracts for confirming a Stripe payment. The payload sits under the
 * "stripe" key and pairs the order id with an optional credit card id and a payment intent token,
 * both dropped from the body when null. The response carries the purchased order and a list of
 * errors.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Api.Models.Serialize.Order;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Stripe.Confirm
{
    [DataContract]
    public class Request : RequestMessage
    {
        [DataMember(Name = "stripe")]
        public StripeHash Stripe { get; set; }

        [DataContract]
        public class StripeHash
        {
            /// <summary>
            /// Gets or Sets OrderId
            /// </summary>
            [DataMember(Name = "order_id")]
            public long OrderId { get; set; }

            /// <summary>
            /// Gets or Sets CreditCardId
            /// </summary>
            [DataMember(Name = "credit_card_id", EmitDefaultValue = false)]
            public long? CreditCardId { get; set; }

            /// <summary>
            /// Gets or Sets PaymentIntentToken
            /// </summary>
            [DataMember(Name = "payment_intent_token", EmitDefaultValue = false)]
            public string PaymentIntentToken { get; set; }

        }
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "order")]
        public Serialize.Order.Purchased Order { get; set; }

        /// <summary>
        /// These errors use the general error entry type, while the checkout response uses the
        /// Stripe-specific one.
        /// </summary>
        [DataMember(Name = "errors")]
        public List<Serialize.Error.Index> Errors { get; set; }
    }
}
