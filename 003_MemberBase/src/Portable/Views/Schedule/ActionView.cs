/*
 * Shows one booking button for a schedule occurrence and picks one of several states for it: a
 * booking action, a countdown until booking opens, a fixed opening date, add-to-calendar, or
 * read-only. Callers pass an occurrence to UpdateView, which works out the booking window and sets
 * the button's text, command and style class. Tapping an action button raises ActionRequested with
 * the first action from the bound item's Actions list. The add-to-calendar state runs its own
 * permission, calendar-choice and event-creation flow. During a countdown a MasterTimer drives
 * UpdateTimer, which at zero adds Join to the occurrence and re-runs UpdateView; Dispose releases
 * that timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Utils;

using Member.Base.Api;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Services;

using NodaTime;

using Plugin.Calendars;
using Plugin.Calendars.Abstractions;

using Xamarin.Essentials;
using Xamarin.Forms;

using Action = Member.Base.Api.Models.Serialize.Occurrence.Action;
using View = Xamarin.Forms.View;

namespace Member.Base.Views.Schedule
{
    public class ActionView<T> : StackLayout
    {
        /// <summary>
        /// Labels for list rows. Static fields of a generic class exist once per closed type, and
        /// each one is filled by resolving Localization on first use of that type, so Localization
        /// must be registered before any ActionView&lt;T&gt; is touched. Here Wait maps to the
        /// plain Join label.
        /// </summary>
        public static Dictionary<Action, string> ShortTranslations = new Dictionary<Action, string>
        {
            {Action.Join, Resolver.Resolve<Localization>().Book},
            {Action.Cancel, Resolver.Resolve<Localization>().Cancel},
            {Action.Decline, Resolver.Resolve<Localization>().Decline},
            {Action.LateCancel, Resolver.Resolve<Localization>().LateCancel},
            {Action.Wait, Resolver.Resolve<Localization>().Join},
            {Action.Leave, Resolver.Resolve<Localization>().Leave},
        };

        /// <summary>
        /// Labels for the detail page, where Wait and Leave use the longer wait-list wording
        /// instead of the short forms.
        /// </summary>
        public static Dictionary<Action, string> FullTranslations = new Dictionary<Action, string>
        {
            {Action.Join, Resolver.Resolve<Localization>().Book},
            {Action.Cancel, Resolver.Resolve<Localization>().Cancel},
            {Action.Decline, Resolver.Resolve<Localization>().Decline},
            {Action.LateCancel, Resolver.Resolve<Localization>().LateCancel},
            {Action.Wait, Resolver.Resolve<Localization>().JoinWaitList},
            {Action.Leave, Resolver.Resolve<Localization>().LeaveWaitList},
        };

        /// <summary>
        /// Countdown timer, set only while the booking-opens countdown is showing; Dispose releases
        /// it.
        /// </summary>
        private MasterTimer _timer;

        /// <summary>
        /// Per-instance copy of the chosen label table, so UpdateTranslations changes only this
        /// view and never the shared static tables.
        /// </summary>
        private Dictionary<Action, string> actionTranslations;

        public bool IsOnDetailPage { get; }
        protected ExtendedButton ActionButton { get; set; }
        protected ActivityIndicator ActivityIndicator { get; set; }

        /// <summary>
        /// Write-only. Locking shows the spinner in place of the button and blanks its text;
        /// unlocking only swaps visibility back, so the label is restored by the next UpdateView
        /// call.
        /// </summary>
        public bool Locked
        {
            set
            {
                ActivityIndicator.IsVisible = value;
                ActionButton.IsVisible = !value;
                if (value)
                    ActionButton.Text = "";
            }
        }

        public ActionView(bool isOnDetailPage)
        {
            IsOnDetailPage = isOnDetailPage;
            // Detail pages get the full wait-list labels and list rows get the short ones.
            actionTranslations = new Dictionary<Action, string>(isOnDetailPage ? FullTranslations : ShortTranslations);

            // Hidden until UpdateView picks a state that shows it.
            ActionButton = new ExtendedButton
            {
                StyleClass = new[] { "ActionViewActionButton" },
                ClassId = "ActionButton",
                IsVisible = false
            };

            ActivityIndicator = new ActivityIndicator
            {
                StyleClass = new[] { "ActionViewActivityIndicator" },
                IsRunning = true,
                IsVisible = false
            };

            Children.Add(ActionButton);
            Children.Add(ActivityIndicator);
        }

        /// <summary>
        /// Raised by OnActionButtonClicked with the tapped item and its first action.
        /// </summary>
        public event System.Action<T, Action> ActionRequested;

        /// <summary>
        /// Upserts labels: existing keys are overwritten, new keys are added, and keys not in
        /// translations keep their current text. The change shows on the next UpdateView.
        /// </summary>
        public void UpdateTranslations(Dictionary<Action, string> translations)
        {
            foreach (var pair in translations)
            {
                if (actionTranslations.ContainsKey(pair.Key))
                    actionTranslations[pair.Key] = pair.Value;
                else
                    actionTranslations.Add(pair.Key, pair.Value);
            }
        }

        public void UpdateView(IOccurrence occurrence)
        {
            if (occurrence == null)
                return;

            // Example: an occurrence at 18:00 with a 24-hour restriction gets a booking start of
            // 18:00 the day before. Without a restriction no start is passed and the window check
            // is skipped.
            if (occurrence.RestrictToBookInAdvanceTimeInHours != null)
            {
                var bookingStartDate = occurrence.OccursAt.Minus(Duration.FromHours((double)occurrence.RestrictToBookInAdvanceTimeInHours));

                UpdateView(
                    occurrence.Actions,
                    occurrence.ServiceCategoryId,
                    occurrence.ServiceId,
                    occurrence.IsReadonly,
                    occurrence,
                    bookingStartDate);
            }
            else
            {
                UpdateView(
                    occurrence.Actions,
                    occurrence.ServiceCategoryId,
                    occurrence.ServiceId,
                    occurrence.IsReadonly,
                    occurrence);
            }
        }

        /// <summary>
        /// Each call first resets the button command and style class, then sets one state.
        /// Exceptions, including a missing label in actionTranslations, are logged rather than
        /// thrown, so the view keeps whatever was set before the failure.
        /// </summary>
        private void UpdateView(List<Action> actions, long serviceCategoryId, long serviceId, bool isReadonly, IOccurrence occurrence, Instant? bookingStartDate = null)
        {
            string timeFormat;
            var sProd = String.Empty;

            try
            {
                ActionButton.Command = new Command<T>(OnActionButtonClicked);
                StyleClass = new[] { "ActionView" };

                var schedulePageLocalization = Resolver.Resolve<Localization>().OccurrencePage;
                // The not-yet-open state applies only on the detail page, for non-read-only
                // occurrences whose booking start is still in the future; list rows fall through
                // to the normal checks.
                if (
                    !isReadonly &&
                    bookingStartDate != null &&
                    IsOnDetailPage &&
                    bookingStartDate > Instant.FromDateTimeOffset(DateTimeOffset.Now))
                {
                    StyleClass = new[] { "ActionViewDetailPageReadonly" };
                    ClassId = "DetailPageReadonly";

                    ActionButton.IsVisible = true;
                    ActionButton.IsEnabled = true;
                    // The button is enabled but has no command, so it shows text without acting on
                    // taps.
                    ActionButton.Command = null;

                    // While seconds remain, a ticking countdown is shown; otherwise the fixed
                    // opening date is formatted in the clock's time zone and upper-cased.
                    if (occurrence.SecondsUntilBookingOpen > 0)
                    {
                        // The doubled braces leave a literal {0} placeholder for UpdateTimer to
                        // fill.
                        timeFormat = $"{schedulePageLocalization.BookingOpens} {{0}}";
                        // Each callback runs UpdateTimer, which counts SecondsUntilBookingOpen
                        // down by one per call.
                        _timer = new MasterTimer(
                            t => { UpdateTimer(occurrence, timeFormat); },
                            0,
                            1000);
                    }
                    else
                    {
                        ActionButton.Text = schedulePageLocalization.BookingOpens + bookingStartDate.Value.InZone(Resolver.Resolve<Clock>().TimeZone)
                            .ToString(schedulePageLocalization.BookingAvailableDateFormat, Resolver.Resolve<Localization>().Culture).ToUpper();
                    }
                }
                else
                {
                    var session = Resolver.Resolve<IRuntimeSettingsService>().Session;

                    var isBookingBanned = session.CurrentUserProfile?.IsBookingBanned ?? false;
                    // Strike lists hold ids as strings, so the numeric ids are converted before
                    // lookup. Missing club settings count as no strike.
                    var isCategoryStrike = session.CurrentClubSettings?.StrikeServiceCategoryIds.Contains(serviceCategoryId.ToString()) ?? false;
                    var isServiceStrike = session.CurrentClubSettings?.StrikeServiceIds.Contains(serviceId.ToString()) ?? false;

                    // A booking-banned user still gets the action when neither the category nor
                    // the service is on a strike list. A null Actions list makes the count test
                    // false.
                    if (!isReadonly && (actions?.Count > 0) && (!isBookingBanned || (!isCategoryStrike && !isServiceStrike)))
                    {
                        // Only the first action is offered, and its name also forms the style
                        // class, for example ActionViewJoin.
                        var action = actions.First();
                        ActionButton.IsEnabled = true;

                        ActionButton.Text = actionTranslations[action];
                        ActionButton.CommandParameter = occurrence;
                        StyleClass = new[] { $"ActionView{action}" };
                        ClassId = action.ToString();
                        ActionButton.IsVisible = true;
                    }
                    else if (isReadonly && IsOnDetailPage)
                    {
                        ActionButton.IsEnabled = true;
                        ActionButton.Text = schedulePageLocalization.AddToCalendar;
                        ActionButton.CommandParameter = occurrence;
                        ActionButton.Command = new Command<IOccurrence>(OnAddToCalendar);

                        StyleClass = new[] { "ActionViewAddToCalendar" };
                        ClassId = "AddToCalendar";
                        ActionButton.IsVisible = true;
                    }
                    else if (IsOnDetailPage)
                    {
                        ActionButton.Text = schedulePageLocalization.NoBookingAvailable;
                        ActionButton.Command = null;
                        StyleClass = new[] { "ActionViewDetailPageReadonly" };

                        ClassId = "DetailPageReadonly";
                    }
                    else
                    {
                        StyleClass = new[] { "ActionViewReadonly" };
                        ClassId = "Readonly";
                        ActionButton.IsVisible = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // sProd is always empty at this point.
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex.Message, ex, sProd);
            }
        }

        /// <summary>
        /// Reads the Actions property of the command parameter by name through Kvc. A missing,
        /// non-list or empty value ends the call silently.
        /// </summary>
        protected void OnActionButtonClicked(T sender)
        {
            if (!(Kvc.GetPropertyValue(sender, "Actions") is List<Action> actions) || actions.Count <= 0) return;
            ActionRequested(sender, actions.FirstOrDefault());
        }

        /// <summary>
        /// async void, so errors are caught and logged here because no caller can observe them.
        /// </summary>
        private async void OnAddToCalendar(IOccurrence occurrence)
        {
            try
            {
                var permissionService = Resolver.Resolve<IPermissionsService>();
                var requestResult = await permissionService.CheckAndRequestPermissionsAsync<Permissions.BasePermission>(new Permissions.CalendarRead(), new Permissions.CalendarWrite());
                var remindersResult = await permissionService.CheckAndRequestPermissionAsync(new Permissions.Reminders());

                // Calendar read and write must both be granted. The reminders permission is
                // optional and only decides whether a reminder is attached.
                if (requestResult.Values.Any(x => x != PermissionStatus.Granted)) return;

                var page = App.Platform.Forms.Application.Instance.MainPage;
                var localization = Resolver.Resolve<Localization>();

                Calendar selectedCalendar = null;
                var calendars = (await CrossCalendars.Current.GetCalendarsAsync()).Where(c => c.CanEditEvents);
                // The sheet lists only editable calendars, with Cancel and Create New Calendar as
                // extra buttons.
                var selectCalendarResult = await page.DisplayActionSheet(localization.SelectCalendar, localization.Cancel, localization.CreateNewCalendar, calendars.Select(x => x.Name).ToArray());
                // Choosing Cancel usually matches no calendar name, which leaves selectedCalendar
                // null so nothing is written; an empty new-calendar name does the same.
                if (selectCalendarResult == localization.CreateNewCalendar)
                {
                    var newCalendarName = await Resolver.Resolve<IExtendedAlert>().ShowEntryAlert(localization.EnterCalendarName, null, localization.Done, localization.Cancel);
                    if (!string.IsNullOrEmpty(newCalendarName))
                    {
                        selectedCalendar = await CrossCalendars.Current.CreateCalendarAsync(newCalendarName);
                    }
                }
                else
                {
                    // If several calendars share a name, the first match is used.
                    selectedCalendar = calendars.FirstOrDefault(x => x.Name == selectCalendarResult);
                }


                if (selectedCalendar != null)
                {
                    // Times are passed as UTC, and the end is the start plus the occurrence
                    // duration.
                    var startTime = occurrence.OccursAt.ToDateTimeUtc();
                    // The title is ServiceTitle, the localized "at" word and Place, joined by
                    // spaces.
                    var calendarEvent = new CalendarEvent
                    {
                        Name = occurrence.ServiceTitle + " " + localization.At + " " + occurrence.Place,
                        Start = startTime,
                        End = startTime + occurrence.Duration.ToTimeSpan()
                    };

                    if (remindersResult == PermissionStatus.Granted)
                    {
                        // A single reminder one hour before the start.
                        calendarEvent.Reminders = new List<CalendarEventReminder> { new CalendarEventReminder() { TimeBefore = TimeSpan.FromHours(1) } };
                    }

                    await CrossCalendars.Current.AddOrUpdateEventAsync(selectedCalendar, calendarEvent);
                    await page.DisplayAlert(string.Format(localization.AddCalendarEventSuccessPattern, selectedCalendar.Name), null, localization.OccurrencePage.Ok);
                }
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Marshals to the main thread, since the button text must be set there.
        /// </summary>
        private void UpdateTimer(IOccurrence occurrence, string timeFormat)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (occurrence.SecondsUntilBookingOpen > 0)
                {
                    // Shows minutes and seconds only: 125 seconds gives 02m05s, and because whole
                    // hours are not shown, 3725 seconds also gives 02m05s.
                    var timeBeforeBookingOpens = string.Format(timeFormat, TimeSpan.FromSeconds(occurrence.SecondsUntilBookingOpen).ToString("mm\\mss\\s"));

                    ActionButton.Text = timeBeforeBookingOpens;
                    occurrence.SecondsUntilBookingOpen -= 1;
                }
                else
                {
                    // At zero: stop the timer, mark booking as open on the occurrence itself and
                    // append Join, then re-run UpdateView. That call now skips the countdown
                    // branch and offers the first action if the checks allow it.
                    Dispose();

                    occurrence.RestrictToBookInAdvanceTimeInHours = null;
                    occurrence.SecondsUntilBookingOpen = -1;
                    occurrence.Actions.Add(Action.Join);

                    UpdateView(occurrence);
                }
            });
        }

        /// <summary>
        /// Can be called more than once; a second call finds no timer.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
