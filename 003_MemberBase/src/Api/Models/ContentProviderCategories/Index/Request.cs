/*
 * Paged, filtered and sorted query for content provider categories. The filter, sorting and limit
 * objects are each left out when null, so a bare request sends none of them.
 */
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.ContentProviderCategories.Index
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
			/// Type is a nullable enum left out only when null; Program has value 0 but is still
			/// sent as "program".
			/// </summary>
			[DataMember(
				Name = "type",
				IsRequired = false,
				EmitDefaultValue = false)]
			public TypeEnum? Type { get; set; }

			/// <summary>
			/// The wire strings come from the EnumMember values, not from the numbers 0 to 3.
			/// </summary>
			[DataContract]
			public enum TypeEnum
			{
				[global::System.Runtime.Serialization.EnumMember(Value = @"program")]
				Program = 0,
				[global::System.Runtime.Serialization.EnumMember(Value = @"video")]
				Video = 1,
				[global::System.Runtime.Serialization.EnumMember(Value = @"merchandise")]
				Merchandise = 2,
				[global::System.Runtime.Serialization.EnumMember(Value = @"workout")]
				Workout = 3,
			}

			/// <summary>
			/// Disabled is sent only when it has a value.
			/// </summary>
			[DataMember(
				Name = "disabled",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Disabled { get; set; }
		}

		[DataContract]
		public class UnifiedSortingHash
		{
			/// <summary>
			/// Priority is a nullable flag, so sorting by it is requested only when it is set to
			/// true or false.
			/// </summary>
			[DataMember(
				Name = "priority",
				IsRequired = false,
				EmitDefaultValue = false)]
			public bool? Priority { get; set; }
		}

		[DataContract]
		public class LimitHash
		{
			/// <summary>
			/// Start and Count are always written once Limit exists, zeros included.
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
