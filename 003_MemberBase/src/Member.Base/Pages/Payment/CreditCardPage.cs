/*
 * Shows a checkout page where the user pays an order by card through Stripe, using either the card
 * stored on their profile or one typed into the card view. Each time the page appears it loads the
 * profile to learn whether a stored card exists. That decides whether the edit-card toolbar button
 * stays visible and whether BuyProduct creates a token from the typed-in card. BuyProduct sends
 * the order to the checkout endpoint. When the server answers that further action is needed, it
 * opens a modal web view for the 3D Secure challenge and confirms the payment once that view
 * reaches the completion address.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Controllers.Users;
using Member.Base.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.CreditCard;
using Member.Base.Api.Models.Stripe.Checkout;
using Member.Base.Commands;
using Member.Base.Payments;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Api.Network;
using App.Platform.Forms.Controls;
using App.Platform.Forms.FSS.Renderers;
using App.Platform.Forms.Pages;
using App.Platform.Commands.Navigation;
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Api.Models.Serialize.Order;
namespace Member.Base.Pages.Payment {
	[Provides(typeof(CreditCardPage))]
	public class CreditCardPage : PaymentPage {
		/// <summary>
		/// Set after the first OnAppearing, so the iOS gesture recognizer is disabled only once
		/// while the profile reload below runs on every appearance.
		/// </summary>
		bool _isInited = false;
		public Label DescriptionLabel { get; set; }
		public Button BuyButton { get; set; }
		public LoadingStackLayout BuyButtonLayout { get; set; }
		public CreditCardView CreditCardView { get; set; }
		public Button EditStoredCardButton { get; set; }
		public bool Subscribable { get; set; }
		public StackLayout StackContent { get; set; }

		/// <summary>
		/// The stored card from the user's profile, or null when there is none. A null value makes
		/// BuyProduct create a token from the typed-in card and save that card after a successful
		/// checkout.
		/// </summary>
		public Api.Models.Serialize.CreditCard.Index CreditCard { get; set; }

		protected override void SetupToolbar() {
			base.SetupToolbar();
			// Offers to replace the stored card. After the user confirms the alert,
			// EditCreditCardPage is pushed with this page's PaymentIntent and OnSuccess, so that
			// page can finish paying the same order.
			EditStoredCardButton = new Button() {
				IsVisible = true,
				StyleClass = new[] { "ToolbarLayoutEditCardButton" },
				ClassId = "EditCardButton",
				Command = new Command(async () => {
					if(await DisplayAlert(null, Localization.CreditCardPage.EditCardMessage, Localization.CreditCardPage.EditCardYes, Localization.CreditCardPage.EditCardNo)) {
						new PushNavigationCommand<EditCreditCardPage>(Navigation, (page) => {
							page.PaymentIntent = PaymentIntent;
							page.OnSuccess = OnSuccess;
						}).Execute(null);
					}
				})
			};
			// Inserted at index 0 so the button comes before the toolbar elements added by the
			// base setup.
			ToolbarElements.Insert(0, EditStoredCardButton);
		}
		protected override void SetupControls() {
			DescriptionLabel = new Label() {
				StyleClass = new[] { "ScrollViewStackLayoutLabelDescription" },
				ClassId = "Description",
				Text = Localization.CreditCardPage.Description
			};
			BuyButton = new Button() {
				StyleClass = new[] { "ScrollViewButtonBuy" },
				Text = Localization.CreditCardPage.BuyButtonText,
				ClassId = "Buy",
			};
			BuyButton.Command = new Command(BuyProductWithProgressIndicator);
			BuyButtonLayout = new LoadingStackLayout {
				ClassId = "BuyLayout",
				Children = { BuyButton }
			};
			// Once all card fields are filled, the scroll view moves to the end of StackContent so
			// the buy button comes into view. This relies on SetupLayout having made Content a
			// ScrollView.
			CreditCardView = new CreditCardView {
				CardInfoFilled = () => {
					(Content as ScrollView).ScrollToAsync(StackContent, ScrollToPosition.End, true);
				}
			};
		}

		protected override void SetupLayout() {
			StackContent = new StackLayout {
				StyleClass = new[] { "ScrollViewStackLayout" },
				Children = {
					DescriptionLabel,
					new StackLayout{
						StyleClass = new[] { "ScrollViewStackLayoutStackLayout" },
						Children = {CreditCardView},
					},
					BuyButtonLayout

				}
			};
			Content = new ScrollView {
				Content = StackContent,
			};
		}
		protected override async void OnAppearing() {
			// The buy button layout shows loading until the profile request returns and CreditCard
			// is known.
			BuyButtonLayout.IsLoading = true;
			base.OnAppearing();

			if(!_isInited) {
				IOSDisablePageGestureRecognizer();
			}
			_isInited = true;

			Api.Models.Profile.Show.Response response = await new ProfileController().ShowAsync();
			// On a failed profile request, CreditCard keeps its previous value and the billing
			// subscriptions are not set up.
			if(response.StatusCode != App.Platform.Api.StatusCode.Ok) {
				BuyButtonLayout.IsLoading = false;
				return;
			}

			BuyButtonLayout.IsLoading = false;
			CreditCard = response.User?.CreditCard;
			if(CreditCard == null) {
				EditStoredCardButton.IsVisible = false;
			}
			if(CreditCard != null) {
				// Only the last space-separated word of the card title is shown. For a title such
				// as "Visa ending 4242" the view receives "4242", and a null title gives an empty
				// string.
				CreditCardView.ShowSavedCreditCard(CreditCard.Title?.Split(' ').LastOrDefault() ?? string.Empty);
			}
			CreditCardView.InitBillingEntriesSubscriptions();
		}
		/// <summary>
		/// This is async void because it is the button command's action. Loading is shown for the
		/// whole BuyProduct call, including its alerts.
		/// </summary>
		protected async void BuyProductWithProgressIndicator() {
			IOSHideKeyboard();
			BuyButtonLayout.IsLoading = true;
			await BuyProduct();
			BuyButtonLayout.IsLoading = false;
		}
		protected async Task BuyProduct() {
			try {
				// Stays null when a stored card is used; the checkout request then identifies the
				// card by CreditCardId instead.
				string token = null;
				if(CreditCard == null) {
					string cardnumber = CreditCardView.CardNumberEntry1.Text + CreditCardView.CardNumberEntry2.Text + CreditCardView.CardNumberEntry3.Text + CreditCardView.CardNumberEntry4.Text;
					// int.Parse throws on empty or non-numeric month, year or CVC text. The outer
					// catch handles that exception and reports it as a checkout error.
					token = await Resolver.Resolve<IStripe>().CreatePaymentMethodToken(cardnumber, int.Parse(CreditCardView.CardExpirationDateMonth.Text), int.Parse(CreditCardView.CardExpirationDateYear.Text), int.Parse(CreditCardView.CardCVC.Text));
					if(token == null) {
						await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.CreditCardPage.ErrorFailedToCreateStripeToken, "Ok");
						return;
					}
				}
				// When CreditCard is null, the new token is sent and CreditCardId is null.
				// Otherwise the token is null and the stored card's id is sent.
				Response response = await new StripeController().CheckoutAsync(new Request {
					Stripe = new Request.StripeHash {
						OrderId = PaymentIntent.OrderId,
						PaymentMethodToken = token,
						CreditCardId = CreditCard?.Id
					}
				});
				BuyButtonLayout.IsLoading = false;
				// if stripe presents us with an URL that we need to open in a web view
				if(response.StatusCode != App.Platform.Api.StatusCode.Ok) {
					// Only a RequiresAction error leads to the challenge page; any other failure
					// reaches the return below without an alert. The options are read from the
					// first error in the list.
					if(response.Errors.Any(index => index.Type == Api.Models.Serialize.Error.Index.TypeEnum.RequiresAction)) {
						StripeErrorIndex.OptionsHash options = response.Errors.First().Options;
						var webViewPaymentPage = new WebViewPaymentPage {
							PaymentLayout = new Api.Models.PaymentLayout {
								RedirectUrl = options.StripeUrl
							}
						};
						// This handler runs on every navigation inside the web view and acts only
						// when the URL contains the 3D Secure completion path.
						webViewPaymentPage.WebView.Navigated += async (object sender, WebNavigatedEventArgs args) => {
							if(args.Url.Contains("hooks.stripe.com/3d_secure/complete")) {
								// the modal is closed whether or not the challenge was passed; the confirmation below reports the outcome
								await Navigation.PopModalAsync();
								// Asks the server for the outcome of the payment intent named in
								// the options. OnSuccess then receives the order from the original
								// checkout response, not from this confirmation.
								Api.Models.Stripe.Confirm.Response challengeResponse = await new StripeController().ConfirmAsync(new Api.Models.Stripe.Confirm.Request {
									Stripe = new Api.Models.Stripe.Confirm.Request.StripeHash {
										OrderId = PaymentIntent.OrderId,
										PaymentIntentToken = options.PaymentIntentToken
									}
								});
								if(challengeResponse.StatusCode == App.Platform.Api.StatusCode.Ok) {
									await DisplayAlert(Localization.CreditCardPage.CheckoutSuccessfullAlertTitle, Localization.CreditCardPage.CheckoutSuccessfullAlertText, Localization.SettingsEditBillingAddressPage.Ok);
									OnSuccess?.Invoke(response.Order);
								} else {
									await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.CreditCardPage.ErrorDuringServicePackageCheckout, Localization.SettingsEditBillingAddressPage.Ok);
								}
							}
						};
						// The page is shown modally and closed by the Navigated handler above.
						// BuyProduct therefore returns, and loading is cleared, while the
						// challenge is still open.
						var command = new ModalNavigationCommand<EmptyIntent, WebViewPaymentPage>(Navigation, webViewPaymentPage);
						command.Execute(null);
					}
					return;
				}
				// A card typed in for this purchase is saved to the profile with the same token,
				// and only after the checkout succeeded.
				if(CreditCard == null) {
					await new CreditCardsController().UpdateAsync(new Api.Models.CreditCards.Update.Request {
						Stripe = new Api.Models.CreditCards.Update.Request.StripeHash {
							Token = token
						}
					});
				}
				// if all is well we notify the user
				await DisplayAlert(Localization.CreditCardPage.CheckoutSuccessfullAlertTitle, Localization.CreditCardPage.CheckoutSuccessfullAlertText, Localization.SettingsEditBillingAddressPage.Ok);
				OnSuccess?.Invoke(response.Order);
			} catch(Exception exception) {
				await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.CreditCardPage.ErrorDuringServicePackageCheckout, Localization.SettingsEditBillingAddressPage.Ok);
			}
			return;
		}
	}
}
