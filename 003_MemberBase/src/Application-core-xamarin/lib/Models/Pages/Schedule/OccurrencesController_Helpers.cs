/*
 * Turns a Join or Leave action response from the occurrences controller into one localized alert
 * on the calling page, written as extension methods on the page. One method handles a result that
 * carries warnings and shows them under a wait-list title. The other handles a failed booking and
 * picks a title and message from the violation flags. In both, flags are tested in a fixed order
 * and each match overwrites the message chosen so far, so the last match that is reached decides
 * what the user reads. Neither method changes the result: both only read the page's localization
 * strings and await the page's alert.
 */
using App.Platform.Forms.Pages;
using Member.Base.Api.Controllers.Schedule;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    /// <summary>
    /// <see cref="OccurrencesController"/> helpers class.
    /// </summary>
    public static class OccurrencesControllerHelpers
    {
        /// <summary>
        /// Display warnings for occurence result.
        /// </summary>
        /// <param name="result">Controller `Join` or `Leave` action response result.</param>
        public static async Task DisplayWarningsForOccurenceResult(this AsyncContentPageWithIntent<EmptyIntent> page, OccurrencesController.ActionResponse result)
        {
            // A null result, null inner result or null warnings collection ends the method with no
            // alert. The individual warning flags are read only once the collection is present.
            if (result?.Result?.Warnings == null)
            {
                return;
            }

            // The title stays the wait-list string for every warning; only the message varies.
            var alertTitle = page.Localization.OccurrencePage.AddedToWaitList;
            var alertMessage = string.Empty;

            // These first two checks are plain ifs, so a message they set is replaced when any
            // flag in the else-if chain below is also true. For example,
            // AlreadyBookedViolatedWarning together with SpotUnavailableWarning shows the
            // spot-unavailable text.
            if (result.Result.AlreadyBookedViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.AlreadyBookedViolatedWarning;
            }

            if (result.Result.ScheduleViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.ScheduleViolatedWarning;
            }

            // Within this else-if chain only the first true flag is used, so
            // ClientAgeViolatedWarning outranks every flag after it even if several are set.
            if (result.Result.ClientAgeViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.ClientAgeViolatedWarning;
            }
            else if (result.Result.DailyBookingLimitViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.DailyBookingLimitViolatedWarning;
            }
            else if (result.Result.DailyBookingServiceLimitViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.DailyBookingServiceLimitViolatedWarning;
            }
            else if (result.Result.AlreadyCancelledWarning)
            {
                alertMessage = page.Localization.OccurrencePage.AlreadyCancelledWarning;
            }
            else if (result.Result.UnknownErrorWarning)
            {
                alertMessage = page.Localization.OccurrencePage.UnknownErrorWarning;
            }
            else if (result.Result.DuplicatedBookingViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.DuplicatedBookingViolatedWarning;
            }
            else if (result.Result.FutureBookingLimitViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.FutureBookingLimitViolatedWarning;
            }
            else if (result.Result.FutureBookingServiceLimitViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.FutureBookingServiceLimitViolatedWarning;
            }
            else if (result.Result.SpotUnavailableWarning)
            {
                alertMessage = page.Localization.OccurrencePage.SpotUnavailableWarning;
            }
            else if (result.Result.WaitListLimitWarning)
            {
                alertMessage = page.Localization.OccurrencePage.WaitListLimitWarning;
            }
            else if (result.Result.LocationClientsLimitExcessViolatedWarning)
            {
                alertMessage = page.Localization.OccurrencePage.LocationClientsLimitExcessViolatedWarning;
            }
            else if (result.Result.LocationTrainersLimitExcessViolationWarning)
            {
                alertMessage = page.Localization.OccurrencePage.LocationTrainersLimitExcessViolationWarning;
            }

            // When no flag matches, the message stays empty and nothing is shown, even though a
            // warnings collection was present.
            if (!string.IsNullOrEmpty(alertMessage))
            {
                await page.DisplayAlert(alertTitle, alertMessage, page.Localization.OccurrencePage.Ok);
            }
        }

        /// <summary>
        /// Display alert for errors in occurence result.
        /// </summary>
        /// <param name="result">Controller `Join` or `Leave` action response result.</param>
        public static async Task DisplayAlertForErrorsInOccurenceResult(this AsyncContentPageWithIntent<EmptyIntent> page, OccurrencesController.ActionResponse result)
        {
            // Default title for a response with no inner result. The message then stays empty, so
            // only the title and the OK button appear.
            var alertTitle = page.Localization.OccurrencePage.BookingFailed;
            var alertMessage = string.Empty;

            // Unlike the warnings method, a missing result still produces an alert, so the caller
            // always gets feedback for a failed action.
            if (result?.Result == null)
            {
                await page.DisplayAlert(alertTitle, alertMessage, page.Localization.OccurrencePage.Ok);
                return;
            }

            // Generic fallback pair, shown when the result exists but none of the flags below is
            // set.
            alertTitle = page.Localization.OccurrencePage.CantJoin;
            alertMessage = page.Localization.OccurrencePage.CantJoinMessage;

            // Every check below is an independent if, so each true flag overwrites the message of
            // any earlier one. For example, ScheduleViolated together with WaitingListConflicts
            // shows the booking-failed title with the waiting-list message.
            if (result.Result.ScheduleViolated)
            {
                alertTitle = page.Localization.OccurrencePage.BookingFailed;

                alertMessage = page.Localization.OccurrencePage.ScheduleViolatedMessage;
            }

            if (result.Result.CreditsViolated)
            {
                alertMessage = page.Localization.OccurrencePage.CreditsViolatedMessage;
            }

            if (result.Result.CreditsCannotUsed)
            {
                alertMessage = page.Localization.OccurrencePage.CreditsCannotUsedMessage;
            }

            // Only this flag and ScheduleViolated change the title. If both are set, this later
            // one wins and the attendees-count header is shown.
            if (result.Result.AttendeesCountViolated)
            {
                alertTitle = page.Localization.OccurrencePage.AttendeesCountViolatedHeader;

                alertMessage = page.Localization.OccurrencePage.AttendeesCountViolatedMessage;
            }

            if (result.Result.AlreadyBookedViolated)
            {
                alertMessage = page.Localization.OccurrencePage.AlreadyBookedViolatedMessage;
            }

            if (result.Result.TimeFrameViolated)
            {
                alertMessage = page.Localization.OccurrencePage.TimeFrameViolatedMessage;
            }

            if (result.Result.DailyBookingLimitViolated)
            {
                alertMessage = page.Localization.OccurrencePage.DailyBookingLimitViolatedMessage;
            }

            if (result.Result.DailyBookingServiceLimitViolated)
            {
                alertMessage = page.Localization.OccurrencePage.DailyBookingServiceLimitViolatedMessage;
            }

            if (result.Result.AlreadyCancelled)
            {
                alertMessage = page.Localization.OccurrencePage.AlreadyCancelledMessage;
            }

            if (result.Result.UnknownError)
            {
                alertMessage = page.Localization.OccurrencePage.UnknownErrorMessage;
            }

            if (result.Result.DuplicatedBookingViolated)
            {
                alertMessage = page.Localization.OccurrencePage.DuplicatedBookingViolatedMessage;
            }

            if (result.Result.AlreadyRefunded)
            {
                alertMessage = page.Localization.OccurrencePage.AlreadyRefundedMessage;
            }

            if (result.Result.FutureBookingLimitViolated)
            {
                alertMessage = page.Localization.OccurrencePage.FutureBookingLimitViolatedMessage;
            }

            if (result.Result.FutureBookingServiceLimitViolated)
            {
                alertMessage = page.Localization.OccurrencePage.FutureBookingServiceLimitViolatedMessage;
            }

            if (result.Result.ClientAgeViolated)
            {
                alertMessage = page.Localization.OccurrencePage.ClientAgeViolatedMessage;
            }

            if (result.Result.StrikePeriodViolated)
            {
                alertMessage = page.Localization.OccurrencePage.StrikePeriodViolatedMessage;
            }

            if (result.Result.SpotUnavailable)
            {
                alertMessage = page.Localization.OccurrencePage.SpotUnavailableMessage;
            }

            if (result.Result.WaitListLimit)
            {
                alertMessage = page.Localization.OccurrencePage.WaitListLimitMessage;
            }

            if (result.Result.WaitListNotEnabled)
            {
                alertMessage = page.Localization.OccurrencePage.WaitListNotEnabledMessage;
            }

            if (result.Result.ClassHasAlreadyStartedViolation)
            {
                alertMessage = page.Localization.OccurrencePage.ClassHasAlreadyStartedViolationMessage;
            }

            if (result.Result.LocationClientsLimitExcessViolated)
            {
                alertMessage = page.Localization.OccurrencePage.LocationClientsLimitExcessViolatedMessage;
            }

            if (result.Result.LocationTrainersLimitExcessViolation)
            {
                alertMessage = page.Localization.OccurrencePage.LocationTrainersLimitExcessViolationMessage;
            }

            // This is the last check, so its message takes precedence over every other flag.
            if (result.Result.WaitingListConflicts)
            {
                alertMessage = page.Localization.OccurrencePage.WaitingListConflictsMessage;
            }

            // Awaited, so the caller resumes only after the user dismisses the alert.
            await page.DisplayAlert(alertTitle, alertMessage, page.Localization.OccurrencePage.Ok);
        }
    }
}
