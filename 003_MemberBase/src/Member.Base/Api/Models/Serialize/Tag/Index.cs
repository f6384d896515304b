/*
 * Keeps tags both as server data and as rows of a local SQLite table, Tag_Index, one row per tag
 * per announcement category. Save and All each create the table first if it does not exist, so
 * either can be called first. Save replaces a category's rows inside one transaction, and All
 * reads them back sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Persistence;
using SQLite;

namespace Member.Base.Api.Models.Serialize.Tag
{
    /// <summary>A tag of an announcement category's announcements; kept on the device for offline use.</summary>
    [DataContract]
    [Table("Tag_Index")]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }

        [DataMember(Name = "tag_image_url", EmitDefaultValue = false)]
        public string TagImageUrl { get; set; }

        /// <summary>The row of the local copy: one tag can be stored for several categories.</summary>
        [IgnoreDataMember]
        [PrimaryKey, AutoIncrement]
        public long LocalSqliteId { get; set; }

        /// <summary>The announcement category the tags were loaded for.</summary>
        [IgnoreDataMember]
        [Indexed]
        public long? AnnouncementCategoryId { get; set; }

        /// <summary>Replaces the stored tags of an announcement category with <paramref name="tags"/>.</summary>
        public static async Task Save(List<Index> tags, long? announcementCategoryId)
        {
            var connection = Resolver.Resolve<SqliteStorage>().Connection;
            await connection.CreateTableAsync<Index>();

            await connection.RunInTransactionAsync(c =>
            {
                if (announcementCategoryId.HasValue)
                {
                    // The category's old rows are deleted before the new ones are inserted, all
                    // inside the transaction, so a failure partway through leaves the old rows in
                    // place.
                    c.Execute("delete from Tag_Index where AnnouncementCategoryId == ?", announcementCategoryId);
                }
                else
                {
                    // A null category needs its own statement, because an SQL comparison with null
                    // is never true and would delete nothing.
                    c.Execute("delete from Tag_Index where AnnouncementCategoryId is null");
                }

                // A null tag list only clears the category. Fresh copies are inserted so each
                // starts with LocalSqliteId at zero and gets a new auto-increment key, and the
                // caller's own objects are never inserted.
                foreach (var tag in tags ?? new List<Index>())
                {
                    c.Insert(new Index
                    {
                        Id = tag.Id,
                        Name = tag.Name,
                        Title = tag.Title,
                        LogoUrl = tag.LogoUrl,
                        TagImageUrl = tag.TagImageUrl,
                        AnnouncementCategoryId = announcementCategoryId,
                    });
                }
            });
        }

        /// <summary>The stored tags of an announcement category.</summary>
        public static async Task<List<Index>> All(long? announcementCategoryId)
        {
            var connection = Resolver.Resolve<SqliteStorage>().Connection;
            await connection.CreateTableAsync<Index>();

            var tags = await connection.Table<Index>().ToListAsync();

            // The whole table is loaded and filtered in memory. Nullable equality lets a null
            // category match the rows that were saved with a null category.
            return tags.Where(x => x.AnnouncementCategoryId == announcementCategoryId).OrderBy(x => x.Name).ToList();
        }
    }
}
