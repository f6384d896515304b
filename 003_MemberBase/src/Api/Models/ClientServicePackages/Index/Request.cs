/*
 * Paged query for a client's service packages. Optional filters cover status, target client and
 * refunded state; each object and each filter is left out when null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ClientServicePackages.Index
{
	[DataContract]
	public class Request : RequestMessage
	{
		[DataMember(
			Name = "unified_filters",
			IsRequired = false,
			EmitDefaultValue = false)]
		public UnifiedFiltersHash UnifiedFilters { get; set; }

		[DataMember(
			Name = "limit",
			IsRequired = false,
			EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }

		[DataContract]
		public class UnifiedFiltersHash
		{
			/// <summary>
			/// Status is a nullable enum that is left out only when null. Active has value 0 but is
			/// still sent as "active", because the default of the nullable type is null, not 0.
			/// </summary>
			[DataMember(
				Name = "status",
				IsRequired = false,
				EmitDefaultValue = false)]
			public StatusEnum? Status { get; set; }

			/// <summary>
			/// The EnumMember values set the wire strings; the numeric values 0 to 2 are not sent.
			/// </summary>
			[DataContract]
			public enum StatusEnum
			{
				[global::System.Runtime.Serialization.EnumMember(Value = @"active")]
				Active = 0,
				[global::System.Runtime.Serialization.EnumMember(Value = @"inactive")]
				Inactive = 1,
				[global::System.Runtime.Serialization.EnumMember(Value = @"archived")]
				Archived = 2,
			}

			/// <summary>
			/// TargetClientId and Refunded are nullable and left out when unset, so no filter is
			/// applied for them.
			/// </summary>
			[DataMember(
				Name = "target_client_id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public long? TargetClientId { get; set; }

			[DataMember(
				Name = "refunded",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Refunded { get; set; }
		}

		[DataContract]
		public class LimitHash
		{
			/// <summary>
			/// When Limit is present, Start and Count are always written, including zeros.
			/// </summary>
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
