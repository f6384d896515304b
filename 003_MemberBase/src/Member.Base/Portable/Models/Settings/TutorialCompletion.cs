/*
 * Records, per user, whether the tutorial has been completed, with one SQLite row per user id.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using System.Threading.Tasks;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("TutorialCompletion")]
    public class TutorialCompletion
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long? Id { get; set; }

        public long UserId { get; set; }

        public bool Completed { get; set; }

        public static async Task<TutorialCompletion> TutorialCompletionFor(long userId)
        {
            var result = await Resolver.Resolve<SqliteStorage>().Connection.Table<TutorialCompletion>().Where(t => t.UserId.Equals(userId)).FirstOrDefaultAsync();
            // A missing row is created as not completed and saved, so the lookup always returns a
            // row for the user.
            if (result == null)
            {
                result = new TutorialCompletion
                {
                    UserId = userId,
                    Completed = false
                };
                await Save(result);
            }
            return result;
        }

        public static async Task CompleteFor(long userId)
        {
            // Fetching first reuses the user's existing row. For a new user this writes twice:
            // once in the lookup and once here.
            TutorialCompletion tutorialCompletion = await TutorialCompletionFor(userId);
            tutorialCompletion.Completed = true;
            await Save(tutorialCompletion);
        }

        /// <summary>
        /// This is protected, so outside code changes completion only through CompleteFor.
        /// </summary>
        protected static async Task Save(TutorialCompletion tutorialCompletion)
        {
            await Resolver.Resolve<SqliteStorage>().Connection.InsertOrReplaceAsync(tutorialCompletion);
        }
    }
}
