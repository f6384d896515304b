/*
 * Empty request for listing confirmations; it adds no members to RequestMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Confirmations.Index
{
	[DataContract]
	public class Request : RequestMessage
	{
	}
}
