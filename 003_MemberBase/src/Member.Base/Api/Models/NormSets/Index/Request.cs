using System.Runtime.Serialization;

namespace Member.Base.Api.Models.NormSets.Index
{
	/// <summary>
	/// NormSets.Index request object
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
			/// <summary>&lt;value&gt;Fulltext search&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "fulltext", EmitDefaultValue = false)]
			public string Fulltext { get; set; }

			/// <summary>&lt;value&gt;Only disabled ones&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "disabled", EmitDefaultValue = false)]
			public bool? Disabled { get; set; }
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
	}
}
