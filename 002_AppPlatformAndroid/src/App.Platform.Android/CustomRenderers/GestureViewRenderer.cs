/*
 * Turns touches on a Frame into GestureView events. A GestureDetector receives every touch, and
 * its listener calls TriggerSwiped on a fling and TriggerTapped on a confirmed single tap.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Platform.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Android.CustomRenderers
{
    public class GestureViewRenderer : FrameRenderer
    {
        protected FlingListener gestureListener;
        protected GestureDetector gestureDetector;
        
        public override bool OnTouchEvent (MotionEvent e) {
            // Returning true for every event, including the initial down, is what keeps the
            // detector receiving the rest of each gesture.
            gestureDetector.OnTouchEvent(e);
            return true;
        }
        
        public GestureViewRenderer(Context context) : base(context) { }
        
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            
            // Created once per renderer and reused; only the target element is swapped, and it
            // becomes null when the element is removed.
            if (gestureListener == null) {
                gestureListener  = new FlingListener();
                gestureDetector = new GestureDetector(gestureListener);
            }
            
            gestureListener.GestureView = e.NewElement as GestureView;
        }
        
        public class FlingListener : GestureDetector.SimpleOnGestureListener
        {
            public GestureView GestureView { get; set; }
            
            /// <summary>
            /// Any fling counts as a swipe; direction and velocity are not passed on.
            /// </summary>
            public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                GestureView.TriggerSwiped();
                return true;
            }
            
            public override bool OnSingleTapConfirmed(MotionEvent e)
            {
                GestureView.TriggerTapped();
                return true;
            }
        }
    }
}
