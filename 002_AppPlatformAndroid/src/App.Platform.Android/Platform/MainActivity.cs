/*
 * Hosts the Xamarin.Forms application in one Android activity. OnCreate initializes Firebase, the
 * current-activity and Essentials plugins, Forms and app links, then configures and loads
 * FormsApplication and handles any app link in the launch intent. Afterwards the activity forwards
 * lifecycle changes as Paused and Resumed events and back presses to an optional callback. It also
 * passes activity and permission results to plugins, and new intents to the app link service or
 * the application's URL handler. The other Initialize methods are overridable hooks;
 * InitializeXLabs builds the dependency container and relies on InitializeAppDomain to supply the
 * AppDomain.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;

using Android.Webkit;

using Java.IO;
using Java.Lang;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Uri = Android.Net.Uri;

using Xamarin.Essentials;

namespace App.Platform.Android.Platform
{
    using App.Platform;
    using App.Platform.Android.Forms;
    using App.Platform.Android.Forms.Resources;
    using App.Platform.Forms;
    using App.Platform.Forms.Pages.Documents;
    using App.Platform.Ioc;
    using App.Platform.Providers;
    using App.Platform.Services.AppLinkService;
    using App.Platform.Utils;

    using FFImageLoading.Forms.Platform;

    using Firebase;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using Xamarin.Forms.Platform.Android.AppLinks;

    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Initialized with empty handlers so raising them needs no null check.
        /// </summary>
        public event System.Action Paused = () => { };
        public event System.Action Resumed = () => { };

        /// <summary>
        /// Set in OnCreate; it refers to the most recently created activity.
        /// </summary>
        public static MainActivity Instance { get; private set; }

        protected virtual App.Platform.Forms.Application FormsApplication { get; set; }
        protected App.Platform.Forms.Application AppInstance;

        /// <summary>
        /// Returning true consumes the back press; false or no callback lets the base activity
        /// handle it.
        /// </summary>
        public Func<bool>? BackButtonCallback;

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if ( BackButtonCallback != null && BackButtonCallback() )
            {
                return;
            }

            base.OnBackPressed();
        }

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            MainActivity.Instance = this;

            // required for push notifications, init off the bat
            FirebaseApp.InitializeApp( this );

            // required for document picking
            CrossCurrentActivity.Current.Init( this, bundle );

            Xamarin.Essentials.Platform.Init( this, bundle );
            Xamarin.Forms.Forms.Init( this, bundle );
            AndroidAppLinks.Init( this );

            // FormsApplication must be set before OnCreate runs. The order here matters:
            // dependencies and the preview page are registered, the push and resource hooks run,
            // and then OnConfigured, LoadApplication and OnStarted follow.
            this.FormsApplication.InitializeDependencies().Register<PreviewPage, WebViewPreviewPage>();
            InitializePushNotifications();
            SetupResourceClasses();
            this.FormsApplication.OnConfigured();

            // load the actual app as a patched Xamarin.Forms app ;-)
            LoadApplication( this.FormsApplication );

            this.FormsApplication.OnStarted();

            // Handling this here is only possible after Xamarin.Forms.Init was called in order to be able to not log in the AppLinkService
            // This timing is important since the app may be not started yet but should handle the app link later on
            HandleAppLink( Intent?.Extras );
        }

        public override void Finish()
        {
            // The task is sent to the background instead of finishing, so the activity and its
            // state stay alive.
            this.MoveTaskToBack( true );
        }

        protected virtual void InitializePushNotifications()
        {
        }

        protected virtual void SetupResourceClasses()
        {
        }

        protected virtual void InitializeXLabs()
        {
            var container = new Container();

            container.Register( container );
            container.Register<PreviewPage, WebViewPreviewPage>();
            container.Register<IDependencyContainer>( container );

            // The app domain is registered before the resolver is set, because
            // AutoregisterImplementations then resolves it to get the assemblies to scan.
            this.InitializeAppDomain( container );

            Resolver.SetResolver( container.GetResolver() );
            container.AutoregisterImplementations( Resolver.Resolve<App.Platform.Forms.AppDomain>().AppAssemblies );

            Resolver.Resolve<IFileUtils>().CachePath = this.ApplicationContext.FilesDir.AbsolutePath;

            // Installs a process-wide default cookie handler that accepts every cookie.
            var cm = new Java.Net.CookieManager();
            cm.SetCookiePolicy( Java.Net.CookiePolicy.AcceptAll );
            Java.Net.CookieHandler.Default = cm;
        }

        protected virtual void InitializeAppDomain( Container container )
        {
            container.Register<App.Platform.Forms.AppDomain>( new App.Platform.Android.Forms.AppDomain() );
        }

        protected virtual void InitializeForms()
        {
            // Copies the Forms StyleId into each native view's ContentDescription when the view is
            // created and whenever StyleId changes later.
            Xamarin.Forms.Forms.ViewInitialized += ( object sender, ViewInitializedEventArgs e ) =>
            {
                var view = e.View;
                var nativeView = e.NativeView;

                if ( nativeView != null )
                {
                    if ( view.StyleId != null )
                    {
                        nativeView.ContentDescription = view.StyleId;
                    }

                    e.View.PropertyChanged += ( object s1, System.ComponentModel.PropertyChangedEventArgs e1 ) =>
                        {
                            // A zero Handle means the Java peer is gone, so the update is skipped.
                            if ( e1.PropertyName == "StyleId" && view.StyleId != null && nativeView.Handle != IntPtr.Zero )
                            {
                                nativeView.ContentDescription = view.StyleId;
                            }
                        };
                }
            };
        }

        protected virtual void InitializeHockeyApp()
        {
        }

        protected virtual void InitializeGoogleAnalytics()
        {
        }

        protected virtual void InitializeStripe()
        {
        }

        protected virtual void InitializeInApps()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();

            Resumed();
        }

        protected override void OnPause()
        {
            base.OnPause();

            this.Paused();

            // Called after the Paused event, on the application resolved from the container.
            Resolver.Resolve<App.Platform.Forms.Application>().TriggerApplicationMinimized();
        }

        protected override void OnActivityResult( int requestCode, [GeneratedEnum] Result resultCode, Intent data )
        {
            base.OnActivityResult( requestCode, resultCode, data );
            // Results from billing flows are passed on to the in-app billing plugin.
            InAppBillingImplementation.HandleActivityResult( requestCode, resultCode, data );
        }

        public override void OnRequestPermissionsResult( int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults )
        {
            // Essentials gets the permission results first, then the base activity.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult( requestCode, permissions, grantResults );
            base.OnRequestPermissionsResult( requestCode, permissions, grantResults );
        }

        /// <summary>
        /// Returns true only when the extras carry an applink string that parses as an absolute URI
        /// and is handed to the app link service. A parse or service failure is logged and gives
        /// false.
        /// </summary>
        public bool HandleAppLink( Bundle bundle )
        {
            try
            {
                if ( bundle != null && bundle.ContainsKey( "applink" ) )
                {
                    var uri = new System.Uri( bundle.GetString( "applink" ) );
                    var appLinkService = Resolver.Resolve<IAppLinkService>();

                    appLinkService.OpenLink( uri );

                    return true;
                }
            }
            catch ( System.Exception e )
            {
                Resolver.Resolve<ILoggingServiceProvider>().Debug( e.Message, e );
            }

            return false;
        }

        /// <summary>
        /// Intents reaching the running activity are tried as app links first; otherwise their data
        /// URI, if any, goes to the application's HandleUrl.
        /// </summary>
        protected override void OnNewIntent( Intent? intent )
        {
            base.OnNewIntent( intent );

            if ( intent == null )
            {
                return;
            }

            // AppLinkService etc.
            if ( this.HandleAppLink( intent.Extras ) )
            {
                return;
            }

            // block with all other stuff
            if ( intent.Data == null )
            {
                return;
            }

            // For OpenWith Interception
            this.FormsApplication.HandleUrl( intent.Data.ToString() );
        }
    }
}
