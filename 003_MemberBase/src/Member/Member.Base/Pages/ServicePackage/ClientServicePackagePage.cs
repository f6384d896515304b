/*
 * Shows one purchased service package: its name, description, expiry period, price and a buy
 * button. SetupControls creates the labels and layouts, and SetupLayout stacks them, so the
 * controls must exist before the layout is built. LoadPageAsync fetches the package by ModelId,
 * which the caller sets before navigation. OnPageLoaded then fails the page when no package came
 * back, or fills the labels and toggles each section's visibility from the package's settings. The
 * buy button hands the loaded Model to PurchaseHelper, with this page as its Page.
 */
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Commands;
using Member.Base.Services;
using Xamarin.Forms;

namespace Member.Base.Pages.ServicePackage
{
	[Provides(typeof(ClientServicePackagePage))]
	public class ClientServicePackagePage : AsyncContentPage
	{
		/// <summary>
		/// Id of the client package to load; it must be set before LoadPageAsync runs.
		/// </summary>
		public long ModelId { get; set; }
		public Api.Models.Serialize.ClientServicePackage.Show Model { get; set; }
		public Label TitleLabel { get; set; }
		public Label DescriptionLabel { get; set; }
		public Label ExpirationLabel { get; set; }
		public StackLayout ExpirationLayout { get; set; }
		public StackLayout PriceStackLayout { get; set; }
		public Label PriceValueLabel { get; set; }
		public Label PriceTitleLabel { get; set; }
		/// <summary>
		/// Hidden or shown in OnPageLoaded according to the package's purchase rules.
		/// </summary>
		protected StackLayout BuyButtonLayout;

		protected override void SetupControls()
		{
			TitleLabel = new Label { ClassId = "Title" };
			DescriptionLabel = new Label { ClassId = "Description", StyleClass = new[] { "ScrollerLabel" } };
			ExpirationLabel = new Label { ClassId = "Expiration" };
			PriceTitleLabel = new Label { ClassId = "PriceTitle" };
			PriceValueLabel = new Label { ClassId = "PriceValue" };
			ExpirationLayout = new StackLayout
			{
				ClassId = "Expiration",
				Children =
				{
					ExpirationLabel
				}
			};
			PriceStackLayout = new StackLayout
			{
				ClassId = "Price",
				Children =
				{
					PriceTitleLabel,
					PriceValueLabel
				}
			};
			BuyButtonLayout = new StackLayout
			{
				ClassId = "Buy",
				Children =
				{
					new Button
					{
						ClassId = "Buy",
						Text = Localization.ClientServicePackagePage.BuyButtonTitle,
						Command = new Command(async () => await BuyServicePackage())
					}
				}
			};
		}

		protected async Task BuyServicePackage()
		{
			var purchaseHelper = new PurchaseHelper { Page = this };
			await purchaseHelper.PurchaseServicePackageProduct(Model);
		}

		protected override void SetupLayout()
		{
			Content = new StackLayout
			{
				Children =
				{
					TitleLabel,
					new StackLayout
					{
						ClassId = "Description",
						Children =
						{
							DescriptionLabel
						}
					},
					ExpirationLayout,
					PriceStackLayout,
					BuyButtonLayout
				}
			};
		}

		protected override async Task LoadPageAsync()
		{
			// The response status is not checked here; a missing package surfaces as a null Model
			// in OnPageLoaded.
			Model = (await new ClientServicePackagesController().ShowAsync(ModelId, null)).ClientServicePackage;
		}

		protected override void OnPageLoaded()
		{
			if (Model == null)
			{
				OnPageFailed();
				return;
			}

			TitleLabel.Text = Model.ServicePackage.Name;
			DescriptionLabel.Text = Model.ServicePackage.Description;
			if (Model.ServicePackage.Expirable)
			{
				ExpirationLayout.IsVisible = true;
				// Only Month, Week and Day have a suffix; any other period type leaves it empty,
				// so the label reads the title, a colon and the number.
				var expirationPeriodType = "";
				if (Model.ServicePackage.ExpiresPeriodType == Api.Models.Serialize.ServicePackage.Show.ExpiresPeriodTypeEnum.Month)
				{
					expirationPeriodType = Localization.ClientServicePackagePage.ExpirationMonthsSuffix;
				}
				else if (Model.ServicePackage.ExpiresPeriodType == Api.Models.Serialize.ServicePackage.Show.ExpiresPeriodTypeEnum.Week)
				{
					expirationPeriodType = Localization.ClientServicePackagePage.ExpirationWeeksSuffix;
				}
				else if (Model.ServicePackage.ExpiresPeriodType == Api.Models.Serialize.ServicePackage.Show.ExpiresPeriodTypeEnum.Day)
				{
					expirationPeriodType = Localization.ClientServicePackagePage.ExpirationDaysSuffix;
				}

				// For example, ExpiresIn 3 with a Month period reads as the expiration title, then
				// "3", then the months suffix.
				ExpirationLabel.Text = $"{Localization.ClientServicePackagePage.ExpirationLabelTitle}: {Model.ServicePackage.ExpiresIn} {expirationPeriodType}";
			}
			else
			{
				ExpirationLayout.IsVisible = false;
			}

			if (Model.ServicePackage.Price != null)
			{
				PriceStackLayout.IsVisible = true;
				PriceTitleLabel.Text = Localization.ClientServicePackagePage.PriceLabelTitle;
				// A custom price, when present, is shown instead of the package's standard price.
				PriceValueLabel.Text = Model.ServicePackage.CustomPrice?.PrettyPrice ?? Model.ServicePackage.Price.PrettyPrice;
			}
			else
			{
				PriceStackLayout.IsVisible = false;
			}

			// Show BuyButton only if Price isn't nil + package is enabled + package accessible for Client,
			// package can't be bought when pause allowance is enabled.
			BuyButtonLayout.IsVisible = !Model.ServicePackage.PauseAllowanceEnabled && Model.ServicePackage.Price != null && !Model.ServicePackage.Disabled &&
				Model.ServicePackage.UserVisibility.Contains(Api.Models.Serialize.UserVisibility.Index.Client);
		}
	}
}
