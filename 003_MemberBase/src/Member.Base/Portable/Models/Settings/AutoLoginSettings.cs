/*
 * Persists a single row of sign-in state in SQLite so a session can be restored. Complex values
 * such as the user, club and app settings are kept as JSON strings in text columns. Each typed
 * property is marked Ignore so SQLite skips it, and it serializes on set and deserializes on get
 * through Set and Get. Instance reads the first stored row or returns a new unsaved object, Store
 * writes it back, and Drop clears the table.
 */
using App.Platform.Ioc;
using App.Platform.Persistence;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Member.Base.Api;
using Member.Base.Api.Models.MobileApplications.Settings;

namespace Member.Base.Models.Settings
{
    [SQLite.Table("AutoLoginSettings")]
    public sealed class AutoLoginSettings
    {
        [PrimaryKey, AutoIncrement]
        public long? IdPrimaryKey { get; set; }

        [Ignore]
        public Api.Models.Serialize.User.Auth User
        {
            // Every get deserializes a new object, so changes to the returned value are lost
            // unless the property is assigned again and Store is called.
            get { return Get<Api.Models.Serialize.User.Auth>(UserJson); }

            set { UserJson = Set(value); }
        }
        public string UserJson { get; set; }

        [Ignore]
        public Api.Models.Serialize.Club.Auth Club
        {
            get { return Get<Api.Models.Serialize.Club.Auth>(ClubJson); }

            set { ClubJson = Set(value); }
        }
        public string ClubJson { get; set; }

        [Ignore]
        public Api.Models.Serialize.Club.Settings ClubSettings
        {
            get { return Get<Api.Models.Serialize.Club.Settings>(ClubSettingsJson); }

            set { ClubSettingsJson = Set(value); }
        }
        public string ClubSettingsJson { get; set; }

        [Ignore]
        public List<string> ProductTypes
        {
            get { return Get<List<string>>(ProductTypesJson); }

            // Example: assigning a list of "a" and "b" stores the JSON ["a","b"] in
            // ProductTypesJson.
            set { ProductTypesJson = Set(value); }
        }
        public string ProductTypesJson { get; set; }

        [Ignore]
        public Response AppSettings
        {
            get { return Get<Response>(AppSettingsJson); }
            set { AppSettingsJson = Set(value); }
        }

        public string AppSettingsJson { get; set; }

        [Ignore]
        public LinkedClients LinkedClients
        {
            get { return Get<LinkedClients>(LinkedClientsJson); }

            set { LinkedClientsJson = Set(value); }
        }

        public string LinkedClientsJson { get; set; }

        [Ignore]
        public Api.Locations Locations
        {
            get { return Get<Api.Locations>(LocationsJson); }

            set { LocationsJson = Set(value); }
        }
        public string LocationsJson { get; set; }

        [Ignore]
        public Api.ContentProviders ContentProviders
        {
            get { return Get<Api.ContentProviders>(ContentProvidersJson); }

            set { ContentProvidersJson = Set(value); }
        }
        public string ContentProvidersJson { get; set; }

        public string UserLocale { get; set; }

        public bool CommitmentsAndTutorialsShown { get; set; }

        public static AutoLoginSettings Instance()
        {
            // This uses the synchronous connection, so the database read blocks the calling
            // thread.
            AutoLoginSettings result = Resolver.Resolve<SqliteStorage>().SynchronousConnection.Table<AutoLoginSettings>().FirstOrDefault();

            if (result == null)
            {
                // A fresh instance is not saved here; it reaches the table only through Store.
                result = new AutoLoginSettings();
            }

            return result;
        }

        public static async Task Drop()
        {
            var sqlite = Resolver.Resolve<SqliteStorage>().Connection;

            // Dropping and recreating empties the table, so the next Instance call returns a new
            // default object.
            await sqlite.DropTableAsync<AutoLoginSettings>();
            await sqlite.CreateTableAsync<AutoLoginSettings>();
        }

        public static void Store(AutoLoginSettings instance)
        {
            var sqlite = Resolver.Resolve<SqliteStorage>().SynchronousConnection;

            sqlite.InsertOrReplace(instance);
        }

        string Set(object value)
        {
            // Null is stored as a null column, which Get reads back as default(T).
            if (null == value)
                return null;
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        T Get<T>(string json)
        {
            if (String.IsNullOrWhiteSpace(json))
            {
                // Empty or whitespace columns read back as null for reference types, which matches
                // what Set writes for null.
                return default(T);
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
