/*
 * Shows the club's Instagram page by pointing the shared web view straight at the configured URL.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Social
{
    [App.Platform.Ioc.Provides(typeof(InstagramPage))]
    public class InstagramPage : SocialPage
    {
        protected override void SetupControls()
        {
            base.SetupControls();

            this.BottomToolbar = new SocialBottomToolbar(this.Navigation)
            {
                Title = this.Localization.InstagramPage.Title
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            var width = (int)WebView.Width;
            var height = (int)WebView.Height;

            try
            {
                var settings = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;
                // A string assigned to Source converts implicitly to a URL source; if the settings
                // lookup throws, the empty catch leaves the view as it was.
                WebView.Source = settings.InstagramUrl;
            }
            catch { }
        }
    }
}
