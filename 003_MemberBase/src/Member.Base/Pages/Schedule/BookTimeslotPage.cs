/*
 * Lets a member choose a start time inside a trainer activity's time slot and then either book it
 * directly or, when the slot has no trainer, pass a narrowed slot to a trainer-selection page.
 * SetupControls builds the controls and reads the club's booking minute interval, SetupLayout
 * arranges them, and UpdateView fills them from TimeSlot, so TimeSlot must be set before
 * UpdateView, OnAppearing or the Time setter run. The time picker is bound to this page's own Time
 * property, whose setter recomputes the end-time label from the service duration. Booking goes
 * through AppointmentsController, and a failure is mapped to a localized message, with a
 * not-enough-credits branch that offers buying a package.
 */
using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Appointments.Create;
using NodaTime;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Member.Base.Services;
using Member.Base.Commands;
using Member.Base.Api.Models.Trainers.Show;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.TimeSlot;
using ErrorIndex = Member.Base.Api.Models.Serialize.Error.Index;

namespace Member.Base.Pages.Schedule
{
    [Ioc.Provides(typeof(BookTimeslotPage))]
    public class BookTimeslotPage : AsyncContentPage
    {

        
        public Api.Models.Serialize.TimeSlot.Index TimeSlot { get; set; }
        public Label DayLabel { get; set; }
        public Label FromTillLabel { get; set; }
        public Label StartLabel { get; set; }
        public Label EndLabel { get; set; }
        public Label EndTimeLabel { get; set; }
        public EmbeddedTimePicker EmbeddedFrom { get; set; }
        public LoadingStackLayout ButtonsLayout { get; set; }
        public Button BookButton { get; set; }
        public Button CancelButton { get; set; }

        /// <summary>
        /// Picker step in minutes; it stays 5 unless the current club settings supply their own
        /// interval.
        /// </summary>
        protected int MinuteInterval { get; set; } = 5;

