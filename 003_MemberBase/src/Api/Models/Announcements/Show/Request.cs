/*
 * Empty request for showing one announcement; it adds no members to RequestMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Announcements.Show
{
	[DataContract]
	public class Request : RequestMessage
	{
	}
}
