/*
 * Shows the checkout summary: a carousel of the cart goods, the subtotal, shipping and total, the
 * user's billing and shipping addresses, and a buy button. LoadPageAsync computes the money values
 * from ShopIntent.Goods, then fetches the profile and the country list to fill the address labels.
 * It runs again whenever the page reappears, so changes made on the address editing pages pushed
 * from here show on return. The address labels are created once as fields, placed by
 * GetAddressView during layout and rewritten in place by each load. Buying passes a snapshot of
 * the goods to PurchaseHelper, whose success callback empties the cart and returns to the root
 * page.
 */
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Pages.Settings;
using PanCardView.Controls;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Api;
using App.Platform.Api.Fields;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using CarouselView = PanCardView.CarouselView;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(FinalCartPage))]
    public class FinalCartPage : BaseShopPage
    {
        /// <summary>
        /// Holds the profile from the last successful load and stays null until one succeeds.
        /// </summary>
        public Form Model { get; set; }

        public CarouselView Carousel { get; set; }

        public IndicatorsControl Indicators { get; set; }

        /// <summary>
        /// Labels are created up front, so SetupLayout can place them and LoadPageAsync can later
        /// set their text without rebuilding the layout.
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

        public Label SubTotalValue { get; set; } = new Label();

        public Label ShippingValue { get; set; } = new Label();

        public Label TotalValue { get; set; } = new Label();

        protected override void SetupControls()
        {
            base.SetupControls();
            
            Carousel = new CarouselView
            {
                ClassId = "CarouselView",
                SlideShowDuration = 4000,
                ItemTemplate = new DataTemplate(() =>
                {
                    // The template returns the cell's View because the carousel hosts views rather
                    // than list cells.
                    return new CartItemCell().View;
                }),
                HeightRequest = DeviceWidth / 2,
            };

            // UseParentAsBindingContext is turned off so that the carousel, not the parent's
            // context, remains the indicators' binding context.
            Indicators = new CustomIndicatorsControl
            {
                StyleClass = new[] { "Indicators" },
                ClassId = "Indicators",
                UseParentAsBindingContext = false,
                BindingContext = Carousel,
            };
        }

        protected override async Task LoadPageAsync()
        {
            Title = Localization.FinalCartPage.Title;

            var indices = ShopIntent.Goods;

            // 1 CardsView Items are visible, so there is no need to show indicator
            if (indices.Count <= 1 && Indicators.Parent != null)
            {
                // Removing the indicators clears their parent, so this block runs at most once.
                // Later reloads with more goods neither restore the indicators nor turn panning
                // back on.
                var parent = Indicators.Parent as Layout<View>;
                parent.Children.Remove(Indicators);
                Carousel.IsPanInteractionEnabled = false;
            }
            
            Carousel.ItemsSource = indices;

            // The subtotal sums price times quantity for each item and takes the currency code of
            // the first item, which is null for an empty cart. For items priced 10 × 2 and 5 × 1
            // it is 25.
            var subtotal = new Money
            {
                Amount = ShopIntent.Goods.Sum(x => x.Price.Amount * x.Quantity),
                CurrencyCode = ShopIntent.Goods.FirstOrDefault()?.Price.CurrencyCode
            };

            SubTotalValue.Text = subtotal.PrettyPrice;

            // Shipping sums each item's fee times its quantity but reuses the subtotal's currency
            // code. With fees of 2 and 3 on those items it is 2×2 + 3×1 = 7, which makes the total
            // 32.
            var shippingPrice = new Money
            {
                CurrencyCode = subtotal.CurrencyCode,
                Amount = ShopIntent.Goods.Sum(g => g.ShippingFee.Amount * g.Quantity)
            };
           
            ShippingValue.Text = shippingPrice.PrettyPrice;

            TotalValue.Text = new Money { Amount = shippingPrice.Amount + subtotal.Amount, CurrencyCode = subtotal.CurrencyCode }.PrettyPrice;

            // The totals are already displayed before this request. If any status other than Ok
            // comes back, they stay visible while Model and the address labels keep their earlier
            // values.
            var response = await new ProfileController().ShowAsync();

            if (response.StatusCode != StatusCode.Ok)
            {
                OnPageFailed();
                return;
            }

            Model = response.User;

            //billing address

            var countries = (await new CountriesController().IndexAsync()).Countries;

            BillingName.Text    = $"{Model.Title} {Model.Name}";
            // Address parts are joined with single spaces and only the ends are trimmed. "1 High
            // St" followed by two empty parts gives "1 High St", but an empty middle part leaves a
            // double space between the other two.
            BillingStreet.Text  = $"{Model.Address1} {Model.Address2} {Model.Address3}".Trim();
            BillingCity.Text    = Model.Town;
            BillingCode.Text    = Model.Postcode;
            // A null country list, or a CountryId with no matching entry, leaves the country label
            // text null.
            BillingCountry.Text = countries?.FirstOrDefault(c => c.Id == Model.CountryId)?.Name;

            //shipping address by default is billing
            Model.PopulateShippingAddress();
            
            var shAddress = Model.ShippingAddress;

            ShippingName.Text    = $"{shAddress.Title} {shAddress.Name}";
            ShippingStreet.Text  = $"{shAddress.Address1} {shAddress.Address2} {shAddress.Address3}".Trim();
            ShippingCity.Text    = shAddress.Town;
            ShippingCode.Text    = shAddress.Postcode;
            ShippingCountry.Text = countries?.FirstOrDefault(c => c.Id == shAddress.CountryId)?.Name;
        }

        protected override async void OnPageReappearing()
        {
            base.OnPageReappearing();
            // Reloading here recomputes the totals and fetches the profile and countries again
            // each time the page comes back into view, including after an address edit page is
            // closed.
            await LoadPageAsync().ConfigureAwait(false);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The scroll view holds the carousel, indicators, price rows and both address boxes.
            // The buy button follows it in the outer stack, so it is not part of the scrolled
            // content.
            var content = new StackLayout
            {
                Children =
                {
                    new ParentScrollView
                    {
                        Content = new StackLayout
                        {
                            ClassId = "ContentLayout",
                            Padding = 10,
                            Children =
                            {
                                Carousel,
                                Indicators,

                                new StackLayout {
                                    StyleClass = new [] { "InfoStack" },
                                    ClassId="InfoStack",
                                    Children ={
                                        new StackLayout
                                        {
                                            StyleClass = new [] { "InfoStackStackLayout" },
                                            ClassId="SubTotal Horizontal",
                                            Children =
                                            {
                                                new Label
                                                {
                                                    ClassId = "ItemUnitPriceLabel",
                                                    Text = Localization.FinalCartPage.SubTotal
                                                },
                                                SubTotalValue
                                            }
                                        },
                                        new StackLayout
                                        {
                                            StyleClass = new [] { "InfoStackStackLayout" },
                                            ClassId="Shipping Horizontal",
                                            Children =
                                            {
                                                new Label
                                                {
                                                    ClassId = "ItemQuantityLabel",
                                                    Text = Localization.FinalCartPage.Shipping
                                                },
                                                ShippingValue
                                            }
                                        },
                                        new StackLayout
                                        {
                                            StyleClass = new [] { "InfoStackStackLayout" },
                                            ClassId = "Total Horizontal",
                                            Children =
                                            {
                                                new Label
                                                {
                                                    ClassId = "ItemTotalPriceLabel",
                                                    Text = Localization.FinalCartPage.Total,
                                                    FontAttributes = FontAttributes.Bold
                                                },
                                                TotalValue
                                            }
                                        }
                                    }
                                },

                                GetAddressView(
                                    Localization.SettingsBillingPage.BillingAddress,
                                    GetGoToEditAddressPageCommand(Pages.Settings.EditBillingAddressIntentType.Billing),
                                    BillingName, BillingStreet, BillingCity, BillingCode, BillingCountry
                                ),

                                GetAddressView(
                                    Localization.SettingsBillingPage.ShippingAddress,
                                    GetGoToEditAddressPageCommand(Pages.Settings.EditBillingAddressIntentType.Shipping),
                                    ShippingName, ShippingStreet, ShippingCity, ShippingCode, ShippingCountry
                                ),
                            }
                        }
                    },
                    new ExtendedButton
                    {
                        StyleClass = new [] { "BuyButton" },
                        ClassId = "BuyButton",
                        Text = Localization.FinalCartPage.BuyButton,
                        Command = new Command(OnBuyClicked)
                    }
                }
            };

            Content = content;
        }

        protected async void OnBuyClicked()
        {
            // On success the callback clears the cart, then pops to the root through the
            // navigation of whichever page is on top of the stack.
            var helper = new PurchaseHelper
            {
                Page = this,
                SuccessCallback = async order =>
                {
                    ShopIntent.Goods.Clear();
                    await Navigation.NavigationStack.LastOrDefault().Navigation.PopToRootAsync();
                },
            };


            // ToArray copies the goods before the purchase, so clearing the collection in the
            // callback does not change the array the helper works on.
            await helper.PurchaseContentProviderProduct(ShopIntent.Goods.ToArray());
        }


        /// <summary>
        /// Leaving out the base call skips whatever toolbar setup BaseShopPage performs.
        /// </summary>
        protected override void SetupToolbar()
        {
            //No toolbar on this page
        }

        /// <summary>
        /// Builds a bordered box with a bold title followed by the given labels in order, next to
        /// an image styled by class. Tapping anywhere in the box runs the command.
        /// </summary>
        protected View GetAddressView(string title, ICommand command, params Label[] labels)
        {
            var labelsStack = new StackLayout
            {
                StyleClass = new [] { "ContentLayoutBorderViewStackLayoutStackLayout" },
                Children =
                {
                    new Label
                    {
                        StyleClass = new [] { "BorderViewLabel" },
                        Text = title,
                        FontAttributes = FontAttributes.Bold,
                    },
                }
            };

            // Each label's style class is replaced, not appended to, and the label becomes a child
            // of this stack. A label instance can therefore belong to only one address view.
            labels.ForEach(x =>
            {
                x.StyleClass = new [] { "BorderViewLabel" };
                labelsStack.Children.Add(x);
            });

            var borderView = new ContentView
            {
                StyleClass = new [] { "ContentLayoutBorderView" },
                ClassId = "BorderView",
                Content = new StackLayout
                {
                    StyleClass = new [] { "ContentLayoutBorderViewStackLayout" },
                    Children =
                    {
                        labelsStack,
                        new Image {
                            StyleClass = new [] { "ContentLayoutBorderViewImage" },
                        },
                    }
                }
            };

            borderView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = command
            });

            return borderView;
        }

        /// <summary>
        /// Pushes the settings address editor with an intent that carries the given type, Billing
        /// or Shipping, matching the box that was tapped.
        /// </summary>
        ICommand GetGoToEditAddressPageCommand(Member.Base.Pages.Settings.EditBillingAddressIntentType type)
        {
            return new PushNavigationCommand<SettingsEditBillingAddressPage>(Navigation,
                        page => page.SetIntent(new EditBillingAddressIntent
                        {
                            Type = type,
                        })
                    );
        }
    }
}
