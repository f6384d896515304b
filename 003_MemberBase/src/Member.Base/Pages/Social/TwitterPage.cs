/*
 * Shows the club's Twitter timeline by generating an HTML page that holds a timeline anchor for
 * the account and the widgets loader script that turns it into an embedded timeline.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Social
{
    [App.Platform.Ioc.Provides(typeof(TwitterPage))]
    public class TwitterPage : SocialPage
    {
        protected override void SetupControls()
        {
            base.SetupControls();

            this.BottomToolbar = new SocialBottomToolbar(this.Navigation)  
            {
                Title = this.Localization.TwitterPage.Title
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // The viewport width comes from the view's size when the page appears, truncated to
            // int.
            var width = (int)WebView.Width;
            var height = (int)WebView.Height;
            try
            {
                var settings = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;
                // Takes the handle as everything after the first 19 characters, the length of the
                // fixed prefix, so a URL made of that prefix plus a handle yields just the handle.
                // A URL shorter than 19 characters throws here, and the empty catch leaves the
                // view unchanged.
                var name = settings.TwitterUrl.Substring("http://twitter.com/".Length); 
                WebView.Source = new HtmlWebViewSource
                {
                    Html = "<html><head><style type=\"text/css\">body, iframe { padding: 0; margin: 0; }</style><meta name=\"viewport\" content=\"width=" + width +
                    "\"/></head><body><a class=\"twitter-timeline\" data-chrome=\"nofooter\" href=\"https://twitter.com/" + name + "\" data-widget-id=\"YOUR_TWITTER_WIDGET_ID\" data-screen-name=\"" + name + "\"></a>" +
                       "<script>!function(d,s,id){var js,fjs=d.getElementsByTagName(s)[0],p=/^http:/.test(d.location)?'http':'https';if(!d.getElementById(id)){js=d.createElement(s);js.id=id;js.src=p+\"://platform.twitter.com/widgets.js\";fjs.parentNode.insertBefore(js,fjs);}}(document,\"script\",\"twitter-wjs\");</script></body></html>"
                };
            }
            catch { }
        }
    }
}
