// Stand-in for Plugin.CurrentActivity: follows the activity in front through the application's life-cycle callbacks.
using System;
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> s_current = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => s_current.Value;
    }

    public class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        WeakReference<Activity> _activity;
        bool _registered;

        public Activity Activity
        {
            get => _activity != null && _activity.TryGetTarget(out var a) ? a : null;
            set => _activity = value == null ? null : new WeakReference<Activity>(value);
        }

        public void Init(Activity activity, Bundle bundle)
        {
            Init(activity.Application);
            Activity = activity;
        }

        public void Init(Application application)
        {
            if (_registered) return;
            application.RegisterActivityLifecycleCallbacks(this);
            _registered = true;
        }

        void Application.IActivityLifecycleCallbacks.OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
        void Application.IActivityLifecycleCallbacks.OnActivityStarted(Activity activity) => Activity = activity;
        void Application.IActivityLifecycleCallbacks.OnActivityResumed(Activity activity) => Activity = activity;
        void Application.IActivityLifecycleCallbacks.OnActivityPaused(Activity activity) { }
        void Application.IActivityLifecycleCallbacks.OnActivityStopped(Activity activity) { }
        void Application.IActivityLifecycleCallbacks.OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        void Application.IActivityLifecycleCallbacks.OnActivityDestroyed(Activity activity) { if (Activity == activity) Activity = null; }
    }
}
