/*
 * Shows one payment transaction as three stacked labels: product name, quantity and total.
 * OnModelUpdated fills them from a PaymentTransaction.Money model, and OnTapped opens a receipt
 * preview when that model carries a receipt URL. Localized captions come from a Localization
 * instance resolved on first use.
 */
using App.Platform.Api.Fields;
using App.Platform.Commands.Navigation;
using App.Platform.Forms;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize;
using Xamarin.Forms;
using System;
using PaymentTransaction = Member.Base.Api.Models.Serialize.PaymentTransaction;

namespace Member.Base.Cells
{
    [Provides(typeof (TransactionCell))]
    public class TransactionCell : App.Platform.Forms.ViewCell
    {
        private Localization _localization;
        /// <summary>
        /// Resolved from the container on first access and reused afterwards.
        /// </summary>
        public Localization Localization => _localization ?? (_localization = Resolver.Resolve<Localization>());
        public Label Name { get; }
        public Label Quantity { get; }
        public Label Total { get; }

        /// <summary>
        /// The labels are created in the constructor, so the getter-only properties exist before
        /// any model arrives.
        /// </summary>
        public TransactionCell()
        {
            Name = new Label
            {
                StyleClass = new[]{"TransactionCellStackLayoutLabel"},
            };
            Quantity = new Label
            {
                StyleClass = new[]{"TransactionCellStackLayoutLabel"},
            };
            Total = new Label
            {
                StyleClass = new[]{"TransactionCellStackLayoutLabel"},
            };

            var stackLayout = new StackLayout()
            {
                StyleClass = new[]{"TransactionCellStackLayout"},
                Children =
                {
                    Name,
                    Quantity,
                    Total
                }
            };
            View = stackLayout;
        }

        protected override void OnTapped()
        {
            base.OnTapped();
            // The model is read back from BindingContext; tapping a row without a receipt URL does
            // nothing beyond the base handling.
            PaymentTransaction.Money money = BindingContext as PaymentTransaction.Money;

            if (money?.ReceiptUrl != null)
            {
                // Walks up the parent chain to the nearest ContentPage, whose Navigation opens the
                // preview; if no page is found, nothing opens.
                for (Element el = Parent; el != null; el = el.Parent)
                {
                    if (el is ContentPage page)
                    {
                        // PDF sharing is always allowed here, independent of the AllowPDFSharing
                        // setting in Configuration.
                        new NavigationCommand<PreviewPageIntent, PreviewPage>(page.Navigation).Execute(new PreviewPageIntent() 
                        {
                            Title = Localization.TransactionsHistoryPage.ReceiptTitle, 
                            AllowPDFSharing = true,
                            Url = money.ReceiptUrl
                        });
                        return;
                    }
                }
            }
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            PaymentTransaction.Money money = model as PaymentTransaction.Money;

            Name.Text = UIConfig.ToUpperIfConfigured(money.ProductName);
            Quantity.Text = string.Format("{0} {1}", Localization.TransactionsHistoryPage.Quantity, money.Quantity);
            // The total is shown without its sign, so an amount of -12.50 prints as 12.50 in the
            // same currency, formatted by PrettyPrice.
            var prettyMoney = new Money()
            {
                CurrencyCode = money.Total.CurrencyCode,
                Amount = Math.Abs(money.Total.Amount)
            };

            Total.Text = Localization.TransactionsHistoryPage.Total + " " + prettyMoney?.PrettyPrice;
        }
    }
}
