/*
 * Lets XAML give an image path as the extension's content and turns it into an ImageSource through
 * ResourceHelper.FromAssembly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.Forms
{
    [ContentProperty("Source")]
    public class SourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(System.IServiceProvider serviceProvider)
        {
            return ResourceHelper.FromAssembly(Source);
        }

        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
