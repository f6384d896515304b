/*
 * Shows a web page in a full-size web view, with a spinner centred over it until the first
 * navigation finishes. SetupControls builds the two views, and SetupLayout stacks them in an
 * absolute layout. OnIntentSet then applies the intent's title and cookies, and sets the URL last.
 * On Android the cookie list is handed over as is; on other platforms it is first copied into a
 * CookieContainer.
 */
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;

namespace Member.Base.Pages.Web
{
    public sealed class CookieWebViewIntent : EmptyIntent
    {
        public string SourceUrl { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Defaults to an empty list, so OnIntentSet can loop over it even when the caller supplies
        /// no cookies.
        /// </summary>
        public List<Cookie> Cookies { get; set; } = new List<Cookie>();
    }

    [Provides(typeof(CookieWebViewPage))]
    public class CookieWebViewPage : AsyncContentPageWithIntent<CookieWebViewIntent>
    {
        #region Constructor

        #endregion

        #region Public Properties

        public CookieWebView WebView { get; set; }
        public ActivityIndicator Spinner { get; set; }

        #endregion

        #region ContentPage Implementation

        protected override void SetupControls()
        {
            base.SetupControls();

            Spinner = new ActivityIndicator {
                IsRunning = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            WebView = new CookieWebView();
            // Any completed navigation hides the spinner, and nothing shows it again, so it covers
            // only the first load.
            WebView.Navigated += (object sender, WebNavigatedEventArgs e) =>
            {
                Spinner.IsRunning = false;
                Spinner.IsVisible = false;
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var absoluteLayout = new AbsoluteLayout();
            // With AbsoluteLayoutFlags.All the rectangle is proportional, so 0,0,1,1 makes the web
            // view fill the whole layout.
            absoluteLayout.Children.Add(WebView, new Rectangle(0, 0, 1, 1), Xamarin.Forms.AbsoluteLayoutFlags.All);
            // Only the position is proportional: 0.5,0.5 centres the spinner at its natural size.
            absoluteLayout.Children.Add(Spinner, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);
            
            Content = absoluteLayout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            Title = Intent.Title;

            if (Device.RuntimePlatform == Device.Android)
            {
                WebView.CustomCookies = Intent.Cookies;
            }
            else
            {
                var cc = new CookieContainer();
                foreach (var c in Intent.Cookies)
                {
                    cc.Add(c);
                }
                WebView.Cookies = cc;
            }

            // The source is assigned after the cookies, so they are already on the view when the
            // URL is set.
            WebView.Source = Intent.SourceUrl;
        }

        #endregion
    }
}
