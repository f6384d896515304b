/*
 * Gives the shared SVG helper the Android display density as its screen scale; registered as a
 * singleton ISvgImageProvider.
 */
using App.Platform.Ioc;
using Xamarin.Essentials;

namespace App.Platform.Android.Forms.FSS.Renderers
{
    [Provides( typeof( App.Platform.Forms.FSS.ISvgImageProvider ), Singleton = true )]
    public class SvgHelper : App.Platform.Forms.FSS.Renderers.SvgHelper
    {
        protected override float ScreenScale => (float) DeviceDisplay.MainDisplayInfo.Density;
    }
}
