/*
 * Shows one cart item as an image square beside a column. The column holds the item's name and
 * either an overview (unit price, quantity and total) or an edit panel (minus, plus and trash
 * buttons, and the quantity). Most texts come from bindings on the Index model. OnModelUpdated
 * also subscribes to the model's PropertyChanged, so that OnCartItemPropertyChanged can swap
 * panels when IsEditMode changes and rewrite the quantity and total labels when Quantity changes.
 * The border's SizeChanged handler keeps the image square and sizes both panels to the space left
 * over.
 */
namespace Member.Base.Cells
{
    using App.Platform.Api.Fields;
    using App.Platform.Forms;
    using App.Platform.Forms.Controls;
    using App.Platform.Ioc;
    using FFImageLoading.Forms;
    using Member.Base.Api.Models.Serialize.ContentProviderProduct;
    using System.ComponentModel;
    using Xamarin.Forms;

    public class CartItemCell : App.Platform.Forms.ViewCell
    {
        /// <summary>
        /// Read while the views are built, to supply the fixed caption texts.
        /// </summary>
        protected Localization Localization { get; }
        /// <summary>
        /// Holds the overview panel, which is assigned inside the initializer below and shown
        /// whenever IsEditMode is false.
        /// </summary>
        private View _regularView;
        public CartItemCell()
        {
            // Must run before the view tree below is built, since several labels read their text
            // from Localization.CartPage.
            this.Localization = Resolver.Resolve<Localization>();
            // The image source is bound to the model's LogoUrl; this ContentView around it is what
            // the size handler squares.
            var border = new ContentView
            {
                StyleClass = new[] { "CartItemCellStackLayoutBorder" },
                ClassId = "Border",
                Content = this.Bind(new CachedImage { ClassId = "ItemImage", Aspect = Aspect.AspectFill }, "LogoUrl", CachedImage.SourceProperty)
            };
            // The handler reads _editView, _regularView and View when it runs, not when it is
            // created, so it sees the fields assigned later in this constructor. Example: a border
            // 80 high becomes 80 wide, and in a 400-wide cell both panels get 400 - 80 - 30 = 290.
            border.SizeChanged += delegate
            {
                // Ignores zero heights, which would otherwise give the image no width.
                if (border.Height > 0)
                {
                    border.WidthRequest = border.Height;
                    // Both panels get the same width, so swapping them in edit mode leaves the
                    // column width unchanged; 30 more units are kept free besides the image.
                    this._editView.WidthRequest = this._regularView.WidthRequest = this.View.Width - border.WidthRequest - 30;
                }
            };
            // Outer row: the bordered image, then a column holding the bold name, the overview
            // panel and the hidden edit panel.
            this.View = new StackLayout
            {
                StyleClass = new[] { "CartItemCellStackLayout" },
                ClassId = "MainLayoutCartItemCell",
                Children =
                {
                    border,
                    new StackLayout
                    {
                        StyleClass = new[] { "CartItemCellStackLayoutStackLayout" },
                        Children =
                        {
                            this.Bind(new Label
                            {
                                ClassId = "ItemTitle",
                                FontAttributes = FontAttributes.Bold
                            }, "Name", Label.TextProperty),
                            (this._regularView = new StackLayout
                            {
                                StyleClass = new[] { "CartItemCellStackLayoutStackLayoutStackLayout" },
                                ClassId = "Overview",
                                Children =
                                {
                                    new StackLayout
                                    {
                                        StyleClass = new[]{"CartItemCellCenter"},
                                        ClassId = "Center",
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                StyleClass = new []{"CartItemCellHorizontal"},
                                                ClassId = "UnitPrice Horizontal",
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        // The caption text is fixed from Localization, while
                                                        // the value beside it binds to Price.PrettyPrice.
                                                        ClassId = "ItemUnitPriceLabel",
                                                        Text = this.Localization.CartPage.ItemUnitPrice
                                                    },
                                                    this.Bind(new Label
                                                    {
                                                        StyleClass = new[]{"CartItemCellLabelValue"},
                                                        ClassId = "ItemUnitPriceValue Value"
                                                    }, "Price.PrettyPrice", Label.TextProperty)
                                                }
                                            },
                                            new StackLayout
                                            {
                                                StyleClass = new []{"CartItemCellHorizontal"},
                                                ClassId = "Quantity Horizontal",
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        // The value label is kept in _quantity so
                                                        // OnCartItemPropertyChanged can rewrite it; Bind
                                                        // returns View, hence the cast back to Label.
                                                        ClassId = "ItemQuantityLabel",
                                                        Text = this.Localization.CartPage.ItemQuantity
                                                    },
                                                    (this._quantity = this.Bind(new Label
                                                    {
                                                        StyleClass = new[]{"CartItemCellLabelValue"},
                                                        ClassId = "ItemQuantityValue Value"
                                                    }, "Quantity", Label.TextProperty) as Label)
                                                }
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        StyleClass = new[] {"CartItemCellHorizontal"},
                                        ClassId = "Total Horizontal",
                                        Children =
                                        {
                                            new Label
                                            {
                                                // _totalPrice binds to TotalPrice and is also
                                                // rewritten directly whenever Quantity changes.
                                                ClassId = "ItemTotalPriceLabel",
                                                Text = this.Localization.CartPage.ItemTotalPrice,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            (this._totalPrice = this.Bind(new Label
                                            {
                                                StyleClass = new[]{"CartItemCellLabelValue"},
                                                ClassId = "ItemTotalPriceValue Value",
                                                FontAttributes = FontAttributes.Bold
                                            }, "TotalPrice", Label.TextProperty) as Label)
                                        }
                                    }
                                }
                            }),
                            (this._editView = new StackLayout
                            {
                                StyleClass = new[] { "CartItemCellStackLayoutStackLayoutStackLayout" },
                                IsVisible = false,
                                ClassId = "Edit",
                                Children =
                                {
                                    new StackLayout
                                    {
                                        // The three buttons below all bind to the model's
                                        // AddSubQuantityCommand and differ only by
                                        // CommandParameter: -1, +1, and int.MinValue for the trash
                                        // button.
                                        StyleClass = new[]{"CartItemCellEditButtons", "CartItemCellHorizontal", "CartItemCellCenter"},
                                        ClassId = "EditButtons Horizontal Center",
                                        Children =
                                        {
                                            this.Bind(new ExtendedButton
                                            {
                                                Text = "-",
                                                CommandParameter = -1
                                            }, "AddSubQuantityCommand", Button.CommandProperty),
                                            this.Bind(new ExtendedButton
                                            {
                                                Text = "+",
                                                CommandParameter = 1
                                            }, "AddSubQuantityCommand", Button.CommandProperty),
                                            this.Bind(new ExtendedButton
                                            {
                                                StyleClass = new[]{"CartItemCellExtendedButtonTrash"},
                                                CommandParameter = int.MinValue,
                                                ClassId = "Trash"
                                            }, "AddSubQuantityCommand", Button.CommandProperty)
                                        }
                                    },
                                    new StackLayout
                                    {
                                        StyleClass = new[] {"CartItemCellHorizontal"},
                                        ClassId = "Quantity Horizontal",
                                        Children =
                                        {
                                            new Label
                                            {
                                                // The edit panel's own bold quantity label, kept in
                                                // _editQuantity and updated together with _quantity.
                                                ClassId = "ItemQuantityLabel",
                                                Text = this.Localization.CartPage.ItemQuantity,
                                                FontAttributes = FontAttributes.Bold
                                            },
                                            (this._editQuantity = this.Bind(new Label
                                            {
                                                FontAttributes = FontAttributes.Bold
                                            }, "Quantity", Label.TextProperty) as Label)
                                        }
                                    }
                                }
                            })
                        }
                    }
                }
            };
        }

        private Label _quantity;
        private Label _editQuantity;
        private View _editView;
        private Label _totalPrice;
        /// <summary>
        /// The model this cell is currently subscribed to; null when the last model was not an
        /// Index.
        /// </summary>
        private Index _cartItem;
        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            // A cell can receive a series of models; without unsubscribing here, changes on an
            // item shown earlier would still reach this cell.
            if (this._cartItem != null)
            {
                this._cartItem.PropertyChanged -= this.OnCartItemPropertyChanged;
            }
            // A non-Index model leaves _cartItem null, so no subscription is kept and the handler
            // ignores every event.
            var cartItem = model as Index;
            this._cartItem = cartItem;
            if (cartItem != null)
            {
                cartItem.PropertyChanged += this.OnCartItemPropertyChanged;
            }
        }

        private void OnCartItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var cartItem = this._cartItem;
            // Ignores events from any object other than the current model, such as an item this
            // cell showed earlier.
            if (cartItem == null || !ReferenceEquals(sender, cartItem))
            {
                return;
            }

            // Edit mode shows exactly one of the two panels.
            if (e.PropertyName == nameof(cartItem.IsEditMode))
            {
                this._regularView.IsVisible = !cartItem.IsEditMode;
                this._editView.IsVisible = cartItem.IsEditMode;
            }

            // Writes the new quantity into both quantity labels and refreshes the total from the
            // model; other property names change nothing here.
            if (e.PropertyName == nameof(cartItem.Quantity))
            {
                this._quantity.Text = this._editQuantity.Text = cartItem.Quantity.ToString();
                this._totalPrice.Text = cartItem.TotalPrice;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Sets a binding from the given model property path to the view property and returns the
        /// same view, so the call can sit inside an initializer.
        /// </summary>
        private View Bind(View view, string propName, BindableProperty prop)
        {
            view.SetBinding(prop, propName);
            return view;
        }

        private View MakeCenter(View view)
        {
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(.5, .5, -1, -1));
            return view;
        }
    }
}
