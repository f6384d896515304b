/*
 * Shows one shop product from the shared `ShopIntent`: its name, price, description and an image
 * carousel, with an add-to-cart strip pinned to the bottom. The setup overrides build the controls
 * and layout first. `LoadPageAsync` then fills them from `ShopIntent.SelectedItem` and
 * `SelectedCategory`. Adding to the cart appends the item to `ShopIntent.Goods` and then disables
 * the button strip. Tapping the toolbar star flips the item's `Starred` flag and sends the new
 * value through `StarsController`.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using PanCardView;
using PanCardView.Controls;
using FFImageLoading.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Models.ContentProviderProducts.Index;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.Api.Controllers.Tags;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(ShopProductDetailPage))]
    public class ShopProductDetailPage : BaseShopPage
    {
        /// <summary>
        /// Assigned only in `SetupLayout`. `LoadPageAsync` and `OnAddToCartClicked` set its
        /// `InputTransparent`, so the layout must be built before either of them runs.
        /// </summary>
        StackLayout ButtonLayout;

        Label NameLabel { get; set; } = new Label { ClassId = "Name" };
        Label PriceLabel { get; set; } = new Label { ClassId = "Price" };
        Label DescriptionLabel { get; set; } = new Label { ClassId = "Description" };
        Label DescriptionValueLabel { get; set; } = new Label { ClassId = "DescriptionValue" };
        ExtendedButton AddToCartButton { get; set; } = new ExtendedButton { ClassId = "AddToCart" };

        protected override void SetupControls()
        {
            base.SetupControls();
            DescriptionLabel.Text = Localization.ShopProductDetailPage.DescriptionLabel;
            AddToCartButton.Text = Localization.ShopProductDetailPage.AddToCartButton;
            // The text set here is replaced with the "added" text once the item is in the cart.
            AddToCartButton.Command = new Command(OnAddToCartClicked);
        }

        /// <summary>
        /// Starts with an indicators control as a child. `LoadPageAsync` removes it when there is
        /// at most one image.
        /// </summary>
        CardsView Carousel { get; set; } = new CarouselView { Children = { new IndicatorsControl() } };

        protected override void SetupLayout()
        {
            AbsoluteLayout layout = new AbsoluteLayout();
            // The scroll view fills the whole absolute layout. Its 65-unit bottom margin leaves
            // room for the 60-unit button strip, so the last text is not hidden behind it.
            layout.Children.Add(
                new ParentScrollView()
                {
                    Margin = new Thickness(0, 0, 0, 65),
                    Content = new StackLayout()
                    {
                        StyleClass = new[] { "MainContent" },
                        ClassId = "MainContent",
                        Children =
                        {
                            NameLabel,
                            PriceLabel,

                            Carousel,

                            DescriptionLabel,
                            DescriptionValueLabel
                        }
                    }
                },
                new Rectangle(0, 0, 1, 1),
                AbsoluteLayoutFlags.All);

            ButtonLayout = new StackLayout()
            {
                StyleClass = new[] { "ButtonLayout" },
                ClassId = "ButtonLayout",
                Children =
                {
                    AddToCartButton
                }
            };

            // With these flags, x=0 and y=1 are proportional, which places the strip at the bottom
            // edge. Width 1 is proportional, so the strip spans the full width. Height 60 stays
            // absolute.
            layout.Children.Add(ButtonLayout,
                new Rectangle(0, 1, 1, 60),
                AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            Content = layout;
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            ToolbarStarButton.Command = new Command(OnStarClicked);
        }

        /// <summary>
        /// Keeps the carousel almost square, sized to the page width. For example, a width of 390
        /// gives a carousel 360 wide and 400 tall.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Zero or negative sizes are skipped, so they never produce negative size requests.
            if (width > 0 && height > 0)
            {
                width = width - 30;
                Carousel.WidthRequest = width;
                Carousel.HeightRequest = width + 40;
            }
        }

        protected override System.Threading.Tasks.Task LoadPageAsync()
        {
            Title = ShopIntent.SelectedCategory.Name;
            NameLabel.Text = ShopIntent.SelectedItem.Name;
            PriceLabel.Text = ShopIntent.SelectedItem.Price.PrettyPrice;
            DescriptionValueLabel.Text = ShopIntent.SelectedItem.Description;
            var items = ShopIntent.SelectedItem.LogoUrls;

            // With one image or none there is nothing to page through. The indicator is removed
            // and swiping is turned off.
            if (items.Count <= 1)
            {
                Carousel.Children.Remove(Carousel.Children.First(x => x is PanCardView.Controls.IndicatorsControl));
                Carousel.IsPanInteractionEnabled = false;
            }

            Carousel.ItemsSource = items;

            // A product counts as in the cart when any cart entry has the same `Id`. In that case
            // the button is shown as already added and no longer takes taps.
            var itemInCart = ShopIntent.Goods.Any(x => x.Id == ShopIntent.SelectedItem.Id);

            if (itemInCart)
            {
                AddToCartButton.Text = Localization.ShopProductDetailPage.AddedToCart;
                ButtonLayout.InputTransparent = true;
            }

            return base.LoadPageAsync();
        }

        void OnAddToCartClicked()
        {
            // The same `Id` check as in `LoadPageAsync`, so repeated taps never add a duplicate
            // entry.
            var itemInCart = ShopIntent.Goods.Any(x => x.Id == ShopIntent.SelectedItem.Id);

            if (itemInCart)
                return;

            ShopIntent.Goods.Add(ShopIntent.SelectedItem);
            // Called after the add, so the label reflects the new cart contents.
            UpdateCartLabel();
            AddToCartButton.Text = Localization.ShopProductDetailPage.AddedToCart;
            ButtonLayout.InputTransparent = true;
        }

        async void OnStarClicked()
        {
            var item = ShopIntent.SelectedItem;
            // The flag is flipped on the shared item first, so the product list sees the new
            // state. The server call then sends that value.
            item.Starred = !item.Starred;
            var controller = new StarsController();
            await controller.StarContentProviderProduct(item.Id, item.Starred).ConfigureAwait(false);
        }

    }
}
