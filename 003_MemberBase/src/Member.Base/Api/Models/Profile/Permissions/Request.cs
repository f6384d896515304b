/*
 * Request body for the profile permissions call. The nested classes make it serialize as user →
 * hashed_permissions → client → book_for and email_redirection_for. Every member is left out when
 * null, so only the branches a caller fills in are sent.
 */
using Member.Base.Api.Models.Serialize.Profile;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Profile.Permissions
{
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
        [DataMember(Name = "user", EmitDefaultValue = false)]
        public UserHash User { get; set; }

        [DataContract]
        public class UserHash
        {
            [DataMember(Name = "id", EmitDefaultValue = false)]
            public long? Id { get; set; }

            [DataMember(Name = "hashed_permissions", EmitDefaultValue = false)]
            public HashedPermissionsHash HashedPermissions { get; set; }

            [DataContract]
            public class HashedPermissionsHash
            {
                [DataMember(Name = "client", EmitDefaultValue = false)]
                public ClientHash Client { get; set; }

                [DataContract]
                public class ClientHash
                {
                    /// <summary>
                    /// Both lists hold long IDs. An empty list is still sent as [], but a null list
                    /// is dropped from the JSON entirely.
                    /// </summary>
                    [DataMember(Name = "book_for", EmitDefaultValue = false)]
                    public List<long> BookFor { get; set; }

                    [DataMember(Name = "email_redirection_for", EmitDefaultValue = false)]
                    public List<long> EmailRedirectionFor { get; set; }
                }
            }
        }
    }
}
