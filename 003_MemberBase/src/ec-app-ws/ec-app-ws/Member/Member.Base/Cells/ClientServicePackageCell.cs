/*
 * Shows a client's service package as two columns: the name above the remaining credits, and the
 * price above an optional expiry date. OnModelUpdated works out the price as the package's custom
 * price minus the client's discount. It then fills the credits pattern and shows the expiry only
 * when one is set. Paused packages get the "Full" style.
 */
namespace Member.Base.Cells
{
    using App.Platform;
    using App.Platform.Api;
    using App.Platform.Api.Fields;
    using App.Platform.Forms;
    using App.Platform.Ioc;
    using App.Platform.Utils;
    using Member.Base.Api;
    using Member.Base.Api.Models.Serialize.ClientServicePackage;
    using Xamarin.Forms;

    [Provides(typeof(ClientServicePackageCell))]
    public class ClientServicePackageCell : App.Platform.Forms.ViewCell
    {
        /// <summary>
        /// Resolved when the cell is created; supplies the text patterns, the free-price text and
        /// the culture used for dates.
        /// </summary>
        private readonly Localization _localization = Resolver.Resolve<Localization>();
        public Label PriceLabel { get; set; }
        public Label CreditsLabel { get; set; }
        public Label ExpiresLabel { get; set; }

        protected override void SetupUI()
        {
            this.NameLabel = new Label
            {
                StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayoutLabelName"},
                ClassId = "Name"
            };

            this.PriceLabel = new Label
            {
                StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayoutLabelPrice"},
                ClassId = "Price"
            };

            this.CreditsLabel = new Label
            {
                StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayoutLabelCredits"},
                ClassId = "Credits"
            };

            this.ExpiresLabel = new Label
            {
                StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayoutLabelExpires"},
                ClassId = "Expires"
            };

            // Each inner column pairs a top and a bottom label: name with credits, and price with
            // expiry.
            this.View = new StackLayout
            {
                StyleClass = new[] {"ClientServicePackageCellStackLayout"},
                Children =
                {
                    new StackLayout
                    {
                        StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayout"},
                        Children = {this.NameLabel, this.CreditsLabel}
                    },
                    new StackLayout
                    {
                        StyleClass = new[] {"ClientServicePackageCellStackLayoutStackLayout"},
                        Children = {this.PriceLabel, this.ExpiresLabel}
                    }
                }
            };
        }

        protected override void OnModelUpdated(object model)
        {
            var clientServicePackage = model as Index;
            this.NameLabel.Text = UIConfig.ToUpperIfConfigured(clientServicePackage.ServicePackage.Name);

            // A missing custom price or discount counts as 0, and the currency comes from the
            // custom price only. Example: a price of 50 with a discount of 10 gives 40, while a
            // discount of 10 on a price of 10 gives 0.
            var price = new Money
            {
                Amount = (clientServicePackage.ServicePackage.CustomPrice?.Amount ?? 0) -
                         (clientServicePackage.CostDiscount?.Amount ?? 0),
                CurrencyCode = clientServicePackage.ServicePackage.CustomPrice?.CurrencyCode
            };

            // Zero or negative amounts show the localized free text instead of a price.
            this.PriceLabel.Text = price.Amount > 0
                ? price.PrettyPrice
                : this._localization.ClientServicePackagesPage.Free;

            // The pattern receives used, remaining and total credits in that order; 3 used out of
            // 10 gives 3, 7 and 10.
            this.CreditsLabel.Text = UIConfig.ToUpperIfConfigured(string.Format(
                this._localization.ClientServicePackagesPage
                    .RemainingPattern,
                clientServicePackage.UsedCredits,
                (clientServicePackage.TotalCredits - clientServicePackage.UsedCredits),
                clientServicePackage.TotalCredits));

            // Converts the date to local time, then formats it as day/month/two-digit year in the
            // localization culture; without a date the label is hidden.
            if(clientServicePackage.ExpiresAt.HasValue)
            {
                this.ExpiresLabel.IsVisible = true;
                this.ExpiresLabel.Text =
                    string.Format(this._localization.ClientServicePackagesPage.ExpiresAtPattern,
                        clientServicePackage.ExpiresAt.Value.ToLocal().ToString("dd/MM/yy", this._localization.Culture));
            }
            else
            {
                this.ExpiresLabel.IsVisible = false;
            }

            // Paused packages have the layout's style class and ClassId replaced with "Full";
            // otherwise both are left as they are.
            if(clientServicePackage.Paused)
            {
                this.View.StyleClass = new[] {"ClientServicePackageCellStackLayoutFull"};
                this.View.ClassId = "Full";
            }
        }
    }
}
