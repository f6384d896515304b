/*
 * Shows a service package as a row with its name on the left and a price-and-action strip on the
 * right. SetupUI builds the labels and places them in a RelativeLayout; OnModelUpdated then fills
 * the text for each package model handed to the cell, choosing which amount to show and hiding the
 * price strip for packages already subscribed.
 */
using System;
using System.Linq;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Xamarin.Forms;

namespace Member.Base.Cells
{
  /// <summary>
  /// Service package cell.
  /// </summary>
  [App.Platform.Ioc.Provides(typeof(ServicePackageCell))]
  public class ServicePackageCell : App.Platform.Forms.ViewCell
  {
    public Label PriceLabel { get; set; }

    public StackLayout NameStackLayout { get; set; }

    public StackLayout PriceStackLayout { get; set; }

    protected override void SetupUI()
    {
      NameLabel = new Label
      {
        StyleClass = new[] { "ServicePackageCellRelativeLayoutStackLayoutNameLabelName" },
        ClassId = "Name"
      };
      PriceLabel = new Label
      {
        StyleClass = new[] { "ServicePackageCellRelativeLayoutStackLayoutPriceLabel" },
        ClassId = "Price"
      };
      NameStackLayout = new StackLayout
      {
        StyleClass = new[] { "ServicePackageCellRelativeLayoutStackLayoutName" },
        ClassId = "Name",
        Children =
        {
          NameLabel
        }
      };
      PriceStackLayout = new StackLayout
      {
        StyleClass = new[] { "ServicePackageCellRelativeLayoutStackLayoutPrice" },
        ClassId = "Price",
        Children =
        {
          PriceLabel
        }
      };
      // These are fixed layout offsets: the name area is inset by paddingX and paddingY on every
      // side, and the right-hand strip is buyButtonWidth wide. With a parent 360 wide, the strip
      // starts at x = 360 - 80 - 10 = 270.
      var paddingX = 10;
      var paddingY = 5;
      var buyButtonWidth = 80;
      // The name area spans the full width, so the arrow image and the price strip, which get the
      // same right-hand rectangle, lie over its right end. The price strip is added last and so
      // sits above the arrow.
      View = new RelativeLayout();
      (View as RelativeLayout).Children.Add(NameStackLayout,
                                            Constraint.RelativeToParent(parent => paddingX),
                                            Constraint.RelativeToParent((parent) => paddingY),
                                            Constraint.RelativeToParent(parent => parent.Width - (2 * paddingX)),
                                            Constraint.RelativeToParent(parent => parent.Height - (2 * paddingY)));
      (View as RelativeLayout).Children.Add(new TintImage
      {
        StyleClass = new[] { "ImageViewCellArrowImage" },
        StyleId = "RightArrow"
      },
                                            Constraint.RelativeToParent((parent) => parent.Width - buyButtonWidth - paddingX),
                                            Constraint.RelativeToParent((parent) => paddingY),
                                            Constraint.RelativeToParent((parent) => buyButtonWidth),
                                            Constraint.RelativeToParent(parent => parent.Height - (2 * paddingY)));
      (View as RelativeLayout).Children.Add(PriceStackLayout,
                                            Constraint.RelativeToParent((parent) => parent.Width - buyButtonWidth - paddingX),
                                            Constraint.RelativeToParent((parent) => paddingY),
                                            Constraint.RelativeToParent((parent) => buyButtonWidth),
                                            Constraint.RelativeToParent(parent => parent.Height - (2 * paddingY)));
    }

    protected override void OnModelUpdated(object model)
    {
      var item = model as Api.Models.Serialize.ServicePackage.Index;
      var priceAmount = 0L;
      // Subscribable installment packages show the sum of their services' prices. Every other
      // package shows its custom price, or 0 when none is set. The currency code comes from
      // CustomPrice even when the sum is shown.
      if (item.Subscribable && item.SubscriptionPaymentType == Api.Models.Serialize.ServicePackage.Index.PaymentType.Installment)
      {
        priceAmount = item.ServicePackageServices.Sum(x => x.Price);
      }
      else
      {
        priceAmount = item.CustomPrice?.Amount ?? 0L;
      }

      NameLabel.Text = UIConfig.ToUpperIfConfigured(item.Name);
      // This gives two lines: the formatted amount, then the subscribe title for subscribable
      // packages or the buy title otherwise.
      PriceLabel.Text = App.Platform.Utils.MoneyHelper.GetPrettyPrice(priceAmount, item.CustomPrice?.CurrencyCode) + "\n" + (item.Subscribable ? App.Platform.Ioc.Resolver.Resolve<Localization>().ServicePackagePage.SubscribeButtonTitle : App.Platform.Ioc.Resolver.Resolve<Localization>().ServicePackagePage.BuyButtonTitle);
      // Comparing with == true means a null Subscribed keeps the strip visible; only a true value
      // hides it.
      PriceStackLayout.IsVisible = !(item.Subscribed == true);
    }
  }
}
