/*
 * Shows the cart goods in a list with a footer pinned to the bottom that holds an edit toggle and
 * a proceed button. LoadPageAsync binds the list to ShopIntent.Goods. OnGoodsChanged closes the
 * page once that collection is empty and otherwise refreshes the cart label. The edit toggle sets
 * IsEditMode on every bound product and reads the current mode from its own text.
 */
using Member.Base.Cells;
using Member.Base.Commands;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;
using ContentProviderProduct = Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Xamarin.Forms;

namespace Member.Base.Pages.Shop
{

    [Provides(typeof(CartPage))]
    public class CartPage : BaseShopPage
    {
        public ExtendedButton EditModeButton { get; set; }

        public ExtendedButton ProceedToPurchaseButton { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            EditModeButton = new ExtendedButton
            {
                StyleClass = new[] { "FooterLayoutExtendedButton" },
                ClassId = "EditModeButton",
                Text = Localization.CartPage.EditMode,
            };

            // Proceeding pushes the billing address selection page with an intent of type Billing.
            ProceedToPurchaseButton = new ExtendedButton {
                StyleClass = new [] { "FooterLayoutExtendedButton" },
                ClassId = "ProceedToPurchaseButton",
                Text = Localization.CartPage.ProceedAndPurchase,
                Command = new PushNavigationCommand<ShopSelectBillingAddressPage>(Navigation,
                    page => page.SetIntent(new Pages.Settings.EditBillingAddressIntent
                    {
                        Type = Pages.Settings.EditBillingAddressIntentType.Billing,
                    })
                ),
            };

            ListView.ItemTemplate = new DataTemplate(typeof(CartItemCell));
            // Rows are half the device width, truncated to an int: a width of 375 gives 187.
            ListView.RowHeight = (int) (DeviceWidth / 2);

            Title = Localization.CartPage.Title;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var stackLayout = new AbsoluteLayout { };

            EditModeButton.Command = new Command(OnEditClicked);
            
            // The list fills the whole absolute layout, because the proportional flags apply to
            // all four rectangle values.
            stackLayout.Children.Add(
                ListView,
                new Rectangle(0, 0, 1, 1),
                AbsoluteLayoutFlags.All
            );

            // The bottom margin equals the 130-unit footer height, so the last rows are not hidden
            // behind the footer.
            ListView.Margin = new Thickness(0, 0, 0, 130);

            // A proportional Y of 1 with an absolute height of 130 pins the footer to the bottom
            // edge at full width.
            stackLayout.Children.Add(
                new StackLayout {
                    StyleClass = new[] { "FooterLayout" },
                    ClassId = "FooterLayout",
                    Children = {
                        EditModeButton,
                        ProceedToPurchaseButton
                    }
                },
                new Rectangle(0, 1, 1, 130), AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional
            );

            Content = stackLayout;
        }

        protected override Task LoadPageAsync()
        {
            ListView.ItemsSource = ShopIntent.Goods;
            return base.LoadPageAsync();
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            // Clears the star button's command after the base toolbar setup, so tapping it runs
            // nothing on this page.
            ToolbarStarButton.Command = null;
        }

        protected override void OnCartClicked()
        {
           // Don't do anything
        }

        protected override async void OnGoodsChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            base.OnGoodsChanged(sender, e);

            // When the last item leaves the cart, the page pops itself instead of showing an empty
            // list.
            if (!ShopIntent.Goods.Any())
            {
                await Navigation.PopAsync();
                return;
            }

            UpdateCartLabel();
        }

        private void OnEditClicked()
        {
            // The mode is read from the button text. Any text other than the overview label means
            // edit mode is off, so the first tap, on the edit label, turns edit mode on and
            // switches the text to the overview label.
            var turnOnEditMode = EditModeButton.Text != Localization.CartPage.OverviewMode;

            // Every item in the bound source must be a ContentProviderProduct.Index, because Cast
            // throws on any other type.
            foreach (var item in ListView.ItemsSource.Cast<ContentProviderProduct.Index>())
                item.IsEditMode = turnOnEditMode;

            EditModeButton.Text = turnOnEditMode
                ? Localization.CartPage.OverviewMode
                : Localization.CartPage.EditMode;
        }
    }
}
