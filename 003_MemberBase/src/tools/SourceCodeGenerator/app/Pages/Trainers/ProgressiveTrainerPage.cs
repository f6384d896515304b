/*
 * Builds a trainer detail screen: a 16:9 cover image at the top, a square profile image straddling
 * the cover's bottom edge, a scrollable info section, and a fixed bottom bar with buy-package and
 * book buttons. SetupLayout builds the bar with both buttons, or with only the buy button when
 * IsBookButtonEnabled is false. LoadPageAsync then queries service packages for this trainer, the
 * current location and the current category. If that query returns an empty list, the bar is
 * reduced to a full-width book button or hidden. Both methods find the bar again by its ClassId
 * "ProgressiveBottomLayout", so LoadPageAsync relies on Content already being the RelativeLayout
 * from SetupLayout.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Ioc;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Api.Controllers.Services;

namespace Member.Base.Pages.Trainers
{
    public class ProgressiveTrainerPage : TrainerPage
    {
        /// <summary>
        /// Overriding this to false leaves only the buy button in the bar, and an empty package
        /// list then hides the bar entirely.
        /// </summary>
        protected virtual bool IsBookButtonEnabled => true;

        protected override void SetupLayout()
        {
            var relativeLayout = new RelativeLayout();
            var trainerLayout = GetInfoSection();

            // Index 1 places the separator after the info section's first child, so the section
            // must already have at least one child.
            trainerLayout.Children.Insert(1, new ContentView { StyleClass = new[] { "Separator" }, ClassId = "Separator", StyleId = "Separator" });

            // The surrounding newlines add a blank line above and below each title.
            BiographyTitleLabel.Text = "\n" + BiographyTitleLabel.Text + "\n";
            QualificationsTitleLabel.Text = "\n" + QualificationsTitleLabel.Text + "\n";

            CoverImage.Children.Remove(CoverImage.PhotoImage);
            // The cover fills the full width at a 16:9 ratio; a 360-wide page gives a cover 202.5
            // high.
            relativeLayout.Children.Add(CoverImage,
                parent => 0,
                parent => 0,
                parent => parent.Width,
                parent => parent.Width / 16 * 9
            );

            // On phones the scroll area starts at cover height + width/6, which is half the
            // width/3 profile image overlapping below the cover; with width 360 it starts at 262.5
            // and ends 80 above the bottom, just above the bar.
            var stackMargin = Device.Idiom == TargetIdiom.Tablet ? 25 : 0;
            var bottomLayoutHeight = 80;
            relativeLayout.Children.Add(new ScrollView { Content = trainerLayout },
                parent => 0,
                parent => parent.Width / 16 * 9 + stackMargin + parent.Width / 6,
                parent => parent.Width,
                parent => parent.Height - (parent.Width / 16 * 9) - stackMargin - bottomLayoutHeight - parent.Width / 6
            );

            var delimiter = Device.Idiom == TargetIdiom.Tablet ? 5 : 3;
            // The profile image is a square with side width/3 on phones and width/5 on tablets,
            // centred horizontally and vertically on the cover's bottom edge; width 360 on a phone
            // gives side 120 at x 120, y 142.5.
            Func<RelativeLayout, double> profileImageSizeGetter = p => p.Width / delimiter;
            ProfileImage.Children.Remove(ProfileImage.PhotoImage);
            relativeLayout.Children.Add(ProfileImage,
                parent => (parent.Width - profileImageSizeGetter(parent)) / 2,
                parent => (parent.Width / 16 * 9) - profileImageSizeGetter(parent) / 2,
                parent => profileImageSizeGetter(parent),
                parent => profileImageSizeGetter(parent)
            );

            var relativeListChildren = relativeLayout.Children;

            // Reuses the command of the base page's packages button; proportional bounds put it in
            // the left half of the bar.
            var buyPackageButton = new Button
            {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                BackgroundColor = Color.Transparent,
                Text = Localization.ServicePackagePage.BuyButtonTitle.ToUpper(),
                Command = ServicePackagesButton.Command
            };
            AbsoluteLayout.SetLayoutFlags(buyPackageButton, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(buyPackageButton, new Rectangle(0, 0, 0.5, 1));

            var bookContentButton = new Button
            {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                Text = BookButton.DescriptionLabel.Text.ToUpper(),
                Command = BookButton.Command
            };
            AbsoluteLayout.SetLayoutFlags(bookContentButton, AbsoluteLayoutFlags.All);
            // An x of 1 with width 0.5 pins this button to the right half.
            AbsoluteLayout.SetLayoutBounds(bookContentButton, new Rectangle(1, 0, 0.5, 1));

            var separatorView = new ContentView();

            AbsoluteLayout.SetLayoutFlags(separatorView, AbsoluteLayoutFlags.HeightProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // X, Y and height are proportional but the width is an absolute 2 units, giving a thin
            // divider centred at the bar's midpoint.
            AbsoluteLayout.SetLayoutBounds(separatorView, new Rectangle(.5, 0, 2, 1));

            // The bar is pinned to the bottom at the same fixed height that the scroll area
            // subtracts.
            relativeListChildren.Add(new AbsoluteLayout
            {
                StyleClass = new[] { "ProgressiveBottomLayout" },
                HeightRequest = bottomLayoutHeight,
                ClassId = "ProgressiveBottomLayout",
                Children =
                {
                    buyPackageButton,
                    bookContentButton,
                    separatorView
                }
            },
            parent => 0,
            parent => parent.Height - bottomLayoutHeight,
            parent => parent.Width,
            parent => bottomLayoutHeight
            );

            // Without booking, the buy button is stretched to full width and becomes the bar's
            // only child; the book button and separator are dropped.
            if (!IsBookButtonEnabled)
            {
                var bottomLayout = relativeLayout.Children.First(x => x.ClassId == "ProgressiveBottomLayout") as AbsoluteLayout;

                AbsoluteLayout.SetLayoutFlags(buyPackageButton, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(buyPackageButton, new Rectangle(0, 0, 1, 1));

                bottomLayout.Children.Clear();
                bottomLayout.Children.Add(buyPackageButton);
            }

            Content = relativeLayout;
        }

        protected override async Task LoadPageAsync()
        {
            await base.LoadPageAsync();

            // ServiceCategoryId is null when there is no current category; results are sorted by
            // position.
            var arguments = new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    ServiceCategoryId = Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().ServiceCategories.Current?.Id,
                    LocationId = Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().Locations.Current.RealId,
                    TrainerId = Model.Id
                },
                UnifiedSorting = new Request.UnifiedSortingHash
                {
                    Position = true
                }
            };
            var result = await new ServicePackagesController().IndexAsync(arguments);

            if (result.StatusCode == App.Platform.Api.StatusCode.Ok)
            {
                // Only a non-null empty list changes the bar; a null list or a non-Ok status
                // leaves the bar as SetupLayout built it.
                if (result.ServicePackages != null && !result.ServicePackages.Any())
                {
                    var bottomLayout = (Content as RelativeLayout).Children.First(x => x.ClassId == "ProgressiveBottomLayout") as AbsoluteLayout;
                    if (!IsBookButtonEnabled)
                    {
                        // With no packages and booking disabled, the bar has nothing left to show.
                        bottomLayout.IsVisible = false;
                        return;
                    }

                    // A new full-width book button replaces the buy button, the half-width book
                    // button and the separator.
                    var bookContentButton = new Button
                    {
                        StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                        Text = BookButton.DescriptionLabel.Text.ToUpper(),
                        Command = BookButton.Command
                    };
                    AbsoluteLayout.SetLayoutFlags(bookContentButton, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(bookContentButton, new Rectangle(0, 0, 1, 1));

                    bottomLayout.Children.Clear();
                    bottomLayout.Children.Add(bookContentButton);
                }
            }
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            var elements = ToolbarElements;

            // Pushes the feedback page with its Trainer set to this page's model.
            var ToolbarMessageButton = new Button
            {
                StyleClass = new[] { "ToolbarLayoutMessage" },
                ClassId = "Message",
                Command = new Commands.PushNavigationCommand<Feedback.FeedbackPage>(Navigation, page => page.Trainer = Model),
            };
            elements.Add(ToolbarMessageButton);
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // After loading, the name may be uppercased depending on UIConfig, and the page's
            // StyleClass is replaced. " ProgressiveBold" is appended to the label's ClassId, with
            // a leading space.
            NameLabel.Text = UIConfig.ToUpperIfConfigured(NameLabel.Text);
            StyleClass = new[] { "RelativeLayoutLabelName", "ProgressiveBold" };
            NameLabel.ClassId += " ProgressiveBold";
        }

    }
}
