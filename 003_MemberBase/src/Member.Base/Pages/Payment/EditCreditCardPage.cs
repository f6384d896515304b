/*
 * Lets the user enter a new card and immediately pays the order named by PaymentIntent with it;
 * the page is pushed from CreditCardPage's edit button. The card fields are turned into a Stripe
 * payment method token, which goes to the same checkout endpoint CreditCardPage uses. A
 * RequiresAction answer opens the 3D Secure web view, and the confirmation result decides between
 * the success path and an error alert. On success the page pops itself from the navigation stack
 * before invoking OnSuccess with the purchased order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Commands;
using Member.Base.Payments;
using Member.Base.Views;
using App.Platform.Api.Configuration;
using App.Platform.Api.Network;
using App.Platform.Forms.FSS.Renderers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Member.Base.Api.Models.Stripe.Checkout;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Commands.Navigation;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Api.Models.Serialize.Order;
namespace Member.Base.Pages.Payment {
	[Provides(typeof(EditCreditCardPage))]
	public class EditCreditCardPage : AsyncContentPage {
		/// <summary>
		/// Guards the one-time iOS gesture recognizer change across repeated appearances.
		/// </summary>
		bool _isInited = false;
		public Label DescriptionLabel { get; set; }
		public Button UpdateButton { get; set; }
		public LoadingStackLayout UpdateButtonLayout { get; set; }
		public CreditCardView CreditCardView { get; set; }

		/// <summary>
		/// Set by the pushing page before display. UpdateCard reads OrderId from it for both the
		/// checkout and confirmation requests.
		/// </summary>
		public PaymentIntent PaymentIntent { get; set; }
		public Action<Purchased> OnSuccess { get; set; }

		protected override void SetupControls() {
			DescriptionLabel = new Label() {
				StyleClass = new[] { "ScrollViewStackLayoutLabelDescription" },
				ClassId = "Description",
				Text = Localization.EditCreditCardPage.Description
			};
			UpdateButton = new Button() {
				StyleClass = new[] { "ScrollViewUpdate" },
				Text = Localization.EditCreditCardPage.UpdateButtonText,
				ClassId = "Update",
			};
			// Named like CreditCardPage's handler but runs UpdateCard.
			UpdateButton.Command = new Command(BuyProductWithProgressIndicator);
			UpdateButtonLayout = new LoadingStackLayout {
				Children = { UpdateButton }
			};
			// Scrolls the update button to the centre when the card details are complete, relying
			// on SetupLayout having made Content a ScrollView.
			CreditCardView = new CreditCardView {
				CardInfoFilled = () => {
					(Content as ScrollView).ScrollToAsync(UpdateButton, ScrollToPosition.Center, true);
				}
			};
			// Billing subscriptions are set up once here, during control setup, rather than on
			// each appearance as CreditCardPage does.
			CreditCardView.InitBillingEntriesSubscriptions();
		}

		protected override void SetupLayout() {
			Content = new ScrollView {
				Content = new StackLayout {
					StyleClass = new[] { "ScrollViewStackLayout" },
					Children = {
						DescriptionLabel,
						new StackLayout{
							StyleClass = new[] { "ScrollViewStackLayoutStackLayout" },
							Children ={  CreditCardView }
						},
						UpdateButtonLayout,
					}
				}
			};
		}
		protected override void OnAppearing() {
			base.OnAppearing();

			if(!_isInited) {
				IOSDisablePageGestureRecognizer();
			}
			_isInited = true;
		}
		protected async void BuyProductWithProgressIndicator() {
			IOSHideKeyboard();
			UpdateButtonLayout.IsLoading = true;
			await UpdateCard();
			UpdateButtonLayout.IsLoading = false;
		}
		protected async Task UpdateCard() {
			try {
				string cardnumber = CreditCardView.CardNumberEntry1.Text + CreditCardView.CardNumberEntry2.Text + CreditCardView.CardNumberEntry3.Text + CreditCardView.CardNumberEntry4.Text;

				// Non-numeric date or CVC text throws here; the catch below then shows the update
				// error alert.
				string token = await Resolver.Resolve<IStripe>().CreatePaymentMethodToken(cardnumber, int.Parse(CreditCardView.CardExpirationDateMonth.Text), int.Parse(CreditCardView.CardExpirationDateYear.Text), int.Parse(CreditCardView.CardCVC.Text));
				// A null token ends the update with no message to the user.
				if(token == null) {
					return;
				}
				Response response = await new StripeController().CheckoutAsync(new Request {
					Stripe = new Request.StripeHash {
						OrderId = PaymentIntent.OrderId,
						PaymentMethodToken = token
					}
				});
				// if stripe presents us with an URL that we need to open in a web view
				if(response.StatusCode != App.Platform.Api.StatusCode.Ok) {
					if(response.Errors.Any(index => index.Type == Api.Models.Serialize.Error.Index.TypeEnum.RequiresAction)) {
						StripeErrorIndex.OptionsHash options = response.Errors.First().Options;
						var webViewPaymentPage = new WebViewPaymentPage {
							PaymentLayout = new Api.Models.PaymentLayout {
								RedirectUrl = options.StripeUrl
							}
						};
						// When the completion URL is reached, the modal is closed and the payment
						// confirmed. On success this page is also popped before OnSuccess runs,
						// mirroring the direct success path below.
						webViewPaymentPage.WebView.Navigated += async (object sender, WebNavigatedEventArgs args) => {
							if(args.Url.Contains("hooks.stripe.com/3d_secure/complete")) {
								// the modal is closed whether or not the challenge was passed; the confirmation below reports the outcome
								await Navigation.PopModalAsync();
								Api.Models.Stripe.Confirm.Response challengeResponse = await new StripeController().ConfirmAsync(new Api.Models.Stripe.Confirm.Request {
									Stripe = new Api.Models.Stripe.Confirm.Request.StripeHash {
										OrderId = PaymentIntent.OrderId,
										PaymentIntentToken = options.PaymentIntentToken
									}
								});
								if(challengeResponse.StatusCode == App.Platform.Api.StatusCode.Ok) {
									await DisplayAlert(Localization.CreditCardPage.CheckoutSuccessfullAlertTitle, Localization.CreditCardPage.CheckoutSuccessfullAlertText, Localization.SettingsEditBillingAddressPage.Ok);
									await Navigation.PopAsync();
									OnSuccess?.Invoke(response.Order);
								} else {
									await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.CreditCardPage.ErrorDuringServicePackageCheckout, Localization.SettingsEditBillingAddressPage.Ok);
								}
							}
						};
						// Returns right after showing the modal, so loading clears while the
						// challenge is still open.
						var command = new ModalNavigationCommand<EmptyIntent, WebViewPaymentPage>(Navigation, webViewPaymentPage);
						command.Execute(null);
						return;
					}
				}
				// if all is well we notify the user
				if(response.StatusCode == App.Platform.Api.StatusCode.Ok) {
					await DisplayAlert(Localization.EditCreditCardPage.UpdateSuccessfullAlertTitle, Localization.EditCreditCardPage.UpdateSuccessfullAlertText, Localization.EditCreditCardPage.Ok);
					// The page pops itself before OnSuccess, so the handler runs with the previous
					// page on top.
					await Navigation.PopAsync();
					OnSuccess?.Invoke(response.Order);
					return;
				}
				await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.EditCreditCardPage.ErrorDuringUpate, Localization.EditCreditCardPage.Ok);
			} catch {
				await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.EditCreditCardPage.ErrorDuringUpate, Localization.EditCreditCardPage.Ok);
			}
		}
	}
}
