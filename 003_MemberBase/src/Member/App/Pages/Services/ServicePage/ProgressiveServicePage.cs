/*
 * Lays out a service page with a cover image across the top and a panel of labels and the book
 * button below it, reusing the title, description and book controls that ServicePage creates.
 * SetupLayout replaces the base stack layout with a RelativeLayout. OnPageLoaded first lets the
 * base fill the labels from the loaded Model. It then sets the image, builds the combined duration
 * and group-size text, writes the current location and restyles the title. The location and
 * placeholder image both come from the resolved IRuntimeSettingsService.
 */
using FFImageLoading.Forms;
using Member.Base.Services;
using App.Platform;
using Xamarin.Forms;
using Ioc = App.Platform.Ioc;

namespace Member.Base.Pages.Services {
    public class ProgressiveServicePage : ServicePage {
        // Made before the base constructor lays the page out.
        public Label DurationSizeLabel { get; } = new Label {
            StyleClass = new[] { "ScrollerStackLayoutLabel", "ProgressiveBold" },
            ClassId = "ProgressiveBold"
        };
        public Label LocationLabel { get; } = new Label {
            StyleClass = new[] { "StackLayoutStackLayoutLabelLocationLabel" }
        };
        /// <summary>
        /// The placeholder URL is resolved while the page object is being built, so the IoC
        /// resolver and the club settings must already be available at that point.
        /// </summary>
        public CachedImage Image { get; } = new CachedImage {
            ErrorPlaceholder = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
            Aspect = Aspect.AspectFill
        };

        protected override void SetupLayout() {
            // Clears the locations toolbar button, so this layout runs without it.
            ToolbarLocationsButton = null;

            // The image takes the full width at a 16:9 ratio; a page 360 wide gets an image 202.5
            // high.
            var layout = new RelativeLayout {
                Children = {
                    { Image, parent => 0, parent => 0, parent => parent.Width, parent => parent.Width / 16 * 9 }
                }
            };
            // The panel starts where the image ends and is sized as Height - (imageHeight - 1).
            // For a 360×640 page it starts at y 202.5 and is 438.5 high, so it runs one unit below
            // the page bottom.
            layout.Children.Add(new StackLayout {
                StyleClass = new[] { "StackLayoutLabelsLayout" },
                ClassId = "LabelsLayout",
                Children = {
                    new StackLayout {
                        Children = {
                            TitleLabel,
                            LocationLabel
                        }
                    },
                    new ContentView {
                        StyleClass = new[] { "Separator" },
                        ClassId = "Separator",
                        StyleId = "Separator"
                    },
                    new ScrollView {
                        ClassId = "Scroller",
                        Content = new StackLayout {
                            StyleClass = new [] { "ScrollerStackLayout" },
                            Children = {
                                DurationSizeLabel,
                                DescriptionLabel
                            }
                        }
                    },
                    new StackLayout {
                        StyleClass = new [] { "ProgressiveBottomLayout" },
                        ClassId = "ProgressiveBottomLayout",
                        Children = {
                            BookButton
                        }
                    }
                }
            }, parent => 0, parent => parent.Width / 16 * 9, parent => parent.Width, parent => parent.Height - ((parent.Width / 16 * 9) - 1));

            Content = layout;
        }

        protected override void OnPageLoaded() {
            base.OnPageLoaded();

            if (Model == null) {
                return;
            }

            // An empty or blank service image URL falls back to the placeholder image URL.
            Image.Source = string.IsNullOrWhiteSpace(Model.ServiceImageUrl)
                ? Image.ErrorPlaceholder
                : Model.ServiceImageUrl.ToString();

            var durationSize = string.Empty;
            // Hours appear only when positive, so 1 h 30 min for 8 people reads "1 {Hours} 30
            // {Mins} | 8 {Attendees}", while 0 h 45 min reads "45 {Mins} | …".
            if (Model.DurationInHours > 0) {
                    durationSize += $"{Model.DurationInHours} {Localization.ServicePage.Hours} ";
            }
            durationSize += $"{Model.DurationInMinutes} {Localization.ServicePage.Mins} | " +
                                $"{Model.GroupSize} {Localization.ServicePage.Attendees}";
            DurationSizeLabel.Text = durationSize;

            var location = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.Current;
            // A location with a parent name shows as "Parent (Name)"; otherwise only its own name
            // is shown.
            LocationLabel.Text = $"{Localization.OccurrencePage.At} {(string.IsNullOrWhiteSpace(location.ParentName) ? location.Name : $"{location.ParentName} ({location.Name})")}";

            // This runs after base.OnPageLoaded has set the text to ServiceTitle, so the
            // configured upper-casing applies to the fresh title.
            TitleLabel.Text = UIConfig.ToUpperIfConfigured(TitleLabel.Text);
            TitleLabel.StyleClass = new[] { "StackLayoutStackLayoutLabelTitleLabel", "ProgressiveBold" };
            TitleLabel.ClassId += " ProgressiveBold";
        }

        public ProgressiveServicePage() : base() {
        }
    }
}
