/*
 * WebView renderer that attaches an AndroidControlPanel and a BrasaliaChromeClient to each new
 * element and forwards seek positions from the panel to EmbeddedVideoWebView.SetCurrentPercent. It
 * also consumes move touches so the page does not scroll under the finger.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace App.Platform.Android.CustomRenderers {
    public class NonScrollingWebViewRenderer : WebViewRenderer, View.IOnTouchListener {
        public NonScrollingWebViewRenderer(Context context) : base(context) { }
        private EmbeddedVideoWebView _embeddedVideo;
        private AndroidControlPanel _controlBarLayout;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e) {
            base.OnElementChanged(e);
            
            // Unhooks the old element's panel and chrome client before new ones are created below.
            if (e.OldElement != null) {
                _controlBarLayout.SetCurrentPercent -= SetCurrentTimeHandler;
                Control.SetWebChromeClient(null);
            }

            if (e.NewElement != null) {
                var activity = base.Context as Activity;

                _controlBarLayout = new AndroidControlPanel(activity);
                _controlBarLayout.SetCurrentPercent += SetCurrentTimeHandler;
                
                // The new element must be an EmbeddedVideoWebView; the cast throws otherwise.
                _embeddedVideo = (EmbeddedVideoWebView) e.NewElement;
                
                Control.SetWebChromeClient(new BrasaliaChromeClient(activity, _controlBarLayout));
                Control.SetOnTouchListener(this);
            }
        }

        private void SetCurrentTimeHandler(float percent) {
            _embeddedVideo.SetCurrentPercent(percent);
        }

        public bool OnTouch(View v, MotionEvent e) {
            // Consumes only move events, which stops scrolling; down and up events still reach the
            // WebView, so taps keep working.
            return e.Action == MotionEventActions.Move;
        }
    }
}
