// Stand-in for Xamarin.Essentials' Android Platform class: the activity in front and the answers to permission requests.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static readonly Plugin.CurrentActivity.CurrentActivityImplementation s_tracker = new Plugin.CurrentActivity.CurrentActivityImplementation();
        static readonly Dictionary<int, TaskCompletionSource<Permission[]>> s_requests = new Dictionary<int, TaskCompletionSource<Permission[]>>();

        public static Activity CurrentActivity => s_tracker.Activity;

        public static Android.Content.Context AppContext => Android.App.Application.Context;

        public static void Init(Activity activity, Bundle bundle) => s_tracker.Init(activity, bundle);

        public static void Init(Android.App.Application application) => s_tracker.Init(application);

        // A permission request waiting for the user's answer, which the activity hands to OnRequestPermissionsResult.
        public static Task<Permission[]> AwaitPermissionsResult(int requestCode)
        {
            lock (s_requests)
            {
                if (!s_requests.TryGetValue(requestCode, out var tcs)) s_requests[requestCode] = tcs = new TaskCompletionSource<Permission[]>();
                return tcs.Task;
            }
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            TaskCompletionSource<Permission[]> tcs;
            lock (s_requests)
            {
                if (!s_requests.TryGetValue(requestCode, out tcs)) return;
                s_requests.Remove(requestCode);
            }
            tcs.TrySetResult(grantResults ?? Array.Empty<Permission>());
        }
    }
}
