/*
 * Shows a seat map for one class occurrence, lets the member pick a spot and reports the choice
 * back to whoever opened the page. SetupControls builds the labels, trainer photo, confirm button
 * and three empty spot stacks from Model. SetupLayout then fills the center, left and right stacks
 * through GenerateSide, which asks GenerateSpotButton for one round button per spot, and assembles
 * the page content. Tapping an available button recolours it and records it in ChosenButton and
 * ChosenId. Confirm passes ChosenId to SpotSelectedAction, completes the result task with true and
 * pops the page; a caller awaits WaitForResult, which yields false if the page disappears without
 * confirming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using App.Platform;
using App.Platform.Forms.Controls;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.RoomMap;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.RoomMapSpot;
using NodaTime;

namespace Member.Base.Pages.Schedule {
    public class RoomMapPage : AsyncContentPage {
        public CircleImage? TrainerPhoto { get; set; }
        public Button? ConfirmButton { get; set; }
        public StackLayout? LeftSpots { get; set; }
        public StackLayout? RightSpots { get; set; }
        public StackLayout? CenterSpots { get; set; }
        public ExtendedLabel? StartDateTimeLabel { get; set; }
        public Label? DescriptionLabel { get; set; }
        /// <summary>
        /// Static, so the last tapped button is shared by every instance of this page and its
        /// subclasses and stays set after a page closes; the tap handler compares against it by
        /// reference only.
        /// </summary>
        public static ExtendedButton? ChosenButton { get; set; }
        public Action<long>? SpotSelectedAction { get; set; }
        public Member.Base.Api.Models.Serialize.Occurrence.RoomMap? Model { get; set; }
        public Instant OccursAt { get; set; }
        public string? ServiceTitle { get; set; }
        public long? ChosenId { get; set; }

        protected override void SetupControls() {
            base.SetupControls();

            // Without a model no controls are created, and SetupLayout returns early for the same
            // reason, so the page gets no content of its own.
            if (Model == null)
                return;

            string startDateTime;

            DescriptionLabel = new Label {
                Margin = new Thickness(16, 16, 16, 2),
                Text = ServiceTitle + " " + Localization.RoomMapPage.At + " " + Model.NewRoomMap.Title + " "
                    + Localization.RoomMapPage.With + " " + Model.Trainer?.Title,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 300,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The instant is converted with ToLocal before formatting, so the label shows the
            // occurrence time in a local zone, using the localized format and culture.
            ZonedDateTime date = OccursAt.ToLocal();

            startDateTime = date.ToString(Localization.OccurrencePage.TimeLabelFormat, Localization.Culture);

            StartDateTimeLabel = new ExtendedLabel {
                Text = startDateTime,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Gray,
                FontSize = 14
            };

            CenterSpots = new StackLayout {
                Orientation = StackOrientation.Horizontal
            };
            RightSpots = new StackLayout {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            LeftSpots = new StackLayout {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            TrainerPhoto = new CircleImage {
                Aspect = Aspect.AspectFill,
                HeightRequest = 100,
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                BorderColor = Color.Black,
                BorderWidth = 0.5
            };

            // A URL that is not a valid absolute URI makes the Uri constructor throw; with no URL
            // the bundled placeholder image is used.
            if (Model?.Trainer?.ImageUrl != null)
                TrainerPhoto.Source = new UriImageSource {
                    Uri = new Uri(
                        Model.Trainer.ImageUrl
                    )
                };
            else
                TrainerPhoto.Source = "trainer_profile_image_placeholder";

            ConfirmButton = new ExtendedButton {
                StyleClass = new List<string> { "BackgroundWithMainColorClass" },
                ClassId = "BackgroundWithMainColorClass",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 70,
                Text = Localization.RoomMapPage.Confirm,
                TextColor = Color.White,
                Margin = -2,
                Command = new Command(
                    async () => {
                        // Until a spot has been tapped ChosenId is null and the button does
                        // nothing.
                        if (ChosenId != null)
                            await ChooseSpot((long)ChosenId);
                    }
                )
            };
        }

        protected override void SetupLayout() {
            base.SetupLayout();

            if (Model == null)
                return;

            // Center rows are reversed and each becomes a vertical column placed side by side in
            // CenterSpots; left rows keep their order as horizontal lines; right rows are reversed
            // in both row order and spot order within each row.
            GenerateSide("center", LayoutOptions.Center, StackOrientation.Vertical, row => row.Center, true)
                .ForEach(layout => CenterSpots!.Children.Add(layout));

            GenerateSide("left", LayoutOptions.End, StackOrientation.Horizontal, row => row.Left, false)
                .ForEach(layout => LeftSpots!.Children.Add(layout));

            GenerateSide("right", LayoutOptions.End, StackOrientation.Horizontal, row => row.Right, true, true)
                .ForEach(layout => RightSpots!.Children.Add(layout));

            // The right block sits above the trainer photo and the left block below it, next to
            // the center columns, inside a scroll view that scrolls both ways so large rooms still
            // fit.
            Content = new StackLayout {
                Spacing = 8,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    DescriptionLabel,
                    StartDateTimeLabel,
                    new BoxView {
                        HeightRequest = 40
                    },
                    new ScrollView {
                        Margin = 8,
                        Orientation = ScrollOrientation.Both,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Content = new StackLayout {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = {
                                CenterSpots,
                                new StackLayout {
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Children = {
                                        RightSpots,
                                        TrainerPhoto,
                                        LeftSpots
                                    }
                                }
                            }
                        }
                    },
                    ConfirmButton
                }
            };
        }

        public override void UpdateView() {
            base.UpdateView();

            // A subclass whose SetupUI sets Title replaces this value, since SetupUI runs
            // afterwards.
            Title = Localization.RoomMapPage.Title;

            SetupUI();
        }

        /// <summary>
        /// rowPredicate picks, for each entry of the model's Rows, how many spots this side has in
        /// that row; in normal column order a null count yields an empty row.
        /// </summary>
        private IEnumerable<StackLayout> GenerateSide(
            string sideName, LayoutOptions innerStackLayoutHorizontalOptions, 
            StackOrientation innerStackLayoutOrientation,
            Func<Row, long?> rowPredicate, 
            bool shouldReverseRows = false,
            bool shouldReverseColumns = false) {
            // Spots are matched to a side by exact string comparison with sideName; the query is
            // lazy and is evaluated again for every row.
            IEnumerable<Api.Models.Serialize.RoomMapSpot.Index>? spots = Model!.NewRoomMap.Spots.Where(index => index.Side == sideName);

            List<long?> rows = Model.NewRoomMap.Rows.Select(rowPredicate).ToList();

            // Reversal changes only display order; the filter below maps each display position
            // back to the one-based row number stored on the spots.
            if (shouldReverseRows)
                rows.Reverse();

            for (int index = 0; index <= rows.Count - 1; index++) {
                long? row = rows[index];

                StackLayout currentStackLayout = new StackLayout {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = innerStackLayoutHorizontalOptions,
                    Orientation = innerStackLayoutOrientation
                };

                // With three rows, index 0 normally takes spots with Row 1; reversed, index 0
                // takes Row 3 (rows.Count minus index) and index 2 takes Row 1.
                List<Api.Models.Serialize.RoomMapSpot.Index> spotsInRow = spots.Where(i => shouldReverseRows ? i.Row == rows.Count - index : i.Row == index + 1).ToList();

                // Both loops index spotsInRow by position, in the order the model lists the spots,
                // so a row must hold at least as many spots as its count or the list indexer
                // throws; the reversed loop also needs a non-null count because Value is read
                // directly. A count of 4 adds positions 3, 2, 1, 0.
                if (shouldReverseColumns)
                    for (int i = (int)row!.Value - 1; i > -1; i--)
                        currentStackLayout.Children.Add(GenerateSpotButton(spotsInRow[i].Number, spotsInRow[i].Id, spotsInRow[i].Disabled));
                else
                    for (int i = 0; i < row; i++)
                        currentStackLayout.Children.Add(GenerateSpotButton(spotsInRow[i].Number, spotsInRow[i].Id, spotsInRow[i].Disabled));

                // Rows are yielded lazily, so buttons are created only when SetupLayout's ForEach
                // walks the sequence.
                yield return currentStackLayout;
            }
        }

        /// <summary>
        /// Virtual so a subclass can restyle or block interaction after the base button is built;
        /// Model must be set. A size of 34 with corner radius 17 makes the button a circle.
        /// </summary>
        protected virtual ExtendedButton GenerateSpotButton(long spotNumber, long spotId, bool isDisabled) {
            ExtendedButton button = new ExtendedButton {
                CornerRadius = 17,
                WidthRequest = 34,
                HeightRequest = 34,
                Text = spotNumber.ToString(),
                TextColor = Color.FromHex(Model!.NewRoomMap.Colours.AvailableText),
                BackgroundColor = Color.FromHex(Model.NewRoomMap.Colours.AvailableFill),
                BorderColor = Color.FromHex(Model.NewRoomMap.Colours.AvailableBorder),
                BorderWidth = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // A spot counts as taken if any existing booking in OccurrenceClientSpots holds this
            // spot id or the spot is flagged disabled; such a button keeps a command only to give
            // feedback.
            if (Model.OccurrenceClientSpots.Any(spot => spot.RoomMapSpot.Id == spotId) || isDisabled) {
                SetButtonDisabled(button);

                button.Command = new Command(() => {
                    // TranslationX follows minus sin(d) times 5 as d runs from 0 to 2π over 250
                    // ms, so the button swings up to 5 units one way, then the other, and ends
                    // back at 0.
                    button.Animate(
                        "shakeAnimation", d => button.TranslationX = -Math.Sin(d) * 5, 0, Math.PI * 2, length: 250,
                        easing: Easing.SinInOut
                    );
                });
            }
            else {
                button.Command = new Command(() => {
                    // Fades from 0.1 to full opacity over 600 ms as tap feedback.
                    button.Animate(
                        "opacityAnimation", d => button.Opacity = d, 0.1, 1, easing: Easing.SinOut, length: 600
                    );

                    // The previous choice returns to the available colours before this one is
                    // marked, so only one button shows as selected; tapping the same button again
                    // just reapplies the selected colours.
                    if (ChosenButton != null && ChosenButton != button)
                        SetButtonAvailable(ChosenButton);

                    SetButtonSelected(button);

                    ChosenButton = button;
                    ChosenId = spotId;
                });
            }

            return button;
        }

        /// <summary>
        /// Each colour helper sets fill, text and border from the room map's colour set, parsing
        /// the model's hex strings with Color.FromHex.
        /// </summary>
        private void SetButtonDisabled(ExtendedButton button) {
            button.BackgroundColor = Color.FromHex(Model!.NewRoomMap.Colours.UnavailableFill);
            button.TextColor = Color.FromHex(Model.NewRoomMap.Colours.UnavailableText);
            button.BorderColor = Color.FromHex(Model.NewRoomMap.Colours.UnavailableBorder);
        }

        protected void SetButtonAvailable(ExtendedButton button) {
            button.BackgroundColor = Color.FromHex(Model!.NewRoomMap.Colours.AvailableFill);
            button.TextColor = Color.FromHex(Model.NewRoomMap.Colours.AvailableText);
            button.BorderColor = Color.FromHex(Model.NewRoomMap.Colours.AvailableBorder);
        }

        protected void SetButtonSelected(ExtendedButton button) {
            button.BackgroundColor = Color.FromHex(Model!.NewRoomMap.Colours.SelectFill);
            button.TextColor = Color.FromHex(Model.NewRoomMap.Colours.SelectText);
            button.BorderColor = Color.FromHex(Model.NewRoomMap.Colours.SelectedBorder);
        }

        private async Task ChooseSpot(long id) {
            // SpotSelectedAction must be set before Confirm is used, as it is invoked with no null
            // check.
            SpotSelectedAction!.Invoke(id);
            // The result is completed before popping, so when OnDisappearing runs during the pop
            // it finds the task done and does not replace true with false.
            SetResult(true);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Created once per page instance, so a page delivers a single result and later SetResult
        /// calls are ignored.
        /// </summary>
        protected TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();

        public async Task<bool> WaitForResult() => await taskSource.Task;

        private void SetResult(bool value) {
            if (taskSource.Task.IsCompleted)
                return;

            taskSource.SetResult(value);
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();

            if (taskSource.Task.IsCompleted)
                return;

            // Leaving the page any other way, such as going back, completes WaitForResult with
            // false.
            SetResult(false);
        }
    }
}
