/*
 * Shows a web page's fullscreen video in a black container laid over the activity's decor view,
 * and takes it down again when the WebView asks or the back button is pressed. OnShowCustomView
 * and OnHideCustomView form a pair. The custom view field records which state is active, so a show
 * request during fullscreen is refused and a hide request outside fullscreen returns at once.
 * Orientation and system UI flags are switched on show and restored on hide. Touches on the
 * container are only observed, through InterceptFrame, and handed to AndroidControlPanel. The
 * panel toggles its visibility on taps, hides itself three seconds after being shown, and reports
 * seek positions through SetCurrentPercent.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using App.Platform.Android.Platform;
using Xamarin.Forms;
using static Android.Views.View;
using FormsApplication = App.Platform.Forms.Application;
using View = Android.Views.View;

namespace App.Platform.Android.CustomRenderers {
    /// <summary>
    /// Holds the fullscreen state for one WebView; mCustomView is non-null exactly while a custom
    /// view is shown, which IsFullscreenMode exposes.
    /// </summary>
    public class BrasaliaChromeClient : WebChromeClient {
        protected Activity activity;
        protected View mCustomView;
        protected ICustomViewCallback mCustomViewCallback;
        /// <summary>
        /// Receives the touches observed on the fullscreen container; NonScrollingWebViewRenderer
        /// creates it and passes it in.
        /// </summary>
        private AndroidControlPanel _controlPanelLayout;

        public Action CustomViewShown { get; set; }

        public Action CustomViewHidden { get; set; }

        public bool IsFullscreenMode => mCustomView != null;

        protected global::Android.Widget.FrameLayout mDecorView;
        protected InterceptFrame mFullscreenContainer;

        /// <summary>
        /// Decor view flags captured just before entering fullscreen and written back in
        /// OnHideCustomView.
        /// </summary>
        protected StatusBarVisibility normalSystemUIVisibility;

        /// <summary>
        /// Layout params that make a child fill its parent; used both for the video view inside the
        /// container and for the container inside the decor view.
        /// </summary>
        protected global::Android.Widget.FrameLayout.LayoutParams COVER_SCREEN_PARAMS = new global::Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        protected global::Android.Widget.FrameLayout.LayoutParams WRAP_PARAMS = new global::Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public BrasaliaChromeClient(Activity activity, AndroidControlPanel controlPanelLayout) {
            this.activity = activity;
            _controlPanelLayout = controlPanelLayout;

            // Only a MainActivity offers the back-button hook. The callback returns true when it
            // closed fullscreen and false when no custom view is shown. Because it is assigned
            // rather than added, it replaces any earlier callback, including one set by
            // VideoViewRenderer.GoFullscreen.
            if (activity is MainActivity mainActivity) {
                mainActivity.BackButtonCallback = () => {
                    if (mCustomView == null) return false;
                    OnHideCustomView();
                    return true;
                };
            }
        }

        public override void OnShowCustomView(View view, ICustomViewCallback callback) {
            // CustomViewShown is raised before the duplicate check, so it fires even when the
            // request is refused below.
            CustomViewShown?.Invoke();

            // Only one custom view at a time: a second request is answered by telling its own
            // callback that it is already hidden.
            if (mCustomView != null) {
                callback.OnCustomViewHidden();
                return;
            }

            // Switches to the orientations the Forms application allows for fullscreen video;
            // OnHideCustomView restores SupportedIntefaceOrientations.
            activity.RequestedOrientation = Utils.OrientationUtils.ToNative(Ioc.Resolver.Resolve<FormsApplication>().InterfaceOrientationsForFullscreenVideoPlayback);

            mDecorView = activity.Window.DecorView as global::Android.Widget.FrameLayout;

            // The container observes touches without consuming them, so the video view still
            // receives them while the panel toggles.
            mFullscreenContainer = new InterceptFrame(activity);
            mFullscreenContainer.MotionAction += _controlPanelLayout.HandleTouches;
            
            mFullscreenContainer.SetBackgroundColor(global::Android.Graphics.Color.Black);
            mFullscreenContainer.AddView(view, COVER_SCREEN_PARAMS);
            // Starts the panel's three-second auto-hide timer.
            _controlPanelLayout.StartAnimation();
            mDecorView.AddView(mFullscreenContainer, COVER_SCREEN_PARAMS);
            // Set only after the container is attached; from here IsFullscreenMode is true and the
            // back-button callback will close fullscreen.
            mCustomView = view;
            mCustomViewCallback = callback;

            var flags = SystemUiFlags.LowProfile |
                        SystemUiFlags.Fullscreen |
                        SystemUiFlags.LayoutStable |
                        SystemUiFlags.LayoutHideNavigation |
                        SystemUiFlags.LayoutFullscreen |
                        SystemUiFlags.HideNavigation;

            // Saved before being overwritten so the hide path can restore the exact previous
            // flags.
            normalSystemUIVisibility = activity.Window.DecorView.SystemUiVisibility;
            activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility) flags;
        }
        public override void OnHideCustomView() {
            // Returns when no custom view is shown, so a repeated call, for example from the back
            // button, does not touch the decor view.
            if (mCustomView == null) {
                return;
            }
            
            activity.RequestedOrientation = Utils.OrientationUtils.ToNative(Ioc.Resolver.Resolve<FormsApplication>().SupportedIntefaceOrientations);

            mFullscreenContainer.RemoveAllViews();
            mDecorView.RemoveView(mFullscreenContainer);
            // Tells the WebView the custom view is gone, once the container has left the decor
            // view.
            mCustomViewCallback.OnCustomViewHidden();
            // Detaches the panel's handler from the container that is being discarded.
            mFullscreenContainer.MotionAction -= _controlPanelLayout.HandleTouches;
            mFullscreenContainer = null;
            mCustomView = null;

            activity.Window.DecorView.SystemUiVisibility = normalSystemUIVisibility;
            
            // CustomViewHidden is raised 500 ms later through a Handler on the calling thread's
            // looper, after orientation and UI flags have been restored.
            new Handler().PostDelayed(() => {
                if (CustomViewHidden != null) {
                    CustomViewHidden.Invoke();
                }
            }, 500);
        }
    }

    /// <summary>
    /// Frame that reports every touch passing through it to MotionAction but never intercepts;
    /// returning false leaves each event to its children.
    /// </summary>
    public class InterceptFrame : global::Android.Widget.FrameLayout {

        public Action<MotionEvent> MotionAction;

        public InterceptFrame(Context context) : base(context) {

        }

        public override bool OnInterceptTouchEvent(MotionEvent ev) {
            MotionAction?.Invoke(ev);
            return false;
        }
    }

    public class AndroidControlPanel : LinearLayout, SeekBar.IOnSeekBarChangeListener
    {        
        /// <summary>
        /// Receives the seek position as a fraction from 0 to 1 when the user releases the thumb.
        /// </summary>
        public Action<float> SetCurrentPercent;

        public AndroidControlPanel(Context context) : base(context) {
            Init();
        }

        public AndroidControlPanel(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) {
            Init();
        }

        public AndroidControlPanel(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) {
            Init();
        }

        private void Init() {
            // Inflates the layout without attaching it, then adds its root as a child; the
            // FindViewById calls below search that inflated tree.
            var root = ((LayoutInflater) Context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.control_panel_layout, this, false);
            
            AddView(root);

            _leftText = FindViewById<TextView>(Resource.Id.left_text);
            _rightText = FindViewById<TextView>(Resource.Id.right_text);
            _progressBar = FindViewById<SeekBar>(Resource.Id.progress_bar);
            _progressBar.SetOnSeekBarChangeListener(this);
        }

        private TextView _leftText;
        private TextView _rightText;
        private SeekBar _progressBar;

        /// <summary>
        /// _disable freezes Update while the user drags; _isHide tracks the visibility state
        /// changed by taps and by the timer.
        /// </summary>
        private bool _disable;
        private bool _isHide;
        
        private System.Threading.Timer _timer;

        /// <summary>
        /// Example: seconds 75, duration 200 and percent 0.375 show 01:15, 03:20 and progress 37,
        /// because the cast truncates.
        /// </summary>
        public void Update(float seconds, float duration, float percent) {
            if (_disable) {
                return;
            }
            
            _leftText.Text = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
            _rightText.Text = TimeSpan.FromSeconds(duration).ToString(@"mm\:ss");
            _progressBar.Progress = (int) (percent * 100);
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser) {
            
        }

        /// <summary>
        /// Dragging stops progress updates and cancels any pending auto-hide, so the panel stays
        /// visible while seeking.
        /// </summary>
        public void OnStartTrackingTouch(SeekBar seekBar) {
            _disable = true;
            _timer?.Dispose();
            _timer = null;
        }

        public void OnStopTrackingTouch(SeekBar seekBar) {
            _disable = false;
            // Turns progress back into a fraction, e.g. 37 gives 0.37, then restarts the hide
            // timer.
            SetCurrentPercent?.Invoke(seekBar.Progress / 100f);
            StartAnimation();
        }

        public void HandleTouches(MotionEvent motionEvent) {
            // Acts only on the finger-up event, so one tap toggles the panel once.
            if (motionEvent.Action != MotionEventActions.Up) {
                return;
            }

            if (_isHide) {
                _isHide = false;
                Visibility = ViewStates.Visible;
                StartAnimation();
            }
            else {
                // Hiding by tap cancels the pending timer so it cannot fire later.
                _timer?.Dispose();
                _timer = null;
                _isHide = true;
                Visibility = ViewStates.Invisible;
            }
        }

        public void StartAnimation() {
            // One-shot timer: it fires after 3000 ms and, with a period of -1, never repeats. The
            // callback runs on a thread-pool thread, so only the visibility change is sent to the
            // main thread.
            _timer = new System.Threading.Timer(s => {
                _isHide = true;
                _timer?.Dispose();
                _timer = null;
                Device.BeginInvokeOnMainThread(() => Visibility = ViewStates.Invisible);
            }, null, 3000, -1);
        }
    }
}
