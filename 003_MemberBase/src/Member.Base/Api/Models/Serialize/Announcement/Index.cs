/*
 * Announcement models double as JSON contracts and SQLite rows, with the server id used as the
 * primary key. Index rows are cached per category/tag pair. SaveAll rewrites that pair's links in
 * the join table, and All or AllNonAsync read the rows back through the join. Show holds the
 * detail record for one announcement, fetched by id. Index.Downloaded and Index.Opened defer to
 * the stored Show. The opened flag lives in LocalData, not in the Show row, so saving a new Show
 * keeps it.
 */
using System.Linq;

// Gotcha: data contract attribute so Json.Net can reuse the model for serialization
using System;
using System.Collections.Generic;
using NodaTime;
using SQLite;
using App.Platform.Persistence;
using System.Threading.Tasks;
using App.Platform.Ioc;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Announcement
{
	[DataContract]
	[Table("Announcement_Index")]
	public class Index
	{
		[DataContract]
		public enum KindEnum
		{
			[EnumMember(Value = "video")]
			Video,

			[EnumMember(Value = "pdf")]
			Pdf,

			[EnumMember(Value = "text")]
			Text
		}

		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "sub_title", EmitDefaultValue = false)]
		public string SubTitle { get; set; }

		[DataMember(Name = "thumbnail_url", EmitDefaultValue = false)]
		public string ThumbnailUrl { get; set; }

		[DataMember(Name = "announcement_image_url", EmitDefaultValue = false)]
		public string AnnouncementImageUrl { get; set; }

		[DataMember(Name = "kind")]
		public KindEnum Kind { get; set; }

		[DataMember(Name = "description", EmitDefaultValue = false)]
		public string Description { get; set; }

		[DataMember(Name = "media_file_url", EmitDefaultValue = false)]
		public string MediaFileUrl { get; set; }

		[DataMember(Name = "starred")]
		public bool Starred { get; set; }

		/// <summary>
		/// Instant is ignored by SQLite, so the stored column is TimestampDateTime below.
		/// </summary>
		[DataMember(Name = "timestamp", EmitDefaultValue = false)]
		[Ignore]
		public Instant? Timestamp { get; set; }

		// Local database fields (same as the server fields)

		[PrimaryKey]
		public long LocalSqliteId
		{
			// Aliases Id so the server id is the table's primary key; setting either changes both.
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
				// A null Timestamp reads as DateTime.MinValue, and writing that value back stores
				// a non-null Instant.
				return Timestamp.HasValue ? Timestamp.Value.ToDateTimeUtc() : default(DateTime);
			}
			set
			{
				// FromDateTimeUtc requires Kind Utc, so the value is relabelled as UTC without
				// converting its clock time.
				Timestamp = (NodaTime.Instant?)Instant.FromDateTimeUtc(DateTime.SpecifyKind(value, DateTimeKind.Utc));
			}
		}

		/// <summary>
		/// Replaces the cached list for one category/tag pair inside a single transaction, so
		/// readers never see a half-written pair.
		/// </summary>
		public static async Task SaveAll(List<Index> announcements, long? announcementCategoryId, long? tagId)
		{
			var databaseConnection = Resolver.Resolve<SqliteStorage>().Connection;

			await databaseConnection.RunInTransactionAsync(c => {

				// IS rather than = so a null category or tag matches null columns. Only links are
				// removed; announcement rows stay and are overwritten below.
				c.Execute(@"delete from Announcement_AnnouncementCategoryTagJoin where AnnouncementCategoryId IS ? and TagId IS ?", announcementCategoryId, tagId);

				foreach (var announcement in announcements)
				{
					c.InsertOrReplace(announcement);
					// Links the announcement under this exact pair, nulls included, so All can
					// filter on it.
					c.InsertOrReplace(new Announcement.AnnouncementCategoryTagJoin()
					{
						AnnouncementCategoryId = announcementCategoryId,
						TagId = tagId,
						AnnoucementId = announcement.Id
					});
				}
			});

		}

		public static async Task<List<Index>> All(long? announcementCategoryId, long? tagId)
		{
			var databaseConnection = Resolver.Resolve<SqliteStorage>().Connection;

			// COALESCE makes a null argument match any value in that column. For example, category
			// 5 with a null tag returns every announcement linked under category 5 with any tag,
			// once per matching link.
			var announcements = await databaseConnection.QueryAsync<Index>(@"
				select * from Announcement_Index a inner join
				Announcement_AnnouncementCategoryTagJoin act on a.Id == act.AnnoucementId 
				where act.AnnouncementCategoryId IS COALESCE(?, act.AnnouncementCategoryId) and act.TagId IS COALESCE(?, act.TagId)
				", announcementCategoryId, tagId);

			return announcements;
		}

		public static List<Index> AllNonAsync(long? announcementCategoryId, long? tagId)
		{
			// Same query as All, but on the synchronous connection, which must be held under Lock
			// for the call.
			var databaseConnection = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

			using (databaseConnection.Lock())
			{
				var announcements = databaseConnection.Query<Index>(@"
				select * from Announcement_Index a inner join
				Announcement_AnnouncementCategoryTagJoin act on a.Id == act.AnnoucementId 
				where act.AnnouncementCategoryId IS COALESCE(?, act.AnnouncementCategoryId) and act.TagId IS COALESCE(?, act.TagId)
				", announcementCategoryId, tagId);

				return announcements;
			}
		}

		public bool Downloaded
		{
			get
			{
				// Each read runs a database lookup. Both flags are false when no Show is stored
				// for this id.
				var book = Show.Load(Id);

				return (book == null ? false : book.Downloaded);
			}
		}

		public bool Opened
		{
			get
			{
				var book = Show.Load(Id);

				return (book == null ? false : book.Opened);
			}
		}
	}

	[DataContract]
	[Table("Announcement_Show")]
	public class Show
	{
		[DataContract]
		public enum KindEnum
		{
			[EnumMember(Value = "video")]
			Video,

			[EnumMember(Value = "pdf")]
			Pdf,

			[EnumMember(Value = "text")]
			Text
		}

		[DataMember(Name = "id")]
		public long Id { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "sub_title", EmitDefaultValue = false)]
		public string SubTitle { get; set; }

		[DataMember(Name = "thumbnail_url", EmitDefaultValue = false)]
		public string ThumbnailUrl { get; set; }

		[DataMember(Name = "announcement_image_url", EmitDefaultValue = false)]
		public string AnnouncementImageUrl { get; set; }

		[DataMember(Name = "description", EmitDefaultValue = false)]
		public string Description { get; set; }

		[DataMember(Name = "kind")]
		public KindEnum Kind { get; set; }

		[DataMember(Name = "url", EmitDefaultValue = false)]
		public string Url { get; set; }

		[DataMember(Name = "media_file_url", EmitDefaultValue = false)]
		public string MediaFileUrl { get; set; }

		[DataMember(Name = "starred")]
		public bool Starred { get; set; }

		// Local database fields (same as the server fields)

		[PrimaryKey]
		public long LocalSqliteId
		{
			get
			{
				return Id;
			}
			set
			{
				Id = value;
			}
		}

		public static void Save(Show announcement)
		{
			var databaseConnection = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

			using (databaseConnection.Lock())
			{
				// Upserts by primary key, replacing any earlier copy of the same announcement.
				databaseConnection.InsertOrReplace(announcement);
			}
		}

		public static Show Load(long announcementId)
		{
			var databaseConnection = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

			using (databaseConnection.Lock())
			{
				// Returns null when the announcement has not been stored.
				return databaseConnection.Table<Show>().Where(x => x.Id == announcementId).FirstOrDefault();
			}
		}

		public bool Downloaded
		{
			get
			{
				var fileDownloader = Resolver.Resolve<App.Platform.Utils.FileDownloader>();

				// True only when a media URL exists and the downloader's Files has it as a key.
				return MediaFileUrl != null && fileDownloader.Files.ContainsKey(MediaFileUrl);
			}
		}

		/// <summary>
		/// Per-instance cache of the LocalData flag; null means not yet read.
		/// </summary>
		bool? opened = null;

		[Ignore]
		public bool Opened
		{
			get
			{
				// Only the first read queries the database; later reads return the cached value
				// even if another instance changes the row.
				if (opened == null)
				{
					var databaseConnection = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

					using (databaseConnection.Lock())
					{
						var c = databaseConnection.Table<LocalData>().Where(x => x.Id == Id).FirstOrDefault();

						opened = (c == null ? false : c.Opened);
					}
				}

				return opened.Value;
			}
			set
			{
				// The cache is updated first, then the flag is persisted, creating a LocalData row
				// when none exists.
				opened = value;

				// Alter the local data table

				var databaseConnection = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

				using (databaseConnection.Lock())
				{
					var localData = databaseConnection.Table<LocalData>().Where(x => x.Id == Id).FirstOrDefault();

					var data = localData ?? new LocalData { Id = Id };

					data.Opened = value;

					databaseConnection.InsertOrReplace(data);
				}
			}
		}
	}

	[SQLite.Table("Announcement_AnnouncementCategoryTagJoin")]
	public class AnnouncementCategoryTagJoin
	{
		/// <summary>
		/// The three columns form one unique index. SQLite treats nulls as distinct here, so links
		/// with null ids are removed by SaveAll's delete, not by this index.
		/// </summary>
		[Indexed(Name = "idx_primary", Order = 1, Unique = true)]
		public long? AnnouncementCategoryId { get; set; }

		[Indexed(Name = "idx_primary", Order = 2, Unique = true)]
		public long? TagId { get; set; }

		[Indexed(Name = "idx_primary", Order = 3, Unique = true)]
		public long AnnoucementId { get; set; }
	}

	[SQLite.Table("Announcement_Show_LocalData")]
	public class LocalData
	{
		/// <summary>
		/// Keyed by the announcement id, so client state is kept apart from the Show row that Save
		/// replaces.
		/// </summary>
		[SQLite.PrimaryKey]
		public long Id { get; set; }

		public bool Opened { get; set; }
	}
}
