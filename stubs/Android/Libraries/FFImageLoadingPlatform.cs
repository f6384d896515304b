// Stand-in for FFImageLoading.Forms.Platform (Android): the renderer that shows a CachedImage as a native image view.
using Android.Content;
using FFImageLoading.Forms;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CachedImage), typeof(CachedImageRenderer))]

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer : ViewRenderer<CachedImage, global::Android.Widget.ImageView>
    {
        public CachedImageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<CachedImage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.ImageView(Context));
        }
    }
}
