/*
 * Contracts for showing one workout: the request adds no fields to RequestMessage, and the
 * response holds one workout detail object.
 */
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Workout;
using System.Runtime.Serialization;



namespace Member.Base.Api.Models.Workouts.Show
{
    [DataContract]
    public class Request : RequestMessage
    {
    }
    
    [DataContract]
    public class Response : ResponseMessage
    {
        [DataMember(Name = "workout")]
        public Serialize.Workout.Show Workout { get; set; }
    }
}
