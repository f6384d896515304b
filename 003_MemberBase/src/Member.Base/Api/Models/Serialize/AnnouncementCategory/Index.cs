/*
 * Announcement categories are both JSON contracts and SQLite rows keyed by the server id. SaveAll
 * replaces the whole cached table, and All returns it.
 */
using System.Linq;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NodaTime;
using SQLite;
using App.Platform.Persistence;
using System.Threading.Tasks;
using App.Platform.Ioc;

namespace Member.Base.Api.Models.Serialize.AnnouncementCategory
{
	[DataContract]
	[Table("AnnouncementCategory_Index")]
	public class Index
	{
		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "title")]
		public string Title { get; set; }

		[DataMember(Name = "description", EmitDefaultValue = false)]
		public string Description { get; set; }

		[DataMember(Name = "colour", EmitDefaultValue = false)]
		public string Colour { get; set; }

		[DataMember(Name = "disabled")]
		public bool Disabled { get; set; }

		[DataMember(Name = "is_overall_category")]
		public bool IsOverallCategory { get; set; }

		[DataMember(Name = "priority")]
		public long Priority { get; set; }

		[DataMember(Name = "logo_url", EmitDefaultValue = false)]
		public string LogoUrl { get; set; }

		[DataMember(Name="starred")]
		public bool Starred { get; set; }

		/// <summary>
		/// Not stored; TimestampDateTime is the persisted column.
		/// </summary>
		[DataMember(Name = "timestamp", EmitDefaultValue = false)]
		[Ignore]
		public Instant? Timestamp { get; set; }

		[DataMember(Name = "club_id")]
		public long ClubId { get; set; }


		// Local database fields (same as the server fields)

		[PrimaryKey]
		public long LocalSqliteId
		{
			// Aliases Id so the server id is the primary key.
			get 
			{
				return Id;
			}
			set
			{
				Id = value;
			}
		}

		// Some convenience accessors

		public DateTime TimestampDateTime
		{
			get 
			{
				// A null Timestamp reads as DateTime.MinValue.
				return Timestamp.HasValue ? Timestamp.Value.ToDateTimeUtc() : default(DateTime);
			}
			set
			{
				Timestamp = (NodaTime.Instant?) Instant.FromDateTimeUtc(DateTime.SpecifyKind(value, DateTimeKind.Utc));
			}
		}

		/// <summary>
		/// Ignored by SQLite, so it lives only in memory and is false on every loaded row.
		/// </summary>
		[Ignore]
		public bool Downloaded
		{
			get;
			set;
		}

		// Static methods

		public static async Task SaveAll(List<Index> announcementCategories)
		{
			var c = Resolver.Resolve<SqliteStorage>().Connection;
			// Dropping and recreating empties the table, so categories absent from the new list
			// vanish. No transaction wraps this, so a failure partway leaves a partial table.
			await c.DropTableAsync<Index>();
			await c.CreateTableAsync<Index>();

			foreach (var category in announcementCategories)
			{
				// Each insert is awaited in turn, in list order.
				await c.InsertOrReplaceAsync(category);
			}	
		}

		public static async Task<List<Index>> All()
		{
			var databaseConnection = Resolver.Resolve<SqliteStorage>().Connection;

			// Rows come back unordered; Priority is not applied here.
			return await databaseConnection.Table<Index>().ToListAsync();
		}

	}
}
