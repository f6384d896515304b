/*
 * Replaces the base booking page's BookTimeslot step: it sends the appointment request built by
 * PrepareRequest and handles the server's answer. On success it shows a confirmation, reports the
 * booking to the shared RateMe instance and switches the detail view to the user's schedule. On
 * failure it shows the first error the response carries, using a localized text when one exists,
 * and offers to buy a package for the slot's trainer; if the user declines and the error says the
 * trainer is unavailable, it switches to the trainers list.
 */
using App.Platform.Api;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base;

using Member.Base.Api.Controllers.Schedule;
using App.Platform.Ioc;
using Member.Base.Commands;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Pages.Trainers;
using System;
using System.Linq;
using Member.Base.Api.Models.Appointments.Create;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.Serialize.Error.Index;

namespace Member.TORBETOR.Pages.Trainers
{
    [Provides(typeof(Member.Base.Pages.Schedule.BookTimeslotPage))]
    public class BookTimeslotPage : Member.Base.Pages.Schedule.BookTimeslotPage
    {
        protected async override System.Threading.Tasks.Task BookTimeslot()
        {
            // The request is built from this page's current state by the inherited PrepareRequest.
            Response response = await new AppointmentsController().CreateAsync(PrepareRequest());

            if (response.StatusCode == StatusCode.Success)
            {
                await DisplayAlert(Localization.BookTimeslotPage.SuccessfullBookingAlert);
                // Resolves the RateMe service from the container so the rating prompt can count
                // this booking.
                await App.Platform.Ioc.Resolver.Resolve<Base.RateMe>().EventSuccessfullBooking();
                new DetailNavigationCommand<MySchedulePage>().Execute(null);
            }
            else
            {
                // Only the first error is used; if the response has no appointment, no error list
                // or an empty one, index is null and the generic failure alert is shown.
                Index index = response?.Appointment?.Errors?.FirstOrDefault();

                if (index == null)
                {
                    await this.DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, Localization.BookTimeslotPage.FailedBookingAlert.Text, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                }
                else
                {
                    string text = Localization.BookTimeslotPage.FailedBookingAlert.Text;

                    // Errors is looked up first by the error's On value and then by its Type; any
                    // exception, such as a missing key, is swallowed and the generic text is kept.
                    try
                    {
                        text = Localization.BookTimeslotPage.Errors[index.On][index.Type];
                    }
                    catch
                    {
                    }

                    // With accept and cancel buttons, DisplayAlert returns true when the user taps
                    // the buy button.
                    bool buy = await this.DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, text, Localization.CreditCardPage.BuyButtonText, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);

                    if (buy)
                    {
                        // Pushes the trainer packages page onto this page's navigation stack,
                        // setting its Trainer from the booked slot's trainer id and name before it
                        // is shown.
                        new PushNavigationCommand<Member.Base.Pages.ServicePackage.TrainerServicePackagesPage>(Navigation, page =>
                        {
                            page.Trainer = new Base.Api.Models.Serialize.Trainer.Show
                            {
                                Id = TimeSlot.TrainerActivity.Trainer.Id,
                                Name = TimeSlot.TrainerActivity.Trainer.Name
                            };
                        }).Execute(null);
                    }
                    else if (index.Type == Index.TypeEnum.TrainerUnavailable)
                    {
                        // Reached only when the user declines and the trainer is unavailable;
                        // other declined errors leave the user on this page.
                        new DetailNavigationCommand<TrainersPage>().Execute(null);
                    }
                }
            }
        }
    }
}
