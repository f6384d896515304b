/*
 * Converts a fraction of the main display's width or height into an integer size in
 * device-independent units for use in XAML.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.Forms
{
    public class LayoutExtension : IMarkupExtension<int>
    {
        public float WidthRequest { get; set; }
        public float HeightRequest { get; set; }

        public int ProvideValue(IServiceProvider serviceProvider)
        {
            // Width wins when both are set: a 1080-pixel-wide display at density 3 with
            // WidthRequest 0.5 gives 1080 / 3 * 0.5 = 180. The cast truncates, and with neither
            // value positive the result is 0.
            if (WidthRequest > 0)
            {
                return (int)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density * WidthRequest);
            }
            else if (HeightRequest > 0)
            {
                return (int)(DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density * HeightRequest);
            }

            return 0;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
