/*
 * A view whose only state is a bindable FilePath string that defaults to null and binds one-way by
 * default.
 */
using Xamarin.Forms;

namespace App.Platform.Forms
{
    public class QuickLookView : View
    {
        public static readonly BindableProperty FilePathProperty = BindableProperty.Create(nameof(FilePath), typeof(string), typeof(QuickLookView), null, BindingMode.OneWay);

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }
    }
}
