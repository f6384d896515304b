/*
 * Lists shop categories as a grid of rows and adds a cart button with a count badge to the
 * toolbar. Every instance shares the static ShopIntent, and its Goods collection is the cart. The
 * badge text is the number of goods, and tapping the button opens CartPage with that intent once
 * the cart holds anything. While the page is visible, each newly added item has its Quantity set
 * to 1.
 */
using App.Platform.Forms.Controls;
using Member.Base.Cells;
using Member.Base.Commands;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Member.Base.Pages.Shop
{
    public class BaseShopPage : AsyncStarredListViewPageWithIntent<App.Platform.Forms.Pages.EmptyIntent, ShopCategoryCell>
    {
        /// <summary>
        /// Static, so every shop page and the cart page it opens work on the same selection and the
        /// same Goods list.
        /// </summary>
        public static ShopIntent ShopIntent { get; } = new ShopIntent();

        protected Label CartLabel { get; set; } = new Label();
        protected TintImage CartImage { get; set; } = new TintImage();

        protected int ColumnsInCell
        {
            get
            {
                // Each row holds this many categories side by side: 3 on a tablet, 2 elsewhere.
                return (Device.Idiom == TargetIdiom.Tablet) ? 3 : 2;
            }
        }

        protected double DeviceWidth
        {
            get
            {
                // Pixel width divided by density gives the device-independent units that layout
                // uses; for example, 1080 px at density 3 is 360.
                return DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            }
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            this.ListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ShopCategoryCell(this.ColumnsInCell);
            });

            var width = this.DeviceWidth / this.ColumnsInCell;
            // Row height equals one column's width, so cells come out square: 360 / 2 = 180 on
            // that phone. The int cast drops any fraction.
            this.ListView.RowHeight = (int)width;

            this.ListView.ItemSelected += (sender, e) =>
            {
                // Clearing the selection at once keeps rows from staying highlighted and lets the
                // same row raise ItemSelected again on the next tap.
                this.ListView.SelectedItem = null;
            };
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            var cartLayout = new Xamarin.Forms.AbsoluteLayout()
            {
                StyleClass = new System.Collections.Generic.List<string>() { "ToolbarLayoutCartButton" },
                ClassId = "CartButton",
                GestureRecognizers =
                {
                    new TapGestureRecognizer()
                    {
                        Command = new Command(OnCartClicked)
                    }
                }
            };

            this.CartLabel.StyleClass = new System.Collections.Generic.List<string>() { "ToolbarLayoutCartButtonLabel" };

            // Image and label both span the whole layout through proportional bounds (0,0,1,1 with
            // all flags), so the count is drawn on top of the icon.
            cartLayout.Children.Add
            (
                 this.CartImage,
                 new Xamarin.Forms.Rectangle(0, 0, 1, 1),
                 Xamarin.Forms.AbsoluteLayoutFlags.All
            );
            cartLayout.Children.Add
            (
                 this.CartLabel,
                 new Xamarin.Forms.Rectangle(0, 0, 1, 1),
                 Xamarin.Forms.AbsoluteLayoutFlags.All
            );
            this.CartLabel.TranslationY = 2;
            this.ToolbarElements.Add(cartLayout);

            this.CartLabel.PropertyChanged += (sender, e) => 
            {
                if (e.PropertyName == "Text") 
                {
                    // An empty or whitespace label means an empty cart, so the icon falls back to
                    // its plain style; any count switches it to the Active style.
                    this.CartImage.ClassId = string.IsNullOrWhiteSpace(this.CartLabel.Text) ? null : "Active";
                    this.CartImage.StyleClass = new System.Collections.Generic.List<string>() { string.IsNullOrWhiteSpace(this.CartLabel.Text) 
                        ? "ToolbarLayoutCartButtonTintImage" : "ToolbarLayoutCartButtonTintImageActive" };
                }
            };
        }

        protected virtual void OnCartClicked() 
        {
            if (!ShopIntent.Goods.Any()) 
            {
                return;
            }

            var command = new PushNavigationCommand<CartPage>(Navigation, (p) => {
                p.SetIntent(ShopIntent);
            });
            if (command != null) 
            {
                command.Execute(null);
            }
        }

        public override void UpdateView()
        {
            base.UpdateView();
            UpdateCartLabel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            UpdateCartLabel();

            // Subscribed here and removed in OnDisappearing, so only the visible page reacts and
            // the static collection keeps no handler of a page that is off screen.
            ShopIntent.Goods.CollectionChanged += OnGoodsChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ShopIntent.Goods.CollectionChanged -= OnGoodsChanged;
        }

        protected virtual void OnGoodsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset events carry null NewItems and are ignored.
            if (e.NewItems == null)
            {
                return;
            }
            foreach (var item in e.NewItems)
            {
                var g = (Api.Models.Serialize.ContentProviderProduct.Index)item;
                g.Quantity = 1;
            }
        }

        protected void UpdateCartLabel() 
        {
            // Zero items leaves the label empty rather than showing 0, which also returns the icon
            // to its plain style.
            this.CartLabel.Text = ShopIntent.Goods.Count > 0 ? ShopIntent.Goods.Count.ToString() : string.Empty;
        }
    }
}