        protected override void SetupControls()
        {
            base.SetupControls();
            DayLabel = new Label()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutDayHeaderLabel" },
                ClassId = "Day"
            };
            FromTillLabel = new Label()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutLabelFromTill" },
                ClassId = "FromTill"
            };
            StartLabel = new Label()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutStackLayoutStartLabelStart" },
                ClassId = "Start"
            };
            EndLabel = new Label()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutStackLayoutEndLabelEnd" },
                ClassId = "End"
            };

            EndTimeLabel = new Label()
            {
                StyleClass = new string[] { "StackLayoutStackLayoutStackLayoutEndLabelEndTime" },
                ClassId = "EndTime"
            };

            // The club value is cast to int, so any fractional part is dropped before it reaches
            // the picker and the booking check.
            if (Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings != null)
            {
                MinuteInterval = (int)Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings.BookingMinutesInterval;
            }
            EmbeddedFrom = new EmbeddedTimePicker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                MinuteInterval = MinuteInterval
            };
            // The binding path "Time" resolves against the page itself because BindingContext is
            // set to this on the next line, so picker changes can reach the Time setter below.
            EmbeddedFrom.SetBinding(EmbeddedTimePicker.TimeProperty, "Time");

            EmbeddedFrom.BindingContext = this;
            BookButton = new Button()
            {
                StyleClass = new string[] { "ProgressiveBottomLayoutButton" },
                ClassId = "Book",
                Command = new Command(BookButtonCommand),
            };

            CancelButton = new Button
            {
                StyleClass = new string[] { "ProgressiveBottomLayoutButton" },
                Text = Localization.BookTimeslotPage.CancelButton,
                ClassId = "Cancel",
                Command = new Command(CancelCommand),
            };
        }


        protected TimeSpan time = new TimeSpan(0, 0, 0);
        /// <summary>
        /// The setter reads TimeSlot, so it throws if the picker reports a time before TimeSlot is
        /// assigned.
        /// </summary>
        public TimeSpan Time
        {
            get { return time; }
            set
            {
                time = value;
                // End time is the start plus the service duration, e.g. 9:55 + 1 h 30 min gives
                // "11:25"; hours are not zero-padded, and past midnight TimeSpan.Hours drops the
                // day, so 23:00 + 2 h shows "1:00".
                var end = value.Add(new TimeSpan(
                    (int)TimeSlot.TrainerActivity.Service.DurationInHours,
                    (int)TimeSlot.TrainerActivity.Service.DurationInMinutes, 0));

                EndTimeLabel.Text = $"{end.Hours}:{end.Minutes:00}";
            }
        }

        protected async void BookButtonCommand()
        {
            EmbeddedFrom.AndroidForceTimeUpdate();
            var time = EmbeddedFrom.Time;

            // Rejects times off the grid, e.g. with an interval of 15 a start of 10:40 gives 40 %
            // 15 = 10, so an alert naming the interval is shown and nothing is booked.
            if (time.Minutes % MinuteInterval != 0)
            {
                await DisplayAlert(Localization.BookTimeslotPage.Error, string.Format(Localization.BookTimeslotPage.ErrorMessagePattern, MinuteInterval), Localization.BookTimeslotPage.Ok);
                return;
            }

            // With a trainer attached the booking is sent now; the task is handed to
            // ButtonsLayout.WaitFor while it runs.
            if (TimeSlot.TrainerActivity.Trainer != null)
            {
                await ButtonsLayout.WaitFor(BookTimeslot());
            }
            else
            {
                // Without a trainer, the chosen start and start plus duration are turned into a
                // new slot on the original slot's local date, converted back to UTC instants, for
                // BookingTrainersPage to pick a trainer.
                var bookTime = new LocalTime(EmbeddedFrom.Time.Hours, EmbeddedFrom.Time.Minutes);
                var endTime = new LocalTime(EmbeddedFrom.Time.Hours, EmbeddedFrom.Time.Minutes).PlusHours(TimeSlot.TrainerActivity.Service.DurationInHours).PlusMinutes(TimeSlot.TrainerActivity.Service.DurationInMinutes);
                new PushNavigationCommand<Trainers.BookingTrainersPage>(Navigation, page =>
                {
                    page.TimeSlot = new Api.Models.Serialize.TimeSlot.Index()
                    {
                        Since = TimeSlot.Since.ToLocal().Date.At(bookTime).ToUtc().ToInstant(),
                        Till = TimeSlot.Since.ToLocal().Date.At(endTime).ToUtc().ToInstant(),
                        TrainerActivity = TimeSlot.TrainerActivity,
                    };
                }).Execute(null);
            }
        }

        /// <summary>
        /// Sends the create request and reacts to the result: on failure only the first returned
        /// error is considered; on success the user is alerted, the RateMe booking event is awaited
        /// and the app switches to MySchedulePage.
        /// </summary>
        protected virtual async Task BookTimeslot()
        {
            var request = PrepareRequest();
            var resp = await new AppointmentsController().CreateAsync(request);
            if (resp.StatusCode != StatusCode.Success)
            {
                var error = resp?.Appointment?.Errors?.FirstOrDefault();
                if (error == null)
                {
                    await DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, Localization.BookTimeslotPage.FailedBookingAlert.Text, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                }
                else
                {
                    var description = Localization.BookTimeslotPage.FailedBookingAlert.Text;
                    try
                    {
                        // Looks up a message by the error's On and Type in the localized table;
                        // any failed lookup is swallowed and the generic failure text is kept.
                        description = Localization.BookTimeslotPage.Errors[error.On][error.Type];
                    }
                    catch { }
                    // A credits shortage gets a two-button alert where the buy button returns
                    // true.
                    if (error.Type == ErrorIndex.TypeEnum.NotEnoughCredits)
                    {
                        var confirmed = await DisplayAlert(
                            Localization.BookTimeslotPage.FailedBookingAlert.Title,
                            description,
                            Localization.BookTimeslotPage.BuyButton,
                            Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                        if (confirmed)
                        {
                            // TimeSlot.TrainerActivity.Trainer is dereferenced here;
                            // BookButtonCommand only reaches this method when it is not null.
                            var trainerResp = await new TrainersController().ShowAsync(TimeSlot.TrainerActivity.Trainer.Id);
                            if (trainerResp.StatusCode == StatusCode.Success)
                            {
                                new PushNavigationCommand<ServicePackage.TrainerServicePackagesPage>(Navigation, page =>
                                {
                                    page.Trainer = trainerResp.Trainer;
                                    // Prefills the package page's search bar with the service
                                    // title so matching packages are filtered.
                                    page.SearchBar.Text = TimeSlot.TrainerActivity.Service.ServiceTitle;
                                }).Execute(null);
                            }
                        }
                        else
                        {
                            // Declining the purchase sends the user to the trainers page as the
                            // detail page.
                            new DetailNavigationCommand<Trainers.TrainersPage>().Execute(null);
                        }
                        // Returning here stops the generic failure alert below from also
                        // appearing.
                        return;
                    }
                    await DisplayAlert(
                        Localization.BookTimeslotPage.FailedBookingAlert.Title,
                        description,
                        Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                }
            }
            else
            {
                await DisplayAlert(Localization.BookTimeslotPage.SuccessfullBookingAlert);
                await Resolver.Resolve<RateMe>().EventSuccessfullBooking();
                new DetailNavigationCommand<MySchedulePage>().Execute(null);
            }
        }

        protected void CancelCommand()
        {
            // The pop is not awaited, so the command returns before navigation finishes.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Builds a single, non-recurring appointment for the current linked client only, starting
        /// at the picked time on the slot's local date converted to a UTC instant.
        /// </summary>
        protected Api.Models.Appointments.Create.Request PrepareRequest()
        {
            var bookTime = new LocalTime(EmbeddedFrom.Time.Hours, EmbeddedFrom.Time.Minutes);
            var instant = TimeSlot.Since.ToLocal().Date.At(bookTime).ToUtc().ToInstant();


            var request = new Api.Models.Appointments.Create.Request()
            {
                Appointment = new Api.Models.Appointments.Create.Request.AppointmentHash()
                {
                    ClientIds = new List<long>() { Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id },
                    TrainerActivityId = TimeSlot.TrainerActivity.Id,
                    ReccurrenceAttributes = new Api.Models.Appointments.Create.Request.AppointmentHash.ReccurrenceAttributesHash()
                    {
                        Template = Api.Models.Appointments.Create.Request.AppointmentHash.ReccurrenceAttributesHash.TemplateEnum.Single,
                        StartsAt = instant
                    }
                }
            };
            return request;
        }

        /// <summary>
        /// Fills every label and the picker from TimeSlot; the picker is limited to the slot's
        /// local start and end times and starts at the slot start.
        /// </summary>
        public override void UpdateView()
        {
            base.UpdateView();
            var trainer = TimeSlot.TrainerActivity.Trainer;
            // The book button names the trainer by initials when one exists, otherwise it offers
            // to find trainers, matching the two branches of BookButtonCommand.
            BookButton.Text = trainer != null ? string.Format(Localization.BookTimeslotPage.BookButton, trainer.Initials) : Localization.BookTimeslotPage.BookButtonFindTrainers;
            EmbeddedFrom.Time = new TimeSpan(TimeSlot.Since.ToLocal().Hour, TimeSlot.Since.ToLocal().Minute, 0);
            EmbeddedFrom.MinimumTime = new TimeSpan(TimeSlot.Since.ToLocal().Hour, TimeSlot.Since.ToLocal().Minute, 0);
            EmbeddedFrom.MaximumTime = new TimeSpan(TimeSlot.Till.ToLocal().Hour, TimeSlot.Till.ToLocal().Minute, 0);
            DayLabel.Text = TimeSlot.Since.ToLocal().Date.ToString(Localization.SchedulePage.HeaderFormat, Localization.Culture);
            FromTillLabel.Text = TimeSlot.Since.ToLocal().ToString("HH:mm", Localization.Culture) + " - " + TimeSlot.Till.ToLocal().ToString("HH:mm", Localization.Culture);
            StartLabel.Text = Localization.BookTimeslotPage.Starts;
            EndLabel.Text = Localization.BookTimeslotPage.Ends;

            // On Android the separate from-till label is hidden and its text is appended to the
            // day header instead.
            if (Device.RuntimePlatform == Device.Android)
            {
                FromTillLabel.IsVisible = false;
                DayLabel.Text += "   " + FromTillLabel.Text;
            }

            Title = TimeSlot.TrainerActivity.Service.ServiceTitle;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page appears, the picker is reset to the slot start, so a time chosen
            // before navigating away is discarded.
            EmbeddedFrom.Time = new TimeSpan(TimeSlot.Since.ToLocal().Hour, TimeSlot.Since.ToLocal().Minute, 0);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // Created here rather than in SetupControls because it needs both buttons, which
            // SetupControls creates first.
            ButtonsLayout = new LoadingStackLayout()
            {
                Children = { CancelButton, BookButton },
                ClassId = "Buttons"
            };
            if (UIConfig.IsProgressiveBottomBar)
            {
                ButtonsLayout.StyleClass = new string[] { "ProgressiveBottomLayoutHorizontal" };
                ButtonsLayout.ClassId = "ProgressiveBottomLayout Horizontal";
                // Splits the screen width in device-independent units between the two buttons,
                // e.g. 1080 px at density 3 gives 360, so each button requests 180.
                BookButton.WidthRequest = CancelButton.WidthRequest = DeviceDisplay.MainDisplayInfo.Width
                    / DeviceDisplay.MainDisplayInfo.Density / 2;
                // A 2-unit spacer goes between Cancel (index 0) and Book.
                ButtonsLayout.Children.Insert(1, new ContentView
                {
                    WidthRequest = 2
                });
            }

            // Order from top to bottom: day header, slot range, "Starts" label, picker, "Ends"
            // with computed end time, then the buttons.
            Content = new StackLayout()
            {
                Children = {
                    new StackLayout()
                    {
                        StyleClass = new string[] {"StackLayoutStackLayoutDayHeader"},
                        Children = {
                            DayLabel,
                        },
                        ClassId = "DayHeader"
                    },
                    new StackLayout()
                    {
                        StyleClass = new string[] {"StackLayoutStackLayout"},
                        Children =
                        {
                            FromTillLabel,
                            new StackLayout()
                            {
                                Children =
                                {
                                    StartLabel
                                },
                                ClassId = "Start"
                            },
                            EmbeddedFrom,
                            new StackLayout()
                            {
                                StyleClass = new string[] {"StackLayoutStackLayoutStackLayoutEnd"},
                                Children =
                                {
                                    EndLabel,
                                    EndTimeLabel
                                },
                                ClassId = "End"
                            },
                            ButtonsLayout
                        },
                    }
                }
            };
        }
    }
}
