/*
 * Empty request for showing one client service package; it adds no members to RequestMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ClientServicePackages.Show
{
	[DataContract]
	public class Request : RequestMessage
	{
	}
}
