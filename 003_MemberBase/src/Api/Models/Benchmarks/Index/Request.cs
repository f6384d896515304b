/*
 * Paged query for benchmarks with optional filter and limit objects. Each object is left out when
 * null, so a bare request sends neither.
 */
using NodaTime;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Benchmarks.Index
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
			/// UserId is the one filter written even at default, so once UnifiedFilters is set, an
			/// unset UserId goes out as 0.
			/// </summary>
			[DataMember(
				Name = "user_id",
				IsRequired = false,
				EmitDefaultValue = true)]
			public long UserId { get; set; }

			/// <summary>
			/// The date bounds and Disabled are nullable and left out when null, so only the
			/// filters a caller sets are sent.
			/// </summary>
			[DataMember(
				Name = "since",
				IsRequired = false,
				EmitDefaultValue = false)]
			public LocalDate? Since { get; set; }

			[DataMember(
				Name = "till",
				IsRequired = false,
				EmitDefaultValue = false)]
			public LocalDate? Till { get; set; }

			[DataMember(
				Name = "disabled",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Disabled { get; set; }
		}

		[DataContract]
		public class LimitHash
		{
			/// <summary>
			/// When Limit exists, Start and Count are both always written; for example, new
			/// LimitHash() sends start 0 and count 0.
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
