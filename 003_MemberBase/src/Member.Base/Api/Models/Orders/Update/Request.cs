using Member.Base.Api.Models.Serialize.Order;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Orders.Update
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        /// <summary>
        /// The update request reuses the Order.Create shape; there is no separate update model.
        /// </summary>
        [DataMember(Name = "order")]
        public Member.Base.Api.Models.Serialize.Order.Create Order { get; set; }
    }
}
