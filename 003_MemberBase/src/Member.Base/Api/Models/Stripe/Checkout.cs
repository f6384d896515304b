/*
 * Request and response contracts for the Stripe checkout call. The request nests its payload under
 * a "stripe" key that holds the order id, an optional saved credit card id and an optional payment
 * method token. The response returns the purchased order and a list of Stripe-specific error
 * entries.
 */
using App.Platform.Api;
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Stripe.Checkout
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
            /// Left out when null, like the card id; order_id has no such setting, so an unset
            /// OrderId is sent as 0.
            /// </summary>
            [DataMember(Name = "payment_method_token", EmitDefaultValue = false)]
            public string PaymentMethodToken { get; set; }
        }
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "order")]
        public Serialize.Order.Purchased Order { get; set; }

        [DataMember(Name = "errors")]
        public List<Member.Base.Api.Models.Serialize.Error.StripeErrorIndex> Errors { get; set; }
    }
}
