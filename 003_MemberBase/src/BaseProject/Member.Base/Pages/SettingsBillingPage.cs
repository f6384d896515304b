/*
 * Shows and edits the member's payment settings. LoadPageAsync fetches the profile and the country
 * list, then fills the card view and the billing and shipping address labels; it runs again each
 * time the page reappears. SetupLayout puts the card view and two tappable address blocks, built
 * by GetAddressView, inside a scroll view, with a fixed transactions-history button below. The
 * toolbar Save reads the card entries, turns them into a payment token through the resolved
 * IStripe service, sends that token to the credit card update endpoint and reports the outcome in
 * an alert. Address edits happen on a separate page, opened with an intent that says which address
 * to edit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.CreditCards.Update;
using Member.Base.Api.Models.Profile.Show;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Payments;
using Member.Base.Resources;
using Member.Base.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsBillingPage))]
    public class SettingsBillingPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        /// <summary>
        /// Static, so one value is shared by every instance of this page rather than held per page.
        /// </summary>
        public static bool IsAvailable { get; set; } = true;

        /// <summary>
        /// Set while Save runs, so extra taps on the toolbar button return at once instead of
        /// starting a second token request. Save clears it in its finally block.
        /// </summary>
        private bool _isLoading;

        public CreditCardView CreditCardView { get; } = new CreditCardView();

        /// <summary>
        /// Profile from the last successful load. When a load fails it keeps its previous value.
        /// </summary>
        public Api.Models.Serialize.Profile.Form Model { get; set; }

        /// <summary>
        /// The label instances are created once and refilled on every load, so the views built in
        /// SetupLayout show current text without being rebuilt.
        /// </summary>
        public Label BillingName { get; set; } = new Label();
        public Label BillingStreet { get; set; } = new Label();
        public Label BillingCity { get; set; } = new Label();
        public Label BillingCode { get; set; } = new Label();
        public Label BillingCountry { get; set; } = new Label();

        public Label ShippingName { get; set; } = new Label();
        public Label ShippingStreet { get; set; } = new Label();
        public Label ShippingCity { get; set; } = new Label();
        public Label ShippingCode { get; set; } = new Label();
        public Label ShippingCountry { get; set; } = new Label();

        /// <summary>
        /// Joins the four card-number entries in order: "1234", "5678", "9012", "3456" give
        /// "1234567890123456". An entry whose Text is null adds nothing, so the result can be
        /// shorter than sixteen digits.
        /// </summary>
        protected string CardNumber => CreditCardView.CardNumberEntry1.Text + CreditCardView.CardNumberEntry2.Text + CreditCardView.CardNumberEntry3.Text + CreditCardView.CardNumberEntry4.Text;

        protected override async Task LoadPageAsync()
        {
            Title = Localization.SettingsBillingPage.Title;

            var response = await new ProfileController().ShowAsync();
            // A non-Ok profile response ends the load through OnPageFailed before Model or any
            // label is touched, so the labels keep the text from the previous load.
            if (response.StatusCode != StatusCode.Ok)
            {
                OnPageFailed();
                return;
            }

            Model = response.User;

            // Only a saved card puts the card view into its saved state. The last space-separated
            // word of the card title is passed on, so "Card ending 4242" passes "4242", and a null
            // title passes an empty string.
            if (Model.CreditCard != null)
                CreditCardView.ShowSavedCreditCard(Model.CreditCard.Title?.Split(' ').LastOrDefault() ?? string.Empty);

            var countriesResponse = await new CountriesController().IndexAsync();
            // The country list is used only to turn a CountryId into a display name. A null list,
            // or an id with no match, leaves the country label's text null.
            var countries = countriesResponse.Countries;

            //loading billing address
            BillingName.Text = $"{Model.Title} {Model.Name}".Trim();
            // Trim strips only the ends, so empty outer parts vanish but an empty middle part
            // leaves two spaces. For example, "1 High St", "", "Flat 2" give "1 High St  Flat 2".
            BillingStreet.Text = $"{Model.Address1} {Model.Address2} {Model.Address3}".Trim();
            BillingCity.Text = Model.Town;
            BillingCode.Text = Model.Postcode;
            BillingCountry.Text = (countries?.FirstOrDefault(c => c.Id == Model.CountryId))?.Name;

            //loading shipping address
            Model.PopulateShippingAddress();
            // ShippingAddress is read only after PopulateShippingAddress has been called on the
            // same model.
            var shAddress = Model.ShippingAddress;
            ShippingName.Text = $"{shAddress.Title} {shAddress.Name}".Trim();
            ShippingStreet.Text = $"{shAddress.Address1} {shAddress.Address2} {shAddress.Address3}".Trim();
            ShippingCity.Text = shAddress.Town;
            ShippingCode.Text = shAddress.Postcode;
            ShippingCountry.Text = (countries?.FirstOrDefault(c => c.Id == shAddress.CountryId))?.Name;

            // Runs at the end of every load, including each reload from OnPageReappearing, after
            // the saved card has been shown.
            CreditCardView.InitBillingEntriesSubscriptions();
        }

        /// <summary>
        /// Reloads the whole page on return from another page, such as the address edit page, so
        /// edited addresses show up.
        /// </summary>
        protected override async void OnPageReappearing()
        {
            base.OnPageReappearing();
            await LoadPageAsync().ConfigureAwait(false);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The button stack sits outside the ScrollView, so the transactions button stays at
            // the bottom while the card and addresses scroll.
            Content = new StackLayout
            {
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            StyleClass = new[] {"ContentLayout"},
                            ClassId = "ContentLayout",
                            Children =
                            {
                                new StackLayout
                                {
                                    StyleClass = new[] {"ContentLayoutCreditCardLayout"},
                                    ClassId = "CreditCardLayout",
                                    Children =
                                    {
                                        CreditCardView
                                    }
                                },

                                GetAddressView(Localization.SettingsBillingPage.BillingAddress, GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Billing), BillingName, BillingStreet, BillingCity, BillingCode, BillingCountry),

                                GetAddressView(Localization.SettingsBillingPage.ShippingAddress, GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Shipping), ShippingName, ShippingStreet, ShippingCity, ShippingCode, ShippingCountry)
                            }
                        }
                    },
                    new StackLayout
                    {
                        StyleClass = new[] {"BottomButtonLayout"},
                        ClassId = "BottomButtonLayout",
                        Children =
                        {
                            new ExtendedButton
                            {
                                StyleClass = new[] {"BottomButtonLayoutExtendedButton"},
                                Text = Localization.SettingsBillingPage.AllTransactionsButton,
                                Command = new PushNavigationCommand<TransactionsHistoryPage>(Navigation, p => p.SetIntent(new EmptyIntent()))
                            }
                        }
                    }
                }
            };

        }

        /// <summary>
        /// Builds one bordered address block: a bold title label followed by the given labels in
        /// argument order. A tap on the block runs the command.
        /// </summary>
        protected View GetAddressView(string title, ICommand command, params Label[] labels)
        {
            var labelsStack = new StackLayout
            {
                StyleClass = new[] { "ContentLayoutBorderViewStackLayoutStackLayout" },
                Children =
                {
                    new Label
                    {
                        Text = title,
                        FontAttributes = FontAttributes.Bold,
                    },
                }
            };

            labels.ForEach(x => labelsStack.Children.Add(x));

            var borderView = new ContentView
            {
                StyleClass = new[] { "ContentLayoutBorderView" },
                ClassId = "BorderView",
                Content = new StackLayout
                {
                    StyleClass = new[] { "ContentLayoutBorderViewStackLayout" },
                    Children =
                    {
                        labelsStack,
                        new Image
                        {
                            StyleClass = new[] { "ContentLayoutBorderViewImage" },
                        }
                    }
                }
            };

            // The recognizer sits on the outer ContentView, so a tap anywhere in the block, labels
            // included, runs the command.
            borderView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = command
            });

            return borderView;
        }

        protected override void SetupToolbar()
        {
            ToolbarElements.Add(new Button
            {
                StyleClass = new[] { "ToolbarLayoutButtonToolbarRectangleButton" },
                ClassId = "ToolbarRectangleButton",
                Command = new Command(Save),
                Text = Localization.SettingsProfilePage.SaveButtonText
            });
        }

        /// <summary>
        /// Async void because it is the action of the toolbar Command; nothing awaits it, so every
        /// failure is handled inside.
        /// </summary>
        protected async void Save()
        {
            try
            {
                if (_isLoading)
                {
                    return;
                }

                _isLoading = true;
                // An empty or non-numeric expiry month, year or CVC makes int.Parse throw. The
                // catch then shows the generic update error.
                var stripe = Resolver.Resolve<IStripe>();
                var response = await stripe.CreatePaymentMethodToken(CardNumber,
                    int.Parse(CreditCardView.CardExpirationDateMonth.Text),
                    int.Parse(CreditCardView.CardExpirationDateYear.Text),
                    int.Parse(CreditCardView.CardCVC.Text));

                // A null token means no token was created. The method returns here, and the
                // finally block still clears _isLoading.
                if (response == null)
                {
                    await DisplayAlert(null, Localization.CreditCardPage.ErrorFailedToCreateStripeToken, Localization.EditCreditCardPage.Ok);
                    return;
                }

                // Only the token is sent to the update endpoint, not the card number. An Ok status
                // picks the success text; any other status picks the error text.
                var result = (await new CreditCardsController().UpdateAsync(
                    new Api.Models.CreditCards.Update.Request()
                    {
                        Stripe = new Api.Models.CreditCards.Update.Request.StripeHash
                        {
                            Token = response
                        }
                    }
                    )).StatusCode == StatusCode.Ok
                    ? Localization.EditCreditCardPage.UpdateSuccessfullAlertText
                    : Localization.EditCreditCardPage.ErrorDuringUpate;

                await DisplayAlert(null, result, Localization.EditCreditCardPage.Ok);
            }
            catch(Exception e)
            {
                await DisplayAlert(null, Localization.EditCreditCardPage.ErrorDuringUpate, Localization.EditCreditCardPage.Ok);
            }
            finally
            {
                // Runs on every exit path, including the early returns and exceptions, so the Save
                // button works again after a failure.
                _isLoading = false;
            }
            
        }

        /// <summary>
        /// One edit page serves both addresses, and the intent's Type tells it which one to edit.
        /// </summary>
        protected ICommand GetGoToEditAddressPageCommand(EditBillingAddressIntentType type) =>
            new PushNavigationCommand<SettingsEditBillingAddressPage>(Navigation, p => p.SetIntent(new EditBillingAddressIntent() { Type = type }));
    }
}
