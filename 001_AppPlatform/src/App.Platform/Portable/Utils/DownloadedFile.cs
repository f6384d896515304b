/*
 * SQLite record of a downloaded file: its source URL, local path, fractional progress and
 * completion flag. The static helpers resolve the shared storage connection on each call to find,
 * list, upsert or delete records.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace App.Platform.Utils
{
	[Table("App_Platform_Utils_DownloadedFile")]
	public class DownloadedFile
	{
		[PrimaryKey, AutoIncrement]
		public long? Id { get; set; }
		public string Url { get; set; }
		public string Path{ get; set; }
		/// <summary>
		/// Fraction from 0 to 1, fed by FileDownloader as bytes received over bytes expected.
		/// </summary>
		public double Progress{ get; set; }
		public bool Completed{ get; set; }

		public static async Task<DownloadedFile> ForUrl(string url)
		{
			// Returns the first row with an exactly equal Url, or null when none exists.
			return await Ioc.Resolver.Resolve<Persistence.SqliteStorage>().Connection.Table<DownloadedFile> ().Where (x => x.Url == url).FirstOrDefaultAsync ();
		}

		public static async Task<IEnumerable<DownloadedFile>> All()
		{
			return await Ioc.Resolver.Resolve<Persistence.SqliteStorage>().Connection.Table<DownloadedFile> ().ToListAsync ();
		}

		public static async Task Save(DownloadedFile downloadedFile)
		{
			// Inserts, or replaces the row that has the same primary key.
			await Ioc.Resolver.Resolve<Persistence.SqliteStorage>().Connection.InsertOrReplaceAsync (downloadedFile);
		}

		public static async Task Delete(DownloadedFile downloadedFile)
		{
			await Ioc.Resolver.Resolve<Persistence.SqliteStorage>().Connection.DeleteAsync (downloadedFile);
		}
	}
}
