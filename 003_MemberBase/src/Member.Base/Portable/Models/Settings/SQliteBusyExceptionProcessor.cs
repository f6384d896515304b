/*
 * Runs a database operation and retries it every 50 milliseconds while SQLite reports the database
 * as busy, with no retry limit. Any other exception ends the loop and reaches the caller.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using SQLite;
using System;
using System.Threading.Tasks;

namespace Member.Base.Models.Settings
{
    public static class SQliteBusyExceptionProcessor
    {
        public static async Task Process(Func<SQLiteAsyncConnection, Task> func)
        {
            while (true)
            {
                try
                {
                    var conn = Resolver.Resolve<SqliteStorage>().Connection;

                    await func(conn);

                    break;
                }
                catch (SQLiteException ex) when (ex.Result == SQLite3.Result.Busy)
                {
                    await Task.Delay(50);
                }
            }
        }
    }
}
