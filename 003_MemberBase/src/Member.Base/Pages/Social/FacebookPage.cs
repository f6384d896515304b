/*
 * Shows the club's Facebook page inside the shared SocialPage web view by generating an HTML page
 * that embeds the Facebook page plugin in an iframe sized to the view.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Social
{
    [App.Platform.Ioc.Provides(typeof(FacebookPage))]
    public class FacebookPage : SocialPage
    {
        protected override void SetupControls()
        {
            base.SetupControls();

            this.BottomToolbar = new SocialBottomToolbar(this.Navigation)  
            {
                Title = this.Localization.FacebookPage.Title
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // The size is read once, as the view stands when the page appears, and the cast drops
            // fractions; the same numbers feed the viewport, the iframe and the plugin's width and
            // height parameters.
            var width = (int)WebView.Width;
            var height = (int)WebView.Height;
            try
            {
                // Any failure resolving the settings service or reading its settings is swallowed
                // by the empty catch, leaving the previous source in place.
                var settings = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;
                WebView.Source = new HtmlWebViewSource
                {
                    Html = "<html><head><style type=\"text/css\">body, iframe { padding: 0; margin: 0; }</style><meta name=\"viewport\" content=\"width=" + width +
                    "\"/></head><body><iframe width=\"" + width +
                    "px\" border=\"0\" height=\"" + height +
                    "px\" src=\"https://www.facebook.com/v2.3/plugins/page.php?width=" + width +
                    "px&height=" + height +
                    "px&hide_cover=false&href=" + settings.FacebookUrl +
                    "&sdk=joey&show_facepile=true&show_posts=true&small_header\"></iframe></body></html>"
                };
            }
            catch { }
        }
    }
}
