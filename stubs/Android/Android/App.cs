// Stand-in for Mono.Android's Android.App: the application, activities with their life cycle, loaders, and the system that drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    // Declares an activity as the manifest would; MainLauncher marks the one the launcher starts.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
        public LaunchMode LaunchMode { get; set; }
    }

    public class Application : ContextWrapper
    {
        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }

        static Application s_instance;
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        // The application's context, living as long as the process.
        public static Context Context => s_instance ?? (s_instance = new Application());

        internal static Application Instance => (Application)Context;

        public override Context ApplicationContext => this;

        /// <summary>
        /// A callback registered twice is kept once here, whereas Android's Application adds it
        /// again and calls it twice.
        /// </summary>
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) if (!_callbacks.Contains(callback)) _callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Remove(callback); }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] list;
            lock (_callbacks) list = _callbacks.ToArray();
            foreach (var c in list) call(c);
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
    }

    public class Activity : ContextThemeWrapper
    {
        internal enum LifeState { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        LoaderManager _loaderManager;
        Window _window;
        View _content;
        bool _superCalled;

        public Activity() { }

        internal LifeState State { get; private set; } = LifeState.New;

        public Intent Intent { get; set; } = new Intent(Intent.ActionMain);
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == LifeState.Destroyed;
        public bool IsInBackground { get; private set; }

        public Window Window => _window ?? (_window = new Window(this));

        public override Context ApplicationContext => Application.Context;

        public Application Application => Application.Instance;

        // The orientation the activity asks the screen for.
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public LoaderManager LoaderManager => _loaderManager ?? (_loaderManager = new LoaderManager());

        public View ContentView => _content;

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)Window.DecorView;
            if (_content != null) decor.RemoveView(_content);
            _content = view;
            if (view != null)
            {
                view.Parent?.RemoveView(view);
                decor.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                // The content is laid out at once over the fixed display size, whereas Android
                // measures and lays out views in a later layout pass.
                var metrics = Resources.DisplayMetrics;
                decor.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
                view.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
            }
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById(id) as T;

        protected virtual void OnCreate(Bundle savedInstanceState) { _superCalled = true; }
        protected virtual void OnStart() { _superCalled = true; }
        protected virtual void OnResume() { _superCalled = true; }
        protected virtual void OnPause() { _superCalled = true; }
        protected virtual void OnStop() { _superCalled = true; }
        protected virtual void OnDestroy() { _superCalled = true; }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // The back key: by default the activity finishes.
        public virtual void OnBackPressed() => Finish();

        // Ends the activity: the system pauses, stops and destroys it.
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Task.Run(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Instrumentation.Destroy(this)));
        }

        // Sends the task to the background (pausing and stopping the activity); returns whether it moved.
        public bool MoveTaskToBack(bool nonRoot)
        {
            // nonRoot is ignored and true is always returned here. Android moves the task of an
            // activity that is not the root only when nonRoot is true, and otherwise returns
            // false.
            if (State == LifeState.Resumed) Instrumentation.Pause(this);
            if (State == LifeState.Paused) Instrumentation.Stop(this);
            IsInBackground = true;
            return true;
        }

        internal void Perform(LifeState next, Action call)
        {
            _superCalled = false;
            call();
            if (!_superCalled) throw new SuperNotCalledException($"Activity {GetType().FullName} did not call through to super.On{next}()");
            State = next;
        }

        internal void PerformCreate(Bundle b) { Perform(LifeState.Created, () => OnCreate(b)); Application.Instance.Dispatch(c => c.OnActivityCreated(this, b)); }
        internal void PerformStart() { Perform(LifeState.Started, OnStart); IsInBackground = false; Application.Instance.Dispatch(c => c.OnActivityStarted(this)); }
        internal void PerformResume() { Perform(LifeState.Resumed, OnResume); Application.Instance.Dispatch(c => c.OnActivityResumed(this)); }
        internal void PerformPause() { Perform(LifeState.Paused, OnPause); Application.Instance.Dispatch(c => c.OnActivityPaused(this)); }
        internal void PerformStop() { Perform(LifeState.Stopped, OnStop); Application.Instance.Dispatch(c => c.OnActivityStopped(this)); }
        internal void PerformDestroy() { Perform(LifeState.Destroyed, OnDestroy); Application.Instance.Dispatch(c => c.OnActivityDestroyed(this)); }
        /// <summary>
        /// Intent is replaced before OnNewIntent runs here. On Android, the activity keeps its
        /// original Intent unless it sets the new one itself.
        /// </summary>
        internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class SuperNotCalledException : Exception
    {
        public SuperNotCalledException(string message) : base(message) { }
    }

    // Runs loaders for an activity: creates each through its callbacks, loads on a worker thread, delivers the result.
    public class LoaderManager : Java.Lang.Object
    {
        public interface ILoaderCallbacks : IJavaObject
        {
            Loader OnCreateLoader(int id, Bundle args);
            void OnLoadFinished(Loader loader, Java.Lang.Object data);
            void OnLoaderReset(Loader loader);
        }

        readonly Dictionary<int, (Loader loader, ILoaderCallbacks callbacks, Java.Lang.Object data, bool done)> _loaders =
            new Dictionary<int, (Loader, ILoaderCallbacks, Java.Lang.Object, bool)>();

        // Starts the loader with this id, or reuses it (delivering its data again if it has finished).
        public Loader InitLoader(int id, Bundle args, ILoaderCallbacks callback)
        {
            lock (_loaders)
            {
                if (_loaders.TryGetValue(id, out var existing))
                {
                    _loaders[id] = (existing.loader, callback, existing.data, existing.done);
                    if (existing.done) Deliver(id);
                    return existing.loader;
                }
            }

            var loader = callback.OnCreateLoader(id, args);
            if (loader == null) return null;
            loader.Id = id;
            lock (_loaders) _loaders[id] = (loader, callback, null, false);

            // The load starts at once on a thread-pool task, whatever the activity's state.
            // Android's loader manager starts loaders only while the activity is started.
            Task.Run(() =>
            {
                Java.Lang.Object data = null;
                try { data = loader.LoadInBackground(); }
                catch (Exception) { data = null; }
                lock (_loaders)
                {
                    if (!_loaders.TryGetValue(id, out var entry) || entry.loader != loader) return;
                    _loaders[id] = (loader, entry.callbacks, data, true);
                }
                Deliver(id);
            });
            return loader;
        }

        void Deliver(int id)
        {
            (Loader loader, ILoaderCallbacks callbacks, Java.Lang.Object data, bool done) entry;
            lock (_loaders) if (!_loaders.TryGetValue(id, out entry)) return;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => entry.callbacks.OnLoadFinished(entry.loader, entry.data));
        }

        public void DestroyLoader(int id)
        {
            (Loader loader, ILoaderCallbacks callbacks, Java.Lang.Object data, bool done) entry;
            lock (_loaders) { if (!_loaders.TryGetValue(id, out entry)) return; _loaders.Remove(id); }
            if (entry.done) entry.callbacks.OnLoaderReset(entry.loader);
        }
    }

    // The system side of activities: starts the launcher activity as Android does and moves activities through their life cycle.
    public class Instrumentation
    {
        // The activity the app's manifest marks as MainLauncher, among the given assemblies.
        public static Intent GetLaunchIntent(params Assembly[] assemblies)
        {
            // Android's Instrumentation has no such lookup. Here, assemblies that fail to load
            // some types still offer the ones that loaded, and the first MainLauncher activity
            // found in assembly and type order wins.
            var type = assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (type == null) throw new InvalidOperationException("No activity is marked [Activity(MainLauncher = true)].");
            return new Intent(Application.Context, type) { Action = Intent.ActionMain };
        }

        // Creates the intent's activity and brings it to the front: OnCreate, OnStart, OnResume.
        public Activity StartActivitySync(Intent intent)
        {
            var type = intent.ComponentType ?? throw new ArgumentException("The intent names no activity.");
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            if (attr != null) activity.RequestedOrientation = attr.ScreenOrientation;
            CallActivityOnCreate(activity, null);
            CallActivityOnStart(activity);
            CallActivityOnResume(activity);
            return activity;
        }

        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public void CallActivityOnPause(Activity activity) => activity.PerformPause();
        public void CallActivityOnStop(Activity activity) => activity.PerformStop();
        public void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();

        // A new intent for a running activity (e.g. a link opened while the app runs): paused around the delivery, as Android does.
        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            bool resumed = activity.State == Activity.LifeState.Resumed;
            if (resumed) activity.PerformPause();
            activity.PerformNewIntent(intent);
            if (resumed) activity.PerformResume();
        }

        // The result of an activity this one started for a result (another app, a payment screen…).
        public void CallActivityOnActivityResult(Activity activity, int requestCode, Result resultCode, Intent data) => activity.PerformActivityResult(requestCode, resultCode, data);

        // Brings a backgrounded activity to the front again: OnStart (after a stop) and OnResume.
        public void BringToFront(Activity activity)
        {
            if (activity.State == Activity.LifeState.Stopped) activity.PerformStart();
            if (activity.State == Activity.LifeState.Started || activity.State == Activity.LifeState.Paused) activity.PerformResume();
        }

        internal static void Pause(Activity a) { if (a.State == Activity.LifeState.Resumed) a.PerformPause(); }
        internal static void Stop(Activity a) { if (a.State == Activity.LifeState.Paused || a.State == Activity.LifeState.Started) a.PerformStop(); }

        internal static void Destroy(Activity a)
        {
            Pause(a);
            Stop(a);
            if (a.State != Activity.LifeState.Destroyed) a.PerformDestroy();
        }
    }
}
