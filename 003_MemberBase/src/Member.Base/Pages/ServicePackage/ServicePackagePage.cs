/*
 * Shows one service package: it fetches the package by ModelId, fills labels for name,
 * description, expiry and price, and runs the purchase flow from the buy button. SetupControls
 * creates the controls and SetupLayout arranges them. LoadPageAsync loads the package into Model
 * and, on success, OnPageLoaded writes it into the controls on the main thread. After a purchase
 * the page either returns to a booking page further down the navigation stack or opens the
 * client's packages page. Subclasses reuse the same controls in their own layouts.
 */
using App.Platform.Ioc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Commands;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Trainers;
using Member.Base.Services;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ServicePackagePage))]
    public class ServicePackagePage : AsyncContentPage
    {
        /// <summary>
        /// Id of the package that LoadPageAsync requests; it must be set before the page loads.
        /// </summary>
        public long ModelId { get; set; }
        public bool Subscribable { get; set; }
        public Api.Models.Serialize.ServicePackage.Index Index { get; set; }
        public Show Model { get; set; }
        public Label TitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label ExpirationLabel { get; set; }
        public StackLayout ExpirationLayout { get; set; }
        public Label PriceValueLabel { get; set; }
        public Label PriceTitleLabel { get; set; }
        public Button BuyButton { get; set; }
        public LoadingStackLayout BuyButtonLayout { get; set; }
        /// <summary>
        /// Handed to PurchaseHelper as its picker layout type.
        /// </summary>
        protected PurchaseHelper.PickerType PickerType { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            TitleLabel = new Label {ClassId = "Title"};
            DescriptionLabel = new Label
            {
                StyleClass = new List<string> {"ScrollerLabel"},
                ClassId = "Description"
            };
            ExpirationLabel = new Label {ClassId = "Expiration"};
            PriceTitleLabel = new Label {ClassId = "PriceTitle"};
            PriceValueLabel = new Label {ClassId = "PriceValue"};
            // The text starts as the buy title; OnPageLoaded switches it to the subscribe title
            // for subscribable packages.
            BuyButton = new Button
            {
                StyleClass = new[] {"ProgressiveBottomLayoutButton"},
                ClassId = "Buy",
                Text = Localization.ServicePackagePage.BuyButtonTitle,
                Command = new Command(async () => await BuyServicePackage())
            };
            
            BuyButtonLayout = new LoadingStackLayout
            {
                ClassId = "Buy",
                Children = {BuyButton}
            };
            BottomToolbar = new LinkedClientsBottomToolbar();
            
            ExpirationLayout = new StackLayout
            {
                ClassId = "Expiration",
                Children = {ExpirationLabel}
            };
        }

        protected async Task BuyServicePackage()
        {
            // Until a package is loaded there is nothing to buy, so a tap does nothing.
            if (Model == null) return;
            // The loading state covers the whole purchase and is cleared once
            // PurchaseServicePackageProduct completes.
            BuyButtonLayout.IsLoading = true;
            await new PurchaseHelper
            {
                PickerLayoutType = PickerType,
                Page = this,
                SuccessCallback = async order =>
                {
                    var navigation = Navigation.NavigationStack.LastOrDefault()?.Navigation;
                    var navigationStack = navigation.NavigationStack;
                    // The last booking or trainer booking page in the stack, if any, is where the
                    // user was booking before coming to buy a package.
                    var bookingPage = navigationStack.LastOrDefault(x =>
                        x is BookTimeslotPage || x is BookingTrainerPage);
                    if (bookingPage == null)
                    {
                        // With no booking in progress, the client's packages page is shown
                        // instead.
                        new DetailNavigationCommand<ClientServicePackagesPage>().Execute(null);
                        return;
                    }

                    //remove all intermediate pages for booking/signup process
                    var bookingPageIndex = navigationStack.IndexOf(bookingPage);
                    // Keeps the booking page and the top page and removes all pages between them.
                    // For [Home, BookTimeslot, List, Detail, Top], count 5 and index 1,
                    // Skip(2).Take(5 - 1 - 2 = 2) removes List and Detail.
                    var pagesToRemove = navigationStack.Skip(bookingPageIndex + 1)
                        .Take(navigationStack.Count - bookingPageIndex - 2).ToArray();
                    foreach (var page in pagesToRemove)
                    {
                        navigation.RemovePage(page);
                    }

                    // Popping the remaining top page then leaves the booking page showing.
                    await navigation.PopAsync();
                }
            }.PurchaseServicePackageProduct(Model);
            BuyButtonLayout.IsLoading = false;
        }

        protected override void SetupLayout()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Title, scrollable description, loading indicator, expiry, price and buy button
                // are stacked above the bottom toolbar, and the layout is built on the main
                // thread.
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            ClassId = "Content",
                            Children =
                            {
                                TitleLabel,
                                new ScrollView
                                {
                                    Content = new StackLayout
                                    {
                                        ClassId = "Description",
                                        Children = {DescriptionLabel}
                                    }
                                },
                                ActivityIndicator,
                                ExpirationLayout,
                                new StackLayout
                                {
                                    ClassId = "Price",
                                    Children =
                                    {
                                        PriceTitleLabel,
                                        PriceValueLabel
                                    }
                                },
                                BuyButtonLayout
                            }
                        },
                        BottomToolbar
                    }
                };
            });
        }

        protected override async Task LoadPageAsync()
        {
            // ConfigureAwait(false) lets the rest run off the UI thread, which is why OnPageLoaded
            // posts its work to the main thread.
            var response = await new ServicePackagesController()
                .ShowAsync(ModelId).ConfigureAwait(false);

            // Model takes the response's package whatever the status, but the controls are
            // refreshed only on Success.
            Model = response.ServicePackage;
            if (response.StatusCode == StatusCode.Success)
            {
                OnPageLoaded();
            }
        }

        /// <summary>
        /// Stays false until the first OnAppearing, so the first appearance doesn't load here and
        /// every later appearance reloads the package.
        /// </summary>
        private bool _isInited;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_isInited)
            {
                await LoadPageAsync();
            }

            _isInited = true;
        }

        protected override void OnPageLoaded()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // A null Model leaves all controls as they are.
                if (Model == null) return;
                if (Model.Subscribable)
                {
                    BuyButton.Text = Localization.ServicePackagePage.SubscribeButtonTitle;
                }

                ActivityIndicator.IsVisible = false;
                TitleLabel.Text = Model.Name;
                DescriptionLabel.Text = Model.Description;
                if (Model.Expirable)
                {
                    ExpirationLayout.IsVisible = true;
                    // Months, weeks and days have suffixes; any other period type leaves the
                    // suffix empty.
                    var expirationPeriodSuffix = "";
                    if (Model.ExpiresPeriodType == Show.ExpiresPeriodTypeEnum.Month)
                    {
                        expirationPeriodSuffix = Localization.ServicePackagePage.ExpirationMonthsSuffix;
                    } else if (Model.ExpiresPeriodType == Show.ExpiresPeriodTypeEnum.Week)
                    {
                        expirationPeriodSuffix = Localization.ServicePackagePage.ExpirationWeeksSuffix;
                    } else if (Model.ExpiresPeriodType == Show.ExpiresPeriodTypeEnum.Day)
                    {
                        expirationPeriodSuffix = Localization.ServicePackagePage.ExpirationDaysSuffix;
                    }

                    // With ExpiresIn 3 and a month period, this reads as the expiration title, a
                    // colon, 3 and the months suffix.
                    ExpirationLabel.Text = Localization.ServicePackagePage.ExpirationLabelTitle + ": " +
                                           Model.ExpiresIn + " " + expirationPeriodSuffix;
                }
                else
                {
                    ExpirationLayout.IsVisible = false;
                }

                PriceTitleLabel.Text = Localization.ServicePackagePage.PriceLabelTitle;
                // A custom price takes precedence over the regular one; if both are null, the
                // label text is null.
                if (Model.CustomPrice != null)
                {
                    PriceValueLabel.Text = Model.CustomPrice.PrettyPrice;
                }
                else
                {
                    PriceValueLabel.Text = Model.Price?.PrettyPrice;
                }
            });
        }
    }
}
