using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Groups.Index
{
	/// <summary>
	/// Groups.Index request object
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
			/// <summary>&lt;value&gt;Search only by id&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "id", EmitDefaultValue = false)]
			public long? Id { get; set; }

			/// <summary>&lt;value&gt;Fulltext search&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "fulltext", EmitDefaultValue = false)]
			public string Fulltext { get; set; }

			/// <summary>&lt;value&gt;Search only clients&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "clients", EmitDefaultValue = false)]
			public bool? Clients { get; set; }

			/// <summary>&lt;value&gt;Search only trainers&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "trainers", EmitDefaultValue = false)]
			public bool? Trainers { get; set; }

			/// <summary>&lt;value&gt;Search only generic&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "generic", EmitDefaultValue = false)]
			public bool? Generic { get; set; }

			/// <summary>&lt;value&gt;Search only disabled&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "disabled", EmitDefaultValue = false)]
			public bool? Disabled { get; set; }

			/// <summary>&lt;value&gt;Groups that have at least all the active clients assigned&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "only_all_active_clients", EmitDefaultValue = false)]
			public bool? OnlyAllActiveClients { get; set; }
		}

		/// <summary>
		/// Sorting multiple paramertes w/ custom accessors
		/// </summary>
		/// <returns></returns>
		[DataContract]
		public class UnifiedSortingHash
		{
			/// <summary>&lt;value&gt;Sorts groups by name&lt;/value&gt;</summary>
			/// <returns></returns>
			[DataMember(Name = "name", EmitDefaultValue = false)]
			public bool? Name { get; set; }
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
