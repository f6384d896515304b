/*
 * Shows one club from the directory: a 16:9 image carousel at the top and, below it, a scrolling
 * list with the description, address, a tappable telephone number, opening hours and a timetable
 * button. SetupControls builds the controls, SetupLayout places them, and OnIntentSet fills them
 * from the intent's SelectedClub, so OnIntentSet relies on the controls already existing. When
 * UseParentLogic is false, the text labels are neither created nor filled. The toolbar location
 * button offers to open the club in a Google Maps web page. The timetable button opens either the
 * schedule PDF or the in-app club schedule.
 */
using System;
using System.Globalization;
using System.Linq;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Ioc;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Helpers;
using Member.Base.Api.Models.Serialize;
using PanCardView;
using PanCardView.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.Base.Cells;
using Member.Base.Services;
using Forms = Xamarin.Forms;
using Member.Base.Commands;
using Member.Base.Api.Models.Serialize.Directory;

namespace Member.Base.Pages.Club
{
    [Provides (typeof (DirectoryClubDetails))]
    public class DirectoryClubDetails : AsyncContentPageWithIntent<ClubDirectoryIntent>
    {
        public Label AnyLabel { get; } = new Label { ClassId = "ProgressiveBold" };

        public Forms.Button ViewTimeTableButton { get; set; }

        public CardsView Carousel { get; set; }

        public IndicatorsControl Indicators { get; set; }

        public Label DescriptionLabel {get; set; }

        public Label AddressLabel {get; set; }

        public Label TelephoneLabel {get; set; }

        public Label OpeningHoursLabel { get; set; }

        public Label OpeningHoursTitle { get; set; }

        protected override void SetupToolbar ()
        {
            base.SetupToolbar ();
            // The only extra toolbar element is a button with no text, styled by its style class,
            // that starts the maps flow through OnLocationClicked.
            ToolbarElements.Add(new Forms.Button {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                StyleClass = new [] { "DirectoryClubDetailsLocationElement" },
                ClassId = "LocationElement",
                Command = new Command (OnLocationClicked),
            });
        }

        protected override void SetupControls ()
        {
            base.SetupControls ();

            ViewTimeTableButton = new Forms.Button {
                StyleClass = new [] { "ProgressiveBottomLayoutButton" },
                ClassId = "ViewTimeTableButton",
                Text = Localization.ClubDirectory.ViewTimeTable,
                Command = new Command (OnViewTimeTableClicked)
            };

            // Each carousel item is bound to the whole item ("."), so ItemsSource must be a
            // sequence of image URLs, one cached image per URL, filled to the frame with
            // AspectFill.
            Carousel = new PanCardView.CarouselView {
                ItemTemplate = new Forms.DataTemplate(() => {
                    var label = new FFImageLoading.Forms.CachedImage() { Aspect = Aspect.AspectFill};
                    label.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, ".");
                    return label;
                })   
            };

            // The indicators are added as a carousel child so OnIntentSet can remove them again
            // when the club has only a single image.
            Carousel.Children.Add(Indicators = new CustomIndicatorsControl ());

            // Returning here leaves the description, address, telephone and opening-hours labels
            // null; OnIntentSet checks the same flag before writing to them.
            if (!UseParentLogic) {
                return;
            }    

            DescriptionLabel = new Label { ClassId = "Description"};
                
            AddressLabel = new Label { StyleClass = new [] { "DirectoryClubDetailsLabelCenter" }, ClassId = "Center"};

