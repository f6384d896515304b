/*
 * Contracts for showing one trainer: the request adds no fields to RequestMessage, and the
 * response holds one trainer detail object.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Trainer;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Trainers.Show
{
    [DataContract]
    public class Request : RequestMessage
    {
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "trainer")]
        public Serialize.Trainer.Show Trainer { get; set; }
    }
}
