/*
 * Shows a payment provider's page in a full-size web view that shares the API client's cookies and
 * starts at PaymentLayout.RedirectUrl. Navigating to SuccessUrl, or to a bridge success address,
 * shows a success alert and calls OnSuccess with a null order. Other flows, such as the 3D Secure
 * challenge, attach their own handlers to WebView.
 */
using App.Platform;
using App.Platform.Api.Network;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.FSS.Renderers;
using App.Platform.Forms.Pages;
using Xamarin.Forms;
using App.Platform.Ioc;
namespace Member.Base.Pages.Payment {
    [Provides(typeof(WebViewPaymentPage))]
    public class WebViewPaymentPage : PaymentPage {
        public WebView WebView { get; set; }
        /// <summary>
        /// Compared exactly against each navigation URL, including the trailing slash.
        /// </summary>
        public static string SuccessUrl = "http://talrilin_web_view_payment_success/";
        public static string FailureUrl = "http://talrilin_web_view_payment_failure/";
        protected override void SetupControls() {
            base.SetupControls();

            WebView = new WebView() {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }
        protected override void SetupLayout() {
            base.SetupLayout();

            Content = new StackLayout {
                Children = { WebView }
            };
        }
        protected override async void OnPageLoading() {
            base.OnPageLoading();

            IServiceClient apiClient = Resolver.Resolve<IServiceClient>();
            var cookieContainer = apiClient.CookieContainer;

            // On Android, the native renderer is awaited before the cookies and source are
            // assigned.
            if(Device.RuntimePlatform == Device.Android) {
                await Resolver.Resolve<ImageProperty<IBackground>>().WaitRenderer(WebView);
            }

            // Cookies are assigned before Source so the first request can carry the API client's
            // session cookies.
            WebView.Cookies = cookieContainer;
            WebView.Source = PaymentLayout.RedirectUrl;

            WebView.Navigating += async (object sender, WebNavigatingEventArgs args) => {
                // This check runs on every navigation. OnSuccess gets null because no order is
                // known on this page.
                if(args.Url == SuccessUrl || args.Url.EndsWith("payments.example/home/bridge?bridge_payload=#success")) {
                    await DisplayAlert(Localization.CreditCardPage.CheckoutSuccessfullAlertTitle, Localization.CreditCardPage.CheckoutSuccessfullAlertText, "Ok");
                    OnSuccess?.Invoke(null);
                }

            };

        }
    }
}
