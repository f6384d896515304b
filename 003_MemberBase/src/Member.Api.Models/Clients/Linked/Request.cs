/*
 * Paged request for the clients linked to the caller.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Clients.Linked
{
	[DataContract]
	public class Request : RequestMessage
	{
		/// <summary>
		/// IncludeSelf is non-nullable and always written, so leaving it unset sends false.
		/// </summary>
		[DataMember(
			Name = "include_self",
			IsRequired = false,
			EmitDefaultValue = true)]
		public bool IncludeSelf { get; set; }

		/// <summary>
		/// Limit is left out when null; when present, Start and Count are both sent.
		/// </summary>
		[DataMember(
			Name = "limit",
			IsRequired = false,
			EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }

		[DataContract]
		public class LimitHash
		{
			[DataMember(
				Name = "start",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long Start { get; set; }

			[DataMember(
				Name = "count",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long Count { get; set; }
		}
	}
}
