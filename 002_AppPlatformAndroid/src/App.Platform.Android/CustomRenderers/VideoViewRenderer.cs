/*
 * Plays video for the Forms VideoView through a native Android VideoView inside a RelativeLayout,
 * and acts as the element's IPlayback once OnElementChanged assigns it. Each Play, PlayFile or
 * PlayResource call raises Loading and clears the MediaPlayer. OnPrepared later receives the
 * prepared player, applies the stored volume, loop and mute settings, and raises Playing. Until
 * then the Volume, Loop and Muted setters only store their values. With PlayFullscreen, the video
 * view moves into a black container on the activity's decor view and moves back through
 * DisableFullscreen or the back button.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Platform.Android.Platform;
using App.Platform.Android.Utils;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Resources;
using App.Platform.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = App.Platform.Forms.Application;
using View = Android.Views.View;
using VideoView = App.Platform.Forms.Controls.VideoView;

namespace App.Platform.Android.CustomRenderers
{
    public class VideoViewRenderer : ViewRenderer<VideoView, ViewGroup>, MediaPlayer.IOnPreparedListener, VideoView.IPlayback
    {
        /// <summary>
        /// Volume applied to both channels, where 1 is full volume; kept here so a value set before
        /// preparation still reaches the player.
        /// </summary>
        protected float currentVolume = 1;
        
        /// <summary>
        /// Initialised with empty delegates so they can be invoked without null checks.
        /// </summary>
        public event Action Loading = () => { };
        public event Action Playing = () => { };
        public event Action Error = () => { };
        
        protected bool looping;
        protected bool muted;
        /// <summary>
        /// Null until OnPrepared runs, and reset to null at the start of each play call.
        /// </summary>
        protected MediaPlayer mediaPlayer;
        
        public VideoViewRenderer(Context context) : base(context) { }
        
        /// <summary>
        /// Constructor used by the Xamarin.Android runtime to wrap an existing Java instance.
        /// </summary>
        public VideoViewRenderer(IntPtr handle, JniHandleOwnership transfer) { }
        
        protected global::Android.Widget.FrameLayout.LayoutParams COVER_SCREEN_PARAMS = new global::Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        protected global::Android.Widget.FrameLayout.LayoutParams WRAP_PARAMS = new global::Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        
        protected ViewGroup layout;
        protected global::Android.Widget.VideoView VideoView;
        
        protected global::Android.Widget.FrameLayout mDecorView;
        protected global::Android.Widget.FrameLayout mFullscreenContainer;
        protected StatusBarVisibility normalSystemUIVisibility;
        
        public void OnPrepared(MediaPlayer mp)
        {
            mediaPlayer = mp;
            mediaPlayer.SetVolume(currentVolume, currentVolume);
            mp.Error += (sender, e) => Error();
            mp.Looping = looping;
            // Mute is applied after the volume and overrides it with silence.
            if (Muted) {
                mediaPlayer.SetVolume(0f, 0);
            }
            Playing();
        }
        
        protected void GoFullscreen()
        {
            var activity = Context as Activity;
            
            if (activity is MainActivity mainActivity) {
                // Replaces the activity's back-button callback: while the container exists, a back
                // press leaves fullscreen and reports the press as handled.
                mainActivity.BackButtonCallback = () => {
                    if (mFullscreenContainer == null) return false;
                    DisableFullscreen();
                    return true;
                };
            }
            
            // The orientation is requested even when already fullscreen, because it is set before
            // the early return below.
            activity.RequestedOrientation = OrientationUtils.ToNative(Resolver.Resolve<Application>().InterfaceOrientationsForFullscreenVideoPlayback);
            
            if (mFullscreenContainer != null) return;
            
            mDecorView = activity.Window.DecorView as global::Android.Widget.FrameLayout;
            mFullscreenContainer = new global::Android.Widget.FrameLayout(activity) {
                // Clickable makes the container consume taps so they do not reach the views behind
                // it.
                Clickable = true
            };
            
            mFullscreenContainer.SetBackgroundColor(global::Android.Graphics.Color.Black);
            
            // Detached first, because Android's AddView refuses a child that still has a parent.
            VideoView.RemoveFromParent();
            
            var gravity = new global::Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) {
                Gravity = GravityFlags.Center
            };
            gravity.Gravity = GravityFlags.Center;
            
            mFullscreenContainer.AddView(VideoView, gravity);
            mDecorView.AddView(mFullscreenContainer, COVER_SCREEN_PARAMS);
            
            var flags = SystemUiFlags.LowProfile |
                        SystemUiFlags.Fullscreen |
                        SystemUiFlags.LayoutStable |
                        SystemUiFlags.LayoutHideNavigation |
                        SystemUiFlags.LayoutFullscreen |
                        SystemUiFlags.HideNavigation;
            
            // Saved so DisableFullscreen can restore the previous flags.
            normalSystemUIVisibility = activity.Window.DecorView.SystemUiVisibility;
            activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility) flags;
        }

        protected void DisableFullscreen()
        {
            if (mFullscreenContainer == null) return;
            
            // Here the activity comes from MainActivity.Instance, not from Context as in
            // GoFullscreen.
            var activity = (Activity) MainActivity.Instance;
            
            activity.RequestedOrientation = OrientationUtils.ToNative(Resolver.Resolve<Application>().SupportedIntefaceOrientations);
            
            mFullscreenContainer.RemoveAllViews();
            // Re-added to the embedded layout with fill-parent params once the container has been
            // emptied.
            layout.AddView(VideoView, new global::Android.Widget.RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
            mDecorView.RemoveView(mFullscreenContainer);
            mDecorView.SystemUiVisibility = normalSystemUIVisibility;
            mFullscreenContainer = null;
            
            activity.Window.DecorView.SystemUiVisibility = normalSystemUIVisibility;
        }
        
        #region IPlayback
        
        protected override void OnElementChanged(ElementChangedEventArgs<VideoView> e)
        {
            base.OnElementChanged(e);
            
            // A new layout and video view are built on every element change.
            layout = new global::Android.Widget.RelativeLayout(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
            };
            
            VideoView = new global::Android.Widget.VideoView(Context);
            // Fill-parent size plus alignment to all four edges pins the video to the layout's
            // bounds.
            var videoLayoutParams = new global::Android.Widget.RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                
            videoLayoutParams.AddRule(LayoutRules.AlignParentLeft);
            videoLayoutParams.AddRule(LayoutRules.AlignParentRight);
            videoLayoutParams.AddRule(LayoutRules.AlignParentTop);
            videoLayoutParams.AddRule(LayoutRules.AlignParentBottom);
            
            layout.AddView(VideoView, videoLayoutParams);
            
            // The native MediaController is attached only when the element asks for controls, with
            // a minimum height of 200 px.
            if (Element.ShowControls) {
                var mediaController = new MediaController(Context);
                mediaController.SetMinimumHeight(200);
                mediaController.SetMediaPlayer(VideoView);
                VideoView.SetMediaController(mediaController);
            }
            
            SetNativeControl(layout);
            
            // The element gets this renderer as its playback only after the native control exists;
            // NotifyPlayerReady then tells it that play calls can begin.
            e.NewElement.Playback = this;
            e.NewElement.NotifyPlayerReady();
        }
        
        protected override void OnLayout(bool changed, int l, int t, int r, int b) {
            base.OnLayout(changed, l, t, r, b);
        }
        
        public void Play(string url)
        {
            Loading();
            
            // With the old player dropped, setting Volume, Loop or Muted before OnPrepared only
            // stores the value.
            mediaPlayer = null;
            
            if (Element.PlayFullscreen) GoFullscreen();
            
            // The listener is registered before the source is set, so the prepared callback for
            // this source is not missed.
            VideoView.SetOnPreparedListener(this);
            VideoView.SetVideoURI(global::Android.Net.Uri.Parse(url));
            VideoView.Start();
        }
        
        public void PlayResource(string resourceName, Assembly assembly)
        {
            Loading();
            
            mediaPlayer = null;

            // The resource is written out asynchronously, and the continuation runs off the main
            // thread, so PlayFile is posted back to it. Only a successful task plays; if the task
            // faults or is cancelled, nothing happens. Loading is raised a second time inside
            // PlayFile.
            Resolver.Resolve<IResourceMaterializer>().MaterializeResourceAsync(resourceName, assembly).ContinueWith(result => {
                if (result.Status == TaskStatus.RanToCompletion) {
                    Device.BeginInvokeOnMainThread(() =>
                    {                       
                        PlayFile(result.Result);
                    });                   
                }
            });
        }
        
        public void PlayFile(string path)
        {
            Loading();
            
            mediaPlayer = null;
            
            if (Element.PlayFullscreen) GoFullscreen();
            
            VideoView.SetOnPreparedListener(this);
            VideoView.SetVideoPath(path);
            VideoView.Start();
        }
        
        public void Pause() => VideoView.Pause();
        public void Resume() => VideoView.Start();
        /// <summary>
        /// Resume restarts playback through Start; Stop ends playback.
        /// </summary>
        public void Stop() => VideoView.StopPlayback();
        
        public float Volume             { get => currentVolume; set {
            currentVolume = value;
            // Example: Volume 0.5 with Muted true gives 0 on both channels, and clearing Muted
            // later gives 0.5 again.
            mediaPlayer?.SetVolume(muted ? 0f : currentVolume, muted ? 0f : currentVolume);
        } }
        
        public bool Loop                { get => looping;       set { looping = value; if (mediaPlayer != null) mediaPlayer.Looping = value; } }
        public bool Muted               { get => muted;         set { muted = value; mediaPlayer?.SetVolume(muted ? 0f : currentVolume, muted ? 0f : currentVolume); } }
        /// <summary>
        /// MediaPlayer positions are in milliseconds; both properties report 0 before the player is
        /// prepared.
        /// </summary>
        public double CurrentTime       { get => mediaPlayer?.CurrentPosition ?? 0; }
        public double Duration          { get => mediaPlayer?.Duration ?? 0; }
        
        #endregion
    }
}
