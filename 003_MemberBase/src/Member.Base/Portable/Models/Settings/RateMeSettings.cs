/*
 * Keeps the state of the rate-the-app prompt in a single SQLite row, read through Instance and
 * written through Save.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using System.Threading.Tasks;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("RateMeSettings")]
    public class RateMeSettings
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long? Id { get; set; }
        public bool YesPressed { get; set; }
        public bool LaterPressed { get; set; }
        public bool NoPressed { get; set; }
        public int BookingCount { get; set; }
        public int WorkoutCount { get; set; }

        public static async Task<RateMeSettings> Instance()
        {
            var rateMeSettings = await Resolver.Resolve<SqliteStorage>().Connection.Table<RateMeSettings>().FirstOrDefaultAsync();
            // On first use a default row is written at once, so later calls read that same row.
            // WorkoutCount is left at its default of 0.
            if (rateMeSettings == null)
            {
                rateMeSettings = new RateMeSettings
                {
                    YesPressed = false,
                    LaterPressed = false,
                    NoPressed = false,
                    BookingCount = 0
                };
                await Save(rateMeSettings);
            }
            return rateMeSettings;
        }

        public static async Task Save(RateMeSettings rateMeSettings)
        {
            // InsertOrReplace replaces the row with the same Id, or inserts one when no such row
            // exists.
            await Resolver.Resolve<SqliteStorage>().Connection.InsertOrReplaceAsync(rateMeSettings);
        }
    }
}
