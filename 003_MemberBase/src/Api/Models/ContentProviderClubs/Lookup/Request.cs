/*
 * Paged lookup of content provider clubs, with optional filters, sorting and limit objects that
 * are each left out when null.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ContentProviderClubs.Lookup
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
			/// Every filter is nullable or a reference and is left out when unset, so a filter
			/// object with nothing set sends an empty object.
			/// </summary>
			[DataMember(
				Name = "id",
				IsRequired = false,
				EmitDefaultValue = false)]
			public long? Id { get; set; }

			[DataMember(
				Name = "fulltext",
				IsRequired = false,
				EmitDefaultValue = false)]
			public string Fulltext { get; set; }

			/// <summary>
			/// The two subscription flags are separate, so a query can filter on one, both or
			/// neither.
			/// </summary>
			[DataMember(
				Name = "subscribed_on_products",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? SubscribedOnProducts { get; set; }

			[DataMember(
				Name = "subscribed_on_content",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? SubscribedOnContent { get; set; }
		}

		[DataContract]
		public class UnifiedSortingHash
		{
			/// <summary>
			/// Name is a nullable flag; leaving it null sends no sorting key.
			/// </summary>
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
			/// Start and Count are always written once Limit exists.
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
