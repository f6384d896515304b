/*
 * Empty request for club settings; it adds no members to RequestMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Clubs.Settings
{
	[DataContract]
	public class Request : RequestMessage
	{
	}
}
