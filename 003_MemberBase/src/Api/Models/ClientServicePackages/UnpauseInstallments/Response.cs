/*
 * Reply to unpausing installments. Like the pause reply, it returns the package as
 * Serialize.ClientServicePackage.Index rather than the Show form.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.ClientServicePackage;

namespace Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "client_service_package",
			IsRequired = false,
			EmitDefaultValue = true)]
		public Member.Base.Api.Models.Serialize.ClientServicePackage.Index ClientServicePackage { get; set; }
	}
}
