/*
 * Page of client service packages as Serialize.ClientServicePackage.Index entries, plus a separate
 * total Count.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

using Member.Base.Api.Models.Serialize.ClientServicePackage;

namespace Member.Base.Api.Models.ClientServicePackages.Index
{
	[DataContract]
    public class Response : ResponseMessage
    {
		[DataMember(
			Name = "client_service_packages",
			IsRequired = false,
			EmitDefaultValue = true)]
		public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.ClientServicePackage.Index> ClientServicePackages { get; set; }

		/// <summary>
		/// Count is always written, even at 0.
		/// </summary>
		[DataMember(
			Name = "count",
			IsRequired = false,
			EmitDefaultValue = true)]
		public long Count { get; set; }
	}
}
