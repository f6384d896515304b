/*
 * Empty reply to a confirmation; it adds no members to ResponseMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.Error;

namespace Member.Base.Api.Models.Confirmations.Confirm
{
	[DataContract]
    public class Response : ResponseMessage
    {
	}
}
