/*
 * Reuses the billing-address editor as a checkout step and adds a button that moves the purchase
 * on. When the intent type is `Billing`, the button switches to another instance of this page with
 * a `Shipping` intent. When it is `Shipping`, the button switches to `FinalCartPage`. This way
 * billing and then shipping addresses are collected before the final cart.
 */
using System;
using Member.Base.Commands;
using Member.Base.Pages.Settings;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using App.Platform.Ioc;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(ShopSelectBillingAddressPage))]
    public class ShopSelectBillingAddressPage : SettingsEditBillingAddressPage
    {
        public ExtendedButton ProceedPurchaseButton { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            ProceedPurchaseButton = new ExtendedButton
            {
                Text = Localization.CartPage.ProceedAndPurchase,
                Command = new Command(() =>
                {
                    // Both checks read `Intent.Type`, so the flow goes Billing, then Shipping,
                    // then the final cart.
                    if (Intent.Type == EditBillingAddressIntentType.Billing)
                    {
                        var navigationCommand = new SwitchNavigationCommand<ShopSelectBillingAddressPage>(Navigation,
                            (p) => p.SetIntent(new EditBillingAddressIntent
                            { Type = EditBillingAddressIntentType.Shipping }), false);

                        navigationCommand.Execute(null);
                    }

                    if (Intent.Type == EditBillingAddressIntentType.Shipping)
                    {
                        var navigationCommand = new SwitchNavigationCommand<FinalCartPage>(Navigation,
                            (p) => p.SetIntent(new App.Platform.Forms.Pages.EmptyIntent()), false);

                        navigationCommand.Execute(null);
                    }
                })
            };
        }

        /// <summary>
        /// Relies on `SetupControls` having created the button first. It also relies on the base
        /// content being a `StackLayout`; otherwise the `as` cast yields null and the `Add` call
        /// throws.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();
            (Content as StackLayout).Children.Add(ProceedPurchaseButton);
        }
    }
}
