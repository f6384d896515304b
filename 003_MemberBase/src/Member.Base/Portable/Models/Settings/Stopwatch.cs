/*
 * Keeps whether the stopwatch runs as a countdown in a single SQLite row, created with Countdown
 * false on the first read.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using System.Threading.Tasks;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("Stopwatch")]
    public class Stopwatch
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long? Id { get; set; }
        public bool Countdown { get; set; }

        public static async Task<Stopwatch> Instance()
        {
            var stopwatch = await Resolver.Resolve<SqliteStorage>().Connection.Table<Stopwatch>().FirstOrDefaultAsync();
            // The default row is saved at once, so later reads and saves use that same row.
            if (stopwatch == null)
            {
                stopwatch = new Stopwatch
                {
                    Countdown = false
                };
                await Save(stopwatch);
            }
            return stopwatch;
        }

        public static async Task Save(Stopwatch stopwatch)
        {
            await Resolver.Resolve<SqliteStorage>().Connection.InsertOrReplaceAsync(stopwatch);
        }
    }
}
