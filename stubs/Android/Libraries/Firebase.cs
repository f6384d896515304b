// Stand-in for Xamarin.Firebase.Common: the app's default Firebase instance.
using System;
using Android.Content;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp s_default;

        FirebaseApp(Context context) { ApplicationContext = context.ApplicationContext ?? context; }

        public Context ApplicationContext { get; }
        public string Name => "[DEFAULT]";

        // The default app, created by the first call and returned by later ones.
        public static FirebaseApp InitializeApp(Context context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            // This stub never gives null. Firebase's InitializeApp gives null when the app's
            // resources hold no Firebase options.
            lock (typeof(FirebaseApp)) return s_default ?? (s_default = new FirebaseApp(context));
        }

        public static FirebaseApp Instance => s_default ?? throw new Java.Lang.IllegalStateException("Default FirebaseApp is not initialized in this process. Make sure to call FirebaseApp.initializeApp(Context) first.");
    }
}
