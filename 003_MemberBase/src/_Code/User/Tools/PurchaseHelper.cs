/*
 * Drives a checkout from product selection to payment. Public entry points build order forms and
 * pass them to Purchase. Purchase asks the shop API for a payment intent, either as a subscription
 * or as a one-off purchase. It then either pays through the native app-store purchase or lets the
 * user pick one of the intent's payment layouts. BuyWithPaymentLayout sends a chosen layout to the
 * card page, the GoCardless mandate flow or the web payment page. Page, SuccessCallback and
 * PickerLayoutType are shared state that must be set before a purchase starts, since every dialog
 * and page push uses Page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.IAP;
using App.Platform.Ioc;
using Member.Base.Api;
using Member.Base.Api.Controllers.Shop;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Apple.Checkout;
using Member.Base.Api.Models.Google.Checkout;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.Api.Models.Serialize.Mandate;
using Member.Base.Api.Models.Serialize.Order;
using Member.Base.Api.Models.Serialize.Purchase;
using Member.Base.Api.Models.Shop.Purchase;
using Member.Base.Api.Models.Shop.Subscribe;
using Member.Base.Commands;
using Member.Base.Models;
using Member.Base.Models.Settings;
using Member.Base.Pages;
using Member.Base.Pages.Payment;
using Member.Base.Services;
using Xamarin.Forms;

namespace Member.Base
{
	/// <summary>
	/// Registered as a singleton, so every caller shares Page, SuccessCallback, PickerLayoutType
	/// and the remembered product.
	/// </summary>
	[Provides(typeof(PurchaseHelper), Singleton = true)]
	public class PurchaseHelper
	{
		/// <summary>
		/// Holds the product from the last content-provider purchase when exactly one was bought,
		/// and null when several were. Purchase reads it to decide on the native in-app route.
		/// </summary>
		protected Api.Models.Serialize.ContentProviderProduct.Index ContentProviderProduct { get; set; } = null;

		/// <summary>
		/// Selects how Purchase asks the user to choose among several payment layouts.
		/// </summary>
		public enum PickerType
		{
			NativePicker,
			SubMenuPicker,
		}

		public Page Page { get; set; } = null;
		public Action<Api.Models.Serialize.Order.Purchased> SuccessCallback { get; set; } = null;
		public PickerType PickerLayoutType { get; set; } = PickerType.NativePicker;

		/// <summary>
		/// Being async void, callers carry on without waiting. Stripe layouts open the card page,
		/// GoCardless layouts run the mandate choice below, and every other flow opens the web
		/// payment page.
		/// </summary>
		protected async void BuyWithPaymentLayout(PaymentIntent paymentIntent, PaymentLayout paymentLayout, bool subscribable)
		{
			if (paymentLayout.Flow == PaymentLayout.FlowEnum.Stripe)
			{
				new PushNavigationCommand<CreditCardPage>(Page.Navigation, (page) =>
				{
					page.PaymentIntent = paymentIntent;
					page.PaymentLayout = paymentLayout;
					page.Subscribable = subscribable;
					page.OnSuccess = SuccessCallback;
				}).Execute(null);
			}
			else if (paymentLayout.Flow == PaymentLayout.FlowEnum.Gocardless)
			{
				// Saved mandates come from the current user's profile in the session.
				var lang = Resolver.Resolve<Localization>();
				List<Api.Models.Serialize.Mandate.Index> mandates = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile.GocardlessMandates;
				
				string choice = lang.PurchaseHelper.CreateNewMandate;
				if (mandates.Any())
				{
					// Mandate titles are shown in upper case, with the new-mandate option appended
					// once; Union also drops repeated entries. For example, a mandate titled "Main
					// account" appears as "MAIN ACCOUNT", and the case-insensitive match below
					// maps it back.
					string[] choices = mandates.Select((x) => x.Title.ToUpper()).Union(Enumerable.Repeat(choice, 1)).ToArray();
					choice = await Page.DisplayActionSheet("GoCardless", null, null, choices);
				}
				// A blank choice, such as a dismissed sheet, ends the flow without paying.
				if (string.IsNullOrWhiteSpace(choice))
					return;

				// Subscribes the order to a mandate id through the GoCardless API. The success
				// alert and SuccessCallback run only on an OK status. It is used directly for an
				// existing mandate and is handed to the GoCardless page as its mandate callback.
				var payAction = new Action<Page,string>(async (page, mandateId) =>
				{
					var gocardless = new GocardlessController();
					Api.Models.Gocardless.Subscribe.Response resp = await gocardless.SubscribeAsync(new Api.Models.Gocardless.Subscribe.Request
					{
						Gocardless = new Api.Models.Gocardless.Subscribe.Request.GocardlessHash
						{
							MandateId = mandateId,
							OrderId = paymentIntent.OrderId,
						}
					});
					if (resp.StatusCode == StatusCode.OK)
					{
						await page.DisplayAlert(lang.CreditCardPage.CheckoutSuccessfullAlertTitle, lang.CreditCardPage.CheckoutSuccessfullAlertText, lang.CreditCardPage.OkAnswer);
						SuccessCallback?.Invoke(resp.Order);
					}
				});

				// Anything other than the new-mandate text is treated as an existing mandate title
				// and paid immediately.
				if (choice != lang.PurchaseHelper.CreateNewMandate)
					payAction(Page, mandates.FirstOrDefault((x) => x.Title.Equals(choice, StringComparison.OrdinalIgnoreCase)).Id?.ToString());
				else
				{
					new PushNavigationCommand<GoCardlessPaymentPage>(Page.Navigation, (page) =>
					{
						page.PaymentIntent = paymentIntent;
						page.PaymentLayout = paymentLayout;
						page.OnSuccess = SuccessCallback;
						page.PayWithMandateCallback = payAction;
					}).Execute(null);
				}
			}
			else
			{
				new PushNavigationCommand<WebViewPaymentPage>(Page.Navigation, (page) =>
				{
					page.PaymentIntent = paymentIntent;
					page.PaymentLayout = paymentLayout;
					page.OnSuccess = SuccessCallback;
				}).Execute(null);
			}
		}

		/// <summary>
		/// Maps a layout to the label shown in the picker. Stripe and GoCardless come from
		/// localization, and the other flows are recognised by a case-sensitive substring of the
		/// redirect URL. An unrecognised URL gives an empty label.
		/// </summary>
		protected string PaymentLayoutTitle(PaymentLayout paymentLayout)
		{
			if (paymentLayout.Flow == PaymentLayout.FlowEnum.Stripe)
				return Resolver.Resolve<Localization>().PayByCreditCard;
			if (paymentLayout.Flow == PaymentLayout.FlowEnum.Gocardless)
				return Resolver.Resolve<Localization>().PayByDirectDebit;
			if (paymentLayout.RedirectUrl.Contains("paypal"))
				return "PayPal";
			if (paymentLayout.RedirectUrl.Contains("barclaycardsmartpay"))
				return "SmartPay";
			return "";
		}

		/// <summary>
		/// A null package, or one without a service package, ends in the null check of the overload
		/// below.
		/// </summary>
		public async Task PurchaseServicePackageProduct(Api.Models.Serialize.ClientServicePackage.Show product)
		{
			await PurchaseServicePackageProduct(product?.ServicePackage);
		}

		/// <summary>
		/// Buys a single unit of the package, and takes the subscription route when the package is
		/// subscribable.
		/// </summary>
		public async Task PurchaseServicePackageProduct(Api.Models.Serialize.ServicePackage.Show product)
		{
			if (product == null)
				return;
			var purchases = new List<Form>
			{
				new Form
				{
					Quantity = 1,
					ProductType = Form.ProductTypeEnum.ServicePackage,
					ProductId = product.Id,
				}
			};
			await Purchase(purchases, product.Subscribable);
		}

		/// <summary>
		/// Quantities of zero or less are sent as 1. For example, products with quantities 0 and 3
		/// become forms with quantities 1 and 3.
		/// </summary>
		public async Task PurchaseContentProviderProduct(params Api.Models.Serialize.ContentProviderProduct.Index[] products)
		{
			// Only a single-product purchase is remembered for the native in-app route.
			ContentProviderProduct = products.Length == 1 ? products[0] : null;
			var purchases = products.Select((x) => new Form
			{
				Quantity = x.Quantity <= 0 ? 1 : x.Quantity,
				ProductType = Form.ProductTypeEnum.ContentProviderProduct,
				ProductId = x.Id,
			}).ToList();
			await Purchase(purchases);
		}

		/// <summary>
		/// Asks the backend for a payment intent and then routes it. A missing intent, a non-OK
		/// status, and a failed native purchase each show an error alert. Otherwise payment goes
		/// through the app store or through one of the offered layouts.
		/// </summary>
		protected async Task Purchase(List<Form> purchases, bool subscribable = false)
		{
			PaymentIntent intent = null;
			StatusCode resultCode;

			// A subscription request carries only the first form's product id, so it expects a
			// single-package list.
			if (subscribable)
			{
				var request = new Api.Models.Shop.Subscribe.Request
				{
					ServicePackageId = purchases.First().ProductId
				};
				var shopController = new ShopController();
				var response = await shopController.SubscribeAsync(request);
				resultCode = response.StatusCode;
				intent = response?.PaymentIntent;
			}
			else
			{
				// One-off purchases are made for the currently linked client at the current
				// location. The success and failure URLs let the web payment page recognise where
				// the payment ended.
				var request = new Api.Models.Shop.Purchase.Request
				{
					Purchases = purchases,
					TargetUserId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id,
					SuccessUrl = WebViewPaymentPage.SuccessUrl,
					FailureUrl = WebViewPaymentPage.FailureUrl,
					LocationId = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.Id,
				};
				var shopController = new ShopController();
				var response = await shopController.PurchaseAsync(request);
				resultCode = response.StatusCode;
				intent = response?.PaymentIntent;
			}

			// The missing intent is checked first, so it reports the can't-pay message even when
			// the status also failed.
			if (intent == null)
				await Page.DisplayAlert(Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Error, Resolver.Resolve<Localization>().ServicePackagePage.ErrorCantPayWithStripeError, Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Ok);
			else if (resultCode != StatusCode.OK)
				await Page.DisplayAlert(Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Error, Resolver.Resolve<Localization>().ServicePackagePage.ErrorPurchaseAsyncFailed, Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Ok);
			else if (Resolver.Resolve<Configuration>().UseNativeInApps && ContentProviderProduct != null)
			{
				// Buys the app-store product whose id matches the platform. The store receipt is
				// then sent to the backend checkout together with the intent's order id.
				// SuccessCallback receives the order only on an OK response.
				Resolver.Resolve<IIAPManager>().PurchaseProduct(Device.RuntimePlatform == Device.iOS ? ContentProviderProduct.AppleIapId : ContentProviderProduct.GoogleIapId,
				async (transaction) =>
				{
					if (Device.RuntimePlatform == Device.iOS)
					{
						var appleController = new AppleController();
						var response = await appleController.CheckoutAsync(new Api.Models.Apple.Checkout.Request
						{
							OrderId = intent.OrderId,
							Receipt = transaction.GetReceipt(),
						});
						if (response.StatusCode == StatusCode.OK)
							SuccessCallback.Invoke(response.Order);
					}
					else
					{
						var googleController = new GoogleController();
						var response = await googleController.CheckoutAsync(new Api.Models.Google.Checkout.Request
						{
							OrderId = intent.OrderId,
							Receipt = transaction.GetReceipt(),
						});
						if (response.StatusCode == StatusCode.OK)
							SuccessCallback.Invoke(response.Order);
					}
				},
				async (transaction) =>
				{
					await Page.DisplayAlert(Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Error, Resolver.Resolve<Localization>().ServicePackagePage.ErrorPurchaseAsyncFailed, Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Ok);
				});
			}
			else
			{
				// API-flow layouts and layouts marked invalid are never offered. With one left it
				// is used without asking, and with none an error is shown.
				var availableLayouts = intent.PaymentLayouts.Where((x) => x.Flow != PaymentLayout.FlowEnum.Api && x.Valid).ToList();
				if (availableLayouts.Count == 0)
					await Page.DisplayAlert(Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Error, Resolver.Resolve<Localization>().ServicePackagePage.ErrorPurchaseAsyncFailed, Resolver.Resolve<Localization>().SettingsEditBillingAddressPage.Ok);
				else if (availableLayouts.Count == 1)
					BuyWithPaymentLayout(intent, availableLayouts[0], subscribable);
				else
				{
					switch (PickerLayoutType)
					{
						case PickerType.NativePicker:
						{
							var uxChoicesList = availableLayouts.Select(PaymentLayoutTitle).ToList();
							// ToDictionary needs distinct labels. Two layouts with the same label,
							// such as two unrecognised redirect URLs that both give an empty
							// string, make it throw.
							var choicesDictionary = uxChoicesList.Zip(availableLayouts, (choice, layout) => new { choice, layout })
								.ToDictionary(arg => arg.choice, arg => arg.layout);
							var userChoice = await Page.DisplayActionSheet(Resolver.Resolve<Localization>().CreditCardPage.ChoosePaymentProvider, Resolver.Resolve<Localization>().Cancel, null, uxChoicesList.ToArray());

							// Proceeds only when the user picked a provider and did not cancel. If
							// the layout has terms, the user must also accept them in an alert,
							// with HTML entities expanded, before the layout is used.
							if (userChoice != null
								&& userChoice != Resolver.Resolve<Localization>().Cancel
								&& (string.IsNullOrEmpty(choicesDictionary[userChoice].Tos)
									|| await Page.DisplayAlert("", App.Platform.HtmlUtility.ExpandHtmlEntities(choicesDictionary[userChoice].Tos), "I AGREE", "Cancel")))
							{
								BuyWithPaymentLayout(intent, choicesDictionary[userChoice], subscribable);
							}
						}
						break;
						case PickerType.SubMenuPicker:
						{
							// Each submenu item's command captures its own layout, so choosing an
							// item starts that layout's flow.
							var choices = availableLayouts.Select((paymentLayout) => new Views.Submenu.SubmenuItem
							{
								Title = PaymentLayoutTitle(paymentLayout),
								Command = new Command(() => BuyWithPaymentLayout(intent, paymentLayout, subscribable)),
							}).ToList();
							var submenu = new Views.Submenu
							{
								Title = Resolver.Resolve<Localization>().CreditCardPage.ChoosePaymentProvider,
								Entries = choices
							};
							await submenu.ShowAsync();
						}
						break;
						default:
							// Reached only for a PickerType value that is not one of the two
							// handled cases.
							throw new ArgumentException(nameof(PickerType));
					}
				}
			}
		}
	}
}
