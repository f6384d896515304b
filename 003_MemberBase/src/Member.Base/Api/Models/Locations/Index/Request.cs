using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Locations.Index
{
	/// <summary>
	/// Locations.Index request object
	/// </summary>
	[DataContract]
	public class Request : App.Platform.Api.RequestMessage
	{
		/// <summary>
		/// Filtering multiple parameters w/ custom accessors
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class UnifiedFiltersHash
		{
			/// <summary>&lt;value&gt;Only gyms which are children of organization with passed ID.&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "parent_id", EmitDefaultValue = false)]
			public long? ParentId { get; set; }

			/// <summary>&lt;value&gt;Region ID.&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "region_id", EmitDefaultValue = false)]
			public long? RegionId { get; set; }

			/// <summary>&lt;value&gt;Load only hidden locations?&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "hidden", EmitDefaultValue = false)]
			public bool? Hidden { get; set; }

			/// <summary>&lt;value&gt;Full text search.&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "fulltext", EmitDefaultValue = false)]
			public string Fulltext { get; set; }

			/// <summary>&lt;value&gt;Filter locations by memberships for client id&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "memberships_client_id", EmitDefaultValue = false)]
			public long? MembershipsClientId { get; set; }
		}

		/// <summary>
		/// . Normally you will want to specify either only limit or only start and count
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class LimitHash
		{
			/// <summary>&lt;value&gt;&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "start")]
			public long Start { get; set; }

			/// <summary>&lt;value&gt;&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "count")]
			public long Count { get; set; }
		}

		/// <summary>
		/// Sorting multiple paramertes w/ custom accessors
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class UnifiedSortingHash
		{
			/// <summary>&lt;value&gt;Sorts locations by name&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "name", EmitDefaultValue = false)]
			public bool? Name { get; set; }
		}

		/// <summary>
		/// Filtering multiple parameters
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "unified_filters", EmitDefaultValue = false)]
		public UnifiedFiltersHash UnifiedFilters { get; set; }

		/// <summary>
		/// . Normally you will want to specify either only limit or only start and count
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "limit", EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }

		/// <summary>
		/// Sorting multiple paramertes
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
		public UnifiedSortingHash UnifiedSorting { get; set; }
	}
}
