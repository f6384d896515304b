// Stand-in for Mono.Android's Android.Content (and .PM, .Res): contexts, intents, the content resolver and loaders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.Res;
using Android.Database;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual Resources Resources => Resources.System;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual ContentResolver ContentResolver => ContentResolver.Device;

        // The system's services by name; this device offers the layout inflater ("layout_inflater").
        public virtual Java.Lang.Object GetSystemService(string name) => name == "layout_inflater" ? Android.Views.LayoutInflater.From(this) : null;

        // The app's private files folder: APP_DATA_DIR, else the user's data folder, as the Essentials stand-in uses.
        public virtual Java.IO.File FilesDir
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("APP_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Member.TORBETOR");
                var dir = new Java.IO.File(Path.Combine(root, "files"));
                dir.Mkdirs();
                return dir;
            }
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }

        public Context BaseContext { get; private set; }

        protected void AttachBaseContext(Context baseContext) { BaseContext = baseContext; }

        public override Resources Resources => BaseContext?.Resources ?? base.Resources;
    }

    public class Intent : Java.Lang.Object
    {
        Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        // An explicit intent for one activity class of the app.
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type ComponentType { get; set; }

        // Null until an extra is put.
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetAction(string action) { Action = action; return this; }

        public Intent PutExtra(string name, string value) { (_extras ?? (_extras = new Bundle())).PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { (_extras ?? (_extras = new Bundle())).PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { (_extras ?? (_extras = new Bundle())).PutBoolean(name, value); return this; }
        public Intent PutExtras(Bundle extras) { (_extras ?? (_extras = new Bundle())).PutAll(extras); return this; }

        public string GetStringExtra(string name) => _extras?.GetString(name);
        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);

        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
    }

    // A set of column values for one row given to the content resolver.
    public sealed class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
        /// <summary>
        /// Booleans are stored as 1 or 0 here, so Get returns an int, whereas Android's
        /// ContentValues keeps the Boolean.
        /// </summary>
        public void Put(string key, bool value) => Values[key] = value ? 1 : 0;
        public bool ContainsKey(string key) => Values.ContainsKey(key);
        public object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
    }

    // The device's content: tables of rows addressed by content:// URIs (the media store's among them), kept in memory.
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Device = new ContentResolver();

        readonly Dictionary<string, List<Dictionary<string, object>>> _tables = new Dictionary<string, List<Dictionary<string, object>>>();

        static string TableKey(Android.Net.Uri uri) => uri.ToString().TrimEnd('/');

        // Adds a row to the table at the address and returns the row's own address (the table's address plus its _id).
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            lock (_tables)
            {
                // Any address gets a table on its first insert. On Android, inserting at an
                // address that no provider serves throws instead.
                if (!_tables.TryGetValue(TableKey(url), out var rows)) _tables[TableKey(url)] = rows = new List<Dictionary<string, object>>();
                // The new _id is one more than the largest in the table, or 1 for an empty table.
                // For example, rows with ids 1 and 4 give 5.
                long id = rows.Count == 0 ? 1 : rows.Max(r => Convert.ToInt64(r["_id"])) + 1;
                var row = new Dictionary<string, object>(values.Values) { ["_id"] = id };
                rows.Add(row);
                return Android.Net.Uri.WithAppendedPath(url, id.ToString());
            }
        }

        // The rows of a table (or the one row an address with an _id names) that pass the selection, with the projected columns.
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            List<Dictionary<string, object>> rows;
            lock (_tables) rows = FindRows(uri)?.ToList();
            if (rows == null) return null;
            var filter = Selection.Parse(selection, selectionArgs);
            var chosen = rows.Where(filter).ToList();
            if (!string.IsNullOrEmpty(sortOrder))
            {
                var parts = sortOrder.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                bool desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                // Only the first sort column and an optional DESC are read, and values sort as
                // text. So _id values 9 and 10 come out as "10", then "9", unlike SQLite's numeric
                // order.
                chosen = (desc ? chosen.OrderByDescending(r => r.TryGetValue(parts[0], out var v) ? v?.ToString() : null)
                               : chosen.OrderBy(r => r.TryGetValue(parts[0], out var v) ? v?.ToString() : null)).ToList();
            }
            var columns = projection ?? chosen.SelectMany(r => r.Keys).Distinct().ToArray();
            var cursor = new MatrixCursor(columns);
            foreach (var row in chosen) cursor.AddRow(columns.Select(c => row.TryGetValue(c, out var v) ? v : null).ToArray());
            return cursor;
        }

        internal IReadOnlyList<Dictionary<string, object>> FindRows(Android.Net.Uri uri)
        {
            lock (_tables)
            {
                if (_tables.TryGetValue(TableKey(uri), out var rows)) return rows;
                var key = TableKey(uri);
                int slash = key.LastIndexOf('/');
                if (slash > 0 && long.TryParse(key.Substring(slash + 1), out var id) && _tables.TryGetValue(key.Substring(0, slash), out var table))
                    return table.Where(r => Convert.ToInt64(r["_id"]) == id).ToList();
                return IsKnownTable(key) ? new List<Dictionary<string, object>>() : null;
            }
        }

        // Tables the system's providers have even when empty.
        static bool IsKnownTable(string key) => key == TableKey(Android.Provider.MediaStore.Audio.Media.ExternalContentUri);

        // A small SQL WHERE reader: "column op value" terms joined by AND, with ? taking the selection arguments.
        static class Selection
        {
            public static Func<Dictionary<string, object>, bool> Parse(string selection, string[] args)
            {
                if (string.IsNullOrWhiteSpace(selection)) return r => true;
                int argIndex = 0;
                var terms = new List<Func<Dictionary<string, object>, bool>>();
                foreach (var term in System.Text.RegularExpressions.Regex.Split(selection, @"\s+AND\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    var m = System.Text.RegularExpressions.Regex.Match(term.Trim(), @"^(\w+)\s*(!=|<>|>=|<=|=|>|<)\s*(.+)$");
                    // Only column, operator and value terms joined by AND are understood. OR,
                    // LIKE, IN or parentheses throw ArgumentException here, where SQLite-backed
                    // providers accept full WHERE clauses.
                    if (!m.Success) throw new ArgumentException("unsupported selection: " + term);
                    string column = m.Groups[1].Value, op = m.Groups[2].Value, raw = m.Groups[3].Value.Trim();
                    string value = raw == "?" ? args[argIndex++] : raw.Trim('\'');
                    terms.Add(row => Compare(row.TryGetValue(column, out var v) ? v : null, op, value));
                }
                return row => terms.All(t => t(row));
            }

            static bool Compare(object cell, string op, string value)
            {
                int c;
                if (cell != null && double.TryParse(cell.ToString(), out var a) && double.TryParse(value, out var b)) c = a.CompareTo(b);
                else if (cell == null) return false;
                else c = string.CompareOrdinal(cell.ToString(), value);
                switch (op)
                {
                    case "=": return c == 0;
                    case "!=": case "<>": return c != 0;
                    case ">": return c > 0;
                    case "<": return c < 0;
                    case ">=": return c >= 0;
                    default: return c <= 0;
                }
            }
        }
    }

    public class Loader : Java.Lang.Object
    {
        public Loader(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; internal set; }

        // Loads the data on a worker thread; the loader manager delivers it.
        protected internal virtual Java.Lang.Object LoadInBackground() => null;
    }

    public class CursorLoader : Loader
    {
        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) : base(context)
        {
            Uri = uri;
            Projection = projection;
            Selection = selection;
            SelectionArgs = selectionArgs;
            SortOrder = sortOrder;
        }

        public Android.Net.Uri Uri { get; set; }
        public string[] Projection { get; set; }
        public string Selection { get; set; }
        public string[] SelectionArgs { get; set; }
        public string SortOrder { get; set; }

        protected internal override Java.Lang.Object LoadInBackground() =>
            (Java.Lang.Object)Context.ContentResolver.Query(Uri, Projection, Selection, SelectionArgs, SortOrder);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5,
        SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10,
        UserLandscape = 11, UserPortrait = 12, FullUser = 13, Locked = 14
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Content.Res
{
    using Android.Util;

    public class Resources : Java.Lang.Object
    {
        // The device's resources: a 1080x1920 screen at density 3, as the Essentials stand-in's display.
        public static Resources System { get; } = new Resources(new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f });

        static Resources() { System.AddIdentifier("android", "id", "toggle_mode", 0x01020431); }

        readonly Dictionary<string, int> _identifiers = new Dictionary<string, int>();

        public Resources(DisplayMetrics metrics) { DisplayMetrics = metrics; }

        public DisplayMetrics DisplayMetrics { get; }

        // The id of a named resource ("type/name" in a package), or 0 when there is none.
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // Only names registered through AddIdentifier are found, starting with the single
            // android id the static constructor adds. Android looks names up in the package's
            // compiled resources.
            lock (_identifiers) return _identifiers.TryGetValue($"{defPackage}:{defType}/{name}", out var id) ? id : 0;
        }

        // Names a resource of a package (the app's resources are listed by its generated Resource class).
        public void AddIdentifier(string package, string type, string name, int id)
        {
            lock (_identifiers) _identifiers[$"{package}:{type}/{name}"] = id;
        }
    }
}

namespace Android.Util
{
    // The attributes a layout gives a view it inflates.
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public int DensityDpi => (int)(Density * 160);
    }
}
