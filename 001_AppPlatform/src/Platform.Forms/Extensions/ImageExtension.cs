/*
 * Supplies an image Aspect to XAML by platform: the Android value when running on Android, and the
 * iOS value on every other platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.Forms
{
    public class ImageExtension : IMarkupExtension<Aspect>
    {
        public Aspect AspectAndroid { get; set; }
        public Aspect AspectIOS { get; set; }

        public Aspect ProvideValue(IServiceProvider serviceProvider)
        {
            // The check is an exact match on the runtime platform name "Android".
            if (Device.RuntimePlatform == "Android")
            {
                return AspectAndroid;
            }
            else
            {
                return AspectIOS;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
