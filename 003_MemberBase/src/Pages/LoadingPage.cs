/*
 * A fixed page showing a running spinner above a centred waiting message. It holds no state and
 * needs no setup beyond construction.
 */
using Xamarin.Forms;

namespace Member.Base.Pages.Auth
{
    public class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = {
                    new ActivityIndicator { IsRunning = true },
                    new Label { Text = "Please wait", HorizontalOptions = LayoutOptions.Center }
                }
            };
        }
    }
}
