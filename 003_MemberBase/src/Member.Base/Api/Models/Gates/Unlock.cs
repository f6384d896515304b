/*
 * Request and response bodies for the gate unlock call; the request's authkey and systemNo are
 * left out of the serialized body when null, while the response always maps text and code.
 */
using App.Platform.Api;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Gates.Unlock
{
    [DataContract]
    public class Request : RequestMessage
    {
        [DataMember(Name = "authkey", EmitDefaultValue = false)]
        public string Authkey { get; set; }

        [DataMember(Name = "systemNo", EmitDefaultValue = false)]
        public string SystemNo { get; set; }
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "text")]
        public string Text { get; set; }

        [DataMember(Name = "code")]
        public string Code { get; set; }
    }
}
