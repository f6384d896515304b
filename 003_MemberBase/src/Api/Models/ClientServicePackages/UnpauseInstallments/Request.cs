/*
 * Empty request for unpausing installments; it adds no members to RequestMessage.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments
{
	[DataContract]
	public class Request : RequestMessage
	{
	}
}
