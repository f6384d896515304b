/*
 * Stores the songs selected for each workout as a comma-separated id list, with one SQLite row per
 * workout.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Persistence;
using System.Collections.Generic;
using System;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("WorkoutSettings")]
    public class WorkoutSettings
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long? Id { get; set; }
        public long WorkoutId { get; set; }
        public string SelectedIds { get; set; }

        [SQLite.Ignore]
        public IEnumerable<string> SongIds
        {
            get
            {
                // Example: "3,,7" yields "3" and "7" because empty entries are dropped, and a null
                // column yields no ids. Ids must not contain commas if they are to survive a round
                // trip.
                return (SelectedIds ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                // Example: the ids "3" and "7" are stored as "3,7".
                SelectedIds = String.Join(",", value);
            }
        }

        public static async Task<WorkoutSettings> ForWorkout(long workoutId)
        {
            var result = await Resolver.Resolve<SqliteStorage>().Connection.Table<WorkoutSettings>().Where(ws => ws.WorkoutId.Equals(workoutId)).FirstOrDefaultAsync();
            // A missing row is created with an empty selection and saved.
            if (result == null)
            {
                result = new WorkoutSettings
                {
                    WorkoutId = workoutId,
                    SelectedIds = ""
                };
                await Save(result);
            }
            return result;
        }

        public static async Task Save(WorkoutSettings workoutSettings)
        {
            await Resolver.Resolve<SqliteStorage>().Connection.InsertOrReplaceAsync(workoutSettings);
        }
    }
}
