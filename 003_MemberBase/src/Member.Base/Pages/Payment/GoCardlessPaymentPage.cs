/*
 * Runs the GoCardless direct debit mandate setup inside a web view and hands the resulting mandate
 * id to PayWithMandateCallback along with this page. The override does not call the base
 * OnPageLoading. The web view therefore starts at the API's redirect-flow endpoint instead of
 * PaymentLayout.RedirectUrl, and the base success handler is not attached.
 */
using System;
using System.Text.RegularExpressions;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Order;
using App.Platform.Api.Network;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Forms;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Controls;
using App.Platform.Forms.FSS.Renderers;
namespace Member.Base.Pages.Payment {
	[Provides(typeof(GoCardlessPaymentPage))]
	public class GoCardlessPaymentPage : WebViewPaymentPage {
		public Action<Page, string> PayWithMandateCallback { get; set; }
		protected override void OnPageLoading() {
			Title = "DIRECT DEBIT";
			WebView.Source = Resolver.Resolve<Api.Configuration>().BaseUrl + "/api/external/gocardless/init_redirect_flow";
			WebView.Navigating += (object sender, WebNavigatingEventArgs args) => {
				// The payload between "bridge_payload=" and "#success" is URL-decoded and parsed
				// as JSON. For example,
				// ...bridge_payload=%7B%22mandate_id%22%3A%22MD1%22%7D#success yields the mandate
				// id MD1.
				if(args.Url.EndsWith("#success", StringComparison.OrdinalIgnoreCase) && args.Url.Contains("/home/bridge?bridge_payload=")) {
					string jsonString = Regex.Match(Uri.UnescapeDataString(args.Url), "bridge_payload=(.+)#success").Groups[1].Value;
					JObject result = JObject.Parse(jsonString);

					PayWithMandateCallback?.Invoke(this, result.GetValue("mandate_id").Value<string>());
				}
			};
		}
	}
}