            TelephoneLabel = new Label { StyleClass = new [] { "DirectoryClubDetailsLabelCenter" }, ClassId = "Center"};
            TelephoneLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => 
                {
                    // Spaces and parentheses are stripped before dialling, for example "(01) 234
                    // 567" becomes "01234567". Null text gives a null string, so the URI becomes
                    // just "tel:".
                    string phone = TelephoneLabel.Text?.Replace(" ", "").Replace("(", "").Replace(")", "");
                    TalrilinObsolete.OpenUri(new Uri("tel:" + phone));
                })
            });

            OpeningHoursLabel = new Label { StyleClass = new [] { "DirectoryClubDetailsLabelCenter" }, ClassId = "Center"};

            OpeningHoursTitle = new Label {
                StyleClass = new [] { "DirectoryClubDetailsLabelTitleLabel" },
                ClassId = "Center TitleLabel",
                Text = Localization.ClubDirectory.OpeningHoursLabel
            };
        }

        protected override void SetupLayout ()
        {
            ToolbarLocationsButton = null;

            var layout = new RelativeLayout ();
            // The carousel fills the full width and keeps a 16:9 ratio, for example a width of 360
            // gives a height of 360 / 16 * 9 = 202.5.
            layout.Children.Add (Carousel, parent => 0, parent => 0, parent => parent.Width, parent => parent.Width / 16 * 9);

            // The scroller starts where the carousel ends and takes the remaining height plus one
            // unit, so its bottom edge sits one unit below the parent's height.
            layout.Children.Add (new Forms.ScrollView {
                ClassId = "Scroller",
                Content = new StackLayout {
                    StyleClass = new[] { "DirectoryClubDetailsLabelsLayout" },
                    ClassId = "LabelsLayout", 
                    Children = {
                        DescriptionLabel,
                        new ContentView {StyleClass = new[] { "Separator" }, ClassId = "Separator"}, 
                        new Label {
                            StyleClass = new [] { "DirectoryClubDetailsLabelTitleLabel" }, 
                            ClassId = "Center TitleLabel", 
                            Text = Localization.ClubDirectory.AddressLabel
                        }, 
                        AddressLabel, 
                        new Label {
                            StyleClass = new [] { "DirectoryClubDetailsLabelTitleLabel" }, 
                            ClassId = "Center TitleLabel", 
                            Text = Localization.ClubDirectory.TelephoneLabel
                        }, 
                        TelephoneLabel, 
                        OpeningHoursTitle,
                        OpeningHoursLabel,
                        new StackLayout { 
                            StyleClass = new [] { "ProgressiveBottomLayout" }, 
                            ClassId = "ProgressiveBottomLayout", 
                            Children = {
                                ViewTimeTableButton
                            } 
                        }
                    }
                },
            }, parent => 0, parent => parent.Width / 16 * 9, parent => parent.Width, parent => parent.Height - parent.Width / 16 * 9 + 1);

            Content = layout;
        }

        /// <summary>
        /// Marks the current image's dot in white and every other dot in silver.
        /// </summary>
        class CustomIndicatorsControl : IndicatorsControl 
        { 
            protected override void ApplySelectedStyle (View view, int index) => view.BackgroundColor = Color.White;
            
            protected override void ApplyUnselectedStyle (View view, int index) => view.BackgroundColor = Color.Silver;            
        }

        protected override void OnIntentSet ()
        {
            base.OnIntentSet ();

            Title = Intent.SelectedClub.Title;

            // With no cover images the club's single ImageUrl is shown instead, and the indicators
            // are removed because there is only one card to point at.
            if (Intent.SelectedClub.CoverImageUrls.Any ())
            {
                Carousel.ItemsSource = Intent.SelectedClub.CoverImageUrls;
            }
            else 
            {
                Carousel.Children.Remove (Indicators);
                Carousel.ItemsSource = new [] { Intent.SelectedClub.ImageUrl };
            }

            // A null PDF flag counts as off. The button is hidden only when PDF is off and the
            // schedule flag is exactly false, which matches the two branches in
            // OnViewTimeTableClicked.
            if (!(Intent.SelectedClub.LinkToPdfEnabled ?? false) && Intent.SelectedClub.LinkToScheduleEnabled == false)
            {
                ViewTimeTableButton.IsVisible = false;
            }

            if (!UseParentLogic)
            {
                return;
            }    

            DescriptionLabel.Text = Intent.SelectedClub.Description;
            AddressLabel.Text = Intent.SelectedClub.Address;
            TelephoneLabel.Text = Intent.SelectedClub.PhoneNo;
            // The text is reset first because the loop below appends to it.
            OpeningHoursLabel.Text = string.Empty;
            foreach (var time in Intent.SelectedClub.OpeningHours)
            {
                // Each opening-hours entry becomes one line of title, start and end joined by a
                // space and a colon. For example, title "Mon", start "6" and end "22" give "Mon
                // 6:22".
                OpeningHoursLabel.Text += time.Title + " " + time.StartTime + ":" + time.EndTime + "\n";
            }

            // When there was at least one entry, the trailing newline from the last line is cut
            // off and both the title and the hours are shown. With no entries the text stays
            // empty, and both are hidden.
            if (!string.IsNullOrEmpty(OpeningHoursLabel.Text))
            {   OpeningHoursLabel.Text = OpeningHoursLabel.Text?.Substring(0, OpeningHoursLabel.Text.Length-1);
                OpeningHoursLabel.IsVisible = true;
                OpeningHoursTitle.IsVisible = true;
            }
            else 
            {
                OpeningHoursLabel.IsVisible = false;
                OpeningHoursTitle.IsVisible = false;
            }
        }

        void OnLocationClicked ()
        {
            OnMapsClicked();
        }

        /// <summary>
        /// The action sheet has only a cancel button and one option, so any result other than that
        /// option's text, including cancel, does nothing.
        /// </summary>
        protected virtual async void OnMapsClicked ()
        { 
            var result =  await DisplayActionSheet(null, Localization.Cancel, null, Localization.ClubDirectory.OpenInGoogleMaps);
            if (result == Localization.ClubDirectory.OpenInGoogleMaps) 
            {
                string mapsUrl;
                // Without both coordinates the page falls back to a place search on the raw
                // address text.
                if (Intent.SelectedClub.Lng == null || Intent.SelectedClub.Lat == null)
                {
                    mapsUrl = "https://www.google.com/maps/place/" + Intent.SelectedClub.Address;
                }
                else 
                {
                    // The invariant culture keeps a dot as the decimal separator whatever the
                    // device language, for example Lat 51.5 and Lng -0.12 give "@51.5,-0.12,17z".
                    // The 17z part is the zoom level in the URL.
                    mapsUrl = string.Format(CultureInfo.InvariantCulture, "https://www.google.com/maps/@{0},{1},17z", Intent.SelectedClub.Lat, Intent.SelectedClub.Lng);
                }

                // The map is shown inside a pushed in-app page with a WebView, titled with the
                // club's name, rather than handed to another app.
                await NavigationHelper.PushWithActionAsync(Navigation, new App.Platform.Forms.Pages.ContentPage {
                    Title = Intent.SelectedClub.Title,
                    Content = new WebView {
                        Source = mapsUrl
                    },
                });
            }   
        }

        void OnViewTimeTableClicked ()
        {
            // The PDF takes precedence: when both flags are on, only the PDF preview opens.
            if (Intent.SelectedClub.LinkToPdfEnabled ?? false)
            {
                new NavigationCommand<PreviewPageIntent, PreviewPage> (Navigation).Execute (new PreviewPageIntent { Title = Intent.SelectedClub.Title, Url = Intent.SelectedClub.SchedulePdfUrl });
            }
            else if (Intent.SelectedClub.LinkToScheduleEnabled == true)
            {
                // The club's service category becomes the current one in the runtime settings
                // shared by the app, before the schedule page opens.
                Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = Intent.SelectedClub.ServiceCategory;
                    
                Api.Locations locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;

                // The current location is switched to the one whose RealId matches the club's
                // LocationId. When the list is null or nothing matches, the existing current
                // location is kept.
                locations.Current = Resolver.Resolve<IRuntimeSettingsService>().Locations.All?.FirstOrDefault (x => x.RealId == Intent.SelectedClub.LocationId) ?? Resolver.Resolve<IRuntimeSettingsService>().Locations.Current;

                // The flag is static and is set before the push, so it stays set for later
                // ClubSchedulePage instances until other code resets it.
                Pages.Schedule.ClubSchedulePage.PreserveLocation = true;
                new PushNavigationCommand<Pages.Schedule.ClubSchedulePage> (Navigation).Execute (null);
            }
        }
    }
}
