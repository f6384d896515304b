/*
 * Defines the sign-up request and response. The request nests the new user's profile under user
 * and an optional store purchase under purchase. The response reports only a list of errors under
 * user. The profile members are named through Json.NET JsonProperty attributes, while the other
 * members use DataMember names.
 */
using System;

using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Sessions.SignUp
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "user")]
        public UserHash User { get; set; }

        [DataContract]
        public class UserHash
        {
            public UserHash() {}
            /// <summary>
            /// Wire names for UserHash come from JsonProperty, not DataMember. Height and Weight
            /// are strings and are sent as given.
            /// </summary>
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("email")]
            public string Email { get; set; }
            [JsonProperty("password")]
            public string Password { get; set; }
            [JsonProperty("sex")]
            public string Sex { get; set; }
            [JsonProperty("height")]
            public string Height { get; set; }
            [JsonProperty("weight")]
            public string Weight { get; set; }
            /// <summary>
            /// Dob and HomeLocationId are nullable and have no ignore setting, so an unset value is
            /// written as null instead of being omitted.
            /// </summary>
            [JsonProperty("dob")]
            public DateTime? Dob { get; set; }
            [JsonProperty("home_location_id")]
            public long? HomeLocationId { get; set; }
        }
        [DataMember(Name = "purchase")]
        public PurchaseHash Purchase { get; set; }

        [DataContract]
        public class PurchaseHash
        {
            /// <summary>
            /// All three purchase strings are written even when null whenever Purchase is set.
            /// Purchase itself is also written as null when left unset.
            /// </summary>
            public PurchaseHash() {}
            [DataMember(Name = "product_type")]
            public string ProductType { get; set; }
            [DataMember(Name = "receipt")]
            public string Receipt { get; set; }
            [DataMember(Name = "receipt_type")]
            public string ReceiptType { get; set; }
        }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
        [DataMember(Name = "user")]
        public UserHash User { get; set; }

        [DataContract]
        public class UserHash
        {
            public UserHash() {}
            /// <summary>
            /// Errors holds Serialize.Error.Index entries and is the only content of the returned
            /// user.
            /// </summary>
            [DataMember(Name = "errors")]
            public List<Member.Base.Api.Models.Serialize.Error.Index> Errors { get; set; }
        }
    }
}
