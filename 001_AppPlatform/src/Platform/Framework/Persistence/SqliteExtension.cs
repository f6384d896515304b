/*
 * Provides the app's SQLite storage, plus extension methods that test whether a table exists. It
 * is a singleton holding a lazily opened async connection and an eagerly opened locked synchronous
 * connection, both on storage.db3 in the app data directory. The constructor first moves a
 * database file over from the personal-folder path if one is there. It then opens the synchronous
 * connection and creates tables for every exported type marked [Table] across the app assemblies.
 * That order matters, because table creation uses the synchronous connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;

namespace App.Platform.Persistence
{
    public static class SqliteExtension
    {
        private static readonly object Locker = new object();

        /// <summary>
        /// A table counts as existing when its column list is non-empty. Any exception is also
        /// reported as false.
        /// </summary>
        public static async Task<bool> TableIsExist(this SQLiteAsyncConnection connection, string tableName)
        {
            try
            {
                var res = (await connection.GetTableInfoAsync(tableName));
                return res.Count > 0;
            }
            catch
            {
                return false;
            }
        }
        
        public static bool TableIsExist(this SQLiteConnectionWithLock connection, string tableName)
        {
            // This overload serialises on one static lock shared by all connections; the async
            // overload takes no lock.
            lock (Locker)
            {
                try
                {
                    var res = connection.GetTableInfo(tableName);
                    return res.Count > 0;
                }
                catch
                {
                    return false;
                }
            }
        }
    }

    [Ioc.Provides(typeof(SqliteStorage), Singleton = true)]
    public class SqliteStorage
    {
        private static readonly string SQL_FILENAME = "storage.db3";

        private static readonly string _databasePath = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, SQL_FILENAME);
        protected SQLiteConnectionWithLock lockedConnection;
        public SQLiteAsyncConnection Connection => _databaseConnectionHolder.Value;

        private readonly Lazy<SQLiteAsyncConnection> _databaseConnectionHolder =
            new Lazy<SQLiteAsyncConnection>(() => new SQLiteAsyncConnection(_databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true));

        public SQLiteConnectionWithLock SynchronousConnection => lockedConnection;

        public SqliteStorage()
        {
            ConfigureDatabase();
            DiscoverEntities();
        }

        protected void ConfigureDatabase()
        {
            string movePath = Ioc.Resolver.Resolve<Utils.IFileUtils>().PersonalFolderPath;
            
            // The move is skipped when the two paths are equal or nothing is at the old path. If a
            // file already exists at the database path, File.Move throws and construction fails.
            if (movePath != _databasePath && File.Exists(movePath))
            {
                File.Move(movePath, _databasePath);
            }
            
            // Only this synchronous connection is given an explicit date-time string format with
            // milliseconds.
            lockedConnection = new SQLiteConnectionWithLock(new SQLiteConnectionString(_databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache
                                                                                     , true, dateTimeStringFormat: "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff"));
        }

        /// <summary>
        /// This method is virtual and called from the base constructor. An override therefore runs
        /// before a derived class's constructor body, so it cannot rely on fields that body sets.
        /// </summary>
        protected virtual void DiscoverEntities()
        {
            IEnumerable<Type> entities = Ioc.Resolver.AppDomain.AppAssemblies
                                            .SelectMany(
                                                assembly => assembly.ExportedTypes.Where(
                                                    t => t.GetTypeInfo().CustomAttributes.Any(
                                                        cad => cad.AttributeType == typeof(TableAttribute))));

            lockedConnection.CreateTables(CreateFlags.None, entities.ToArray());
        }
    }
}
