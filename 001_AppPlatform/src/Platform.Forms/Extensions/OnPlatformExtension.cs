/*
 * Chooses between two XAML-supplied objects: the Android value on Android, and the iOS value on
 * every other platform, even when that value is null.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.Forms
{
    public class OnPlatformExtension : IMarkupExtension<object>
    {
        public object Android { get; set; }
        public object iOS { get; set; }

        public object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return Device.RuntimePlatform == Device.Android ? Android : iOS;
        }

        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
