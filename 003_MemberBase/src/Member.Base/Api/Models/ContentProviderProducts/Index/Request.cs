using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.ContentProviderProducts.Index
{
	/// <summary>
	/// ContentProviderProducts.Index request object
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
			/// <summary>&lt;value&gt;search by purchase status&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "purchased", EmitDefaultValue = false)]
			public bool? Purchased { get; set; }

			/// <summary>&lt;value&gt;Search only inactive ones&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "inactive", EmitDefaultValue = false)]
			public bool? Inactive { get; set; }

			/// <summary>&lt;value&gt;Array of category IDs&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "category_ids", EmitDefaultValue = false)]
			public List<string> CategoryIds { get; set; }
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
			/// <summary>&lt;value&gt;Sort groups by name&lt;/value&gt;</summary>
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
		/// Sorting multiple paramertes
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "unified_sorting", EmitDefaultValue = false)]
		public UnifiedSortingHash UnifiedSorting { get; set; }

		/// <summary>
		/// . Normally you will want to specify either only limit or only start and count
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "limit", EmitDefaultValue = false)]
		public LimitHash Limit { get; set; }
	}
}
