/*
 * Pairs an order id with a target user id. Both are non-nullable longs, so a missing key reads as
 * 0.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Order
{
    [DataContract]
    public class Create
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "target_user_id")]
        public long TargetUserId { get; set; }
    }
}
