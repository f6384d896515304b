// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System.Runtime.Serialization;
namespace Member.Base.Api.Models.Occurrences.RoomMap
{
    /// <summary>
    /// Carries no fields of its own; everything it sends comes from RequestMessage.
    /// </summary>
    [DataContract]
    public class Request : App.Platform.Api.RequestMessage
    {
    }
}
