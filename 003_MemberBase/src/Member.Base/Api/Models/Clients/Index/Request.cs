/*
 * Paged, filtered and sorted query for clients. The filter, sorting and limit objects are each
 * left out when null. Every filter is left out when unset, so only the ones a caller assigns reach
 * the wire.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Clients.Index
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
			Name = "unified_sorting",
			IsRequired = false,
			EmitDefaultValue = false)]
		public UnifiedSortingHash UnifiedSorting { get; set; }

		[DataMember(
			Name = "limit",
			IsRequired = false,
			EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }

		[DataContract]
		public class UnifiedFiltersHash
		{
			/// <summary>
			/// Fulltext and AltId are free strings, sent exactly as given.
			/// </summary>
			[DataMember(
				Name = "fulltext",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string Fulltext { get; set; }

			[DataMember(
				Name = "alt_id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string AltId { get; set; }

			/// <summary>
			/// ExcludeIds, Include, GroupIds and LocationIds are typed as single strings, not as
			/// lists like client_ids elsewhere, so callers must supply the text form themselves.
			/// </summary>
			[DataMember(
				Name = "exclude_ids",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string ExcludeIds { get; set; }

			[DataMember(
				Name = "include",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string Include { get; set; }

			[DataMember(
				Name = "active",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Active { get; set; }

			[DataMember(
				Name = "private",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Private { get; set; }

			[DataMember(
				Name = "group_ids",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string GroupIds { get; set; }

			[DataMember(
				Name = "location_ids",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string LocationIds { get; set; }

			/// <summary>
			/// Status is a plain string here, not an enum as in other filters, so any text is sent
			/// without checking.
			/// </summary>
			[DataMember(
				Name = "status",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string Status { get; set; }

			/// <summary>
			/// GuardianAngel is a nullable long, left out when null rather than sent as 0.
			/// </summary>
			[DataMember(
				Name = "guardian_angel",
				IsRequired = false,
				EmitDefaultValue = false)]
			public long? GuardianAngel { get; set; }

			/// <summary>
			/// The three with_ flags are nullable, so false is sent as a filter while null sends
			/// nothing.
			/// </summary>
			[DataMember(
				Name = "with_alerts",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? WithAlerts { get; set; }

			[DataMember(
				Name = "with_disabilities",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? WithDisabilities { get; set; }

			[DataMember(
				Name = "with_sessions_owed",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? WithSessionsOwed { get; set; }
		}

		[DataContract]
		public class UnifiedSortingHash
		{
			/// <summary>
			/// Id and Name are separate nullable sort flags, and each is sent only when set.
			/// </summary>
			[DataMember(
				Name = "id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Id { get; set; }

			[DataMember(
				Name = "name",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Name { get; set; }
		}

		[DataContract]
		public class LimitHash
		{
			/// <summary>
			/// Start and Count are always written once Limit exists; for example, new LimitHash {
			/// Count = 25 } sends start 0 and count 25.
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
