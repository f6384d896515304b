/*
 * Stores saved login credentials and tokens in a single SQLite row. Instance reads the row
 * asynchronously and InstanceImmediately reads it synchronously, and both return null when the
 * table does not exist yet. Save writes the row and DeleteAll empties the table.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using SQLite;
using System;
using System.Threading.Tasks;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("RememberMe")]
    public class RememberMe
    {
        [PrimaryKey, AutoIncrement]
        public long? Id { get; set; }

        public string BrasaliaToken { get; set; }

        public string ExternalToken { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public static async Task<RememberMe> Instance()
        {
            try
            {
                var sqlite = Resolver.Resolve<SqliteStorage>().Connection;

                // The table is checked first so that no query runs against a table that has not
                // been created yet.
                if (await sqlite.TableIsExist("RememberMe"))
                {
                    return await sqlite.Table<RememberMe>().FirstOrDefaultAsync();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and treated as no stored credentials, so callers get null
                // instead of an exception.
                Resolver.Resolve<App.Platform.Providers.ILoggingServiceProvider>().Error(ex.Message, ex);
            }
            return null;
        }

        public static RememberMe InstanceImmediately()
        {
            var sqlite = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

            // Unlike Instance, this method does not catch errors, so they reach the caller.
            if (!sqlite.TableIsExist("RememberMe"))
            {
                return null;
            }

            return sqlite.Table<RememberMe>().FirstOrDefault();
        }

        public static async Task Save(RememberMe rememberMe)
        {
            await Resolver.Resolve<SqliteStorage>().Connection.InsertOrReplaceAsync(rememberMe);
        }

        public static async Task DeleteAll()
        {
            var sqlite = Resolver.Resolve<SqliteStorage>().Connection;

            await sqlite.DropTableAsync<RememberMe>();
            await sqlite.CreateTableAsync<RememberMe>();
        }
    }
}
