/*
 * The Android entry point the launcher starts; it gives the shared platform activity this app's
 * Forms application to run.
 */
using Android.App;
using Android.Content.PM;

namespace Member.TORBETOR.Android
{
    [Activity(Label = "TORBETOR", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : App.Platform.Android.Platform.MainActivity
    {
        protected override App.Platform.Forms.Application FormsApplication { get; set; } = new Member.TORBETOR.Application();
    }
}
