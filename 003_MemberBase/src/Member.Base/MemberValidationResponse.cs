/*
 * Holds a member validation reply that Newtonsoft.Json fills from JSON, mapping its keys to the
 * session, response text, account, action and success title and message.
 */
using System;
using Newtonsoft.Json;

namespace Member.Base
{
    public class MemberValidationResponse: AbstractDTO
    {
        /// <summary>
        /// The new modifier hides the SessionId inherited from AbstractDTO with this int property.
        /// </summary>
        [JsonProperty("session_id")]
        public new int SessionId { get; set; }

        [JsonProperty("Response")]
        public String Response { get; set; }

        [JsonProperty("account")]
        public Account Account { get; set; }

        [JsonProperty("action")]
        public Action Action { get; set; }

        [JsonProperty("success_title")]
        public SuccessTitle SuccessTitle { get; set; }

        [JsonProperty("success_messege")]
        public SuccessMessage SuccessMessage { get; set; }
    }
}
