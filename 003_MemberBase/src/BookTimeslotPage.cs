/*
 * Shows a trainer's profile (cover and profile images, name, biography and qualifications) above a
 * Cancel/Book bar, and books the given time slot for the current linked client. The caller sets
 * ModelId and TimeSlot before the page loads. LoadPageAsync fetches the trainer by ModelId,
 * OnPageLoaded copies it into the labels and image bindings, and UpdateView puts the slot
 * trainer's initials on the Book button. Pressing Book runs BookTimeslot, which sends the request
 * built by PrepareRequest. Depending on the outcome it shows an alert and moves to the schedule,
 * the trainers list or the trainer's service packages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Member.Base.Services;
using Member.Base.Pages;

using Xamarin.Forms;

using App.Platform;
using App.Platform.Ioc;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Controls;
using App.Platform.Api;

using Member.Base.Api.Models.Appointments.Create;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Users;
using Member.Base.Pages.Schedule;

using Member.Base.Cells;
using Member.Base.Views;
using Member.Base.Commands;

using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Member.Base.Pages.ServicePackage;
using Member.Base.Extensions;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(BookingTrainerPage))]
    public class BookingTrainerPage : AsyncContentPage
    {
        public PickImageControl CoverImage { get; set; }
        public PickImageControl ProfileImage { get; set; }
        public LoadingStackLayout ButtonsLayout { get; set; }
        public Button BookButton { get; set; }
        public Button CancelButton { get; set; }
        public StackLayout ProfileImageBorder { get; set; }

        public Label NameLabel { get; set; }

        public Label BiographyTitleLabel { get; set; }
        public Label BiographyLabel { get; set; }

        public Label QualificationsTitleLabel { get; set; }
        public Label QualificationsLabel { get; set; }

        public Button ServicePackagesButton { get; set; }

        /// <summary>
        /// Id of the trainer to show; only LoadPageAsync reads it, so it must be set before the
        /// page loads.
        /// </summary>
        public long ModelId { get; set; }
        public Api.Models.Serialize.Trainer.Show Model { get; set; }
        /// <summary>
        /// Slot being booked; UpdateView and PrepareRequest dereference TimeSlot.TrainerActivity,
        /// so it must be set before either runs, and it supplies the activity id, start time and
        /// trainer for the request and its follow-ups.
        /// </summary>
        public Api.Models.Serialize.TimeSlot.Index TimeSlot { get; set; }

        /// <summary>
        /// A subclass that returns false turns a not-enough-credits failure into a plain alert
        /// followed by a return to the trainers list, instead of offering to buy a service package.
        /// </summary>
        protected virtual bool ShouldShowBuyAlertIfNotEnoughCredits { get { return true; } }

        protected override void SetupControls()
        {
            base.SetupControls();

            // The cover is display-only. Its picture comes from the CoverPhoto property of the
            // binding context set in OnPageLoaded, and the constraint factories handed to the
            // control offset from the parent's right and bottom edges by the given amount plus 5.
            this.CoverImage = new PickImageControl(this, circle: false, xConstraint: x => Constraint.RelativeToParent((parent) => parent.Width - x - 5), yConstraint: y => Constraint.RelativeToParent(parent => parent.Height - y - 5)) {
                Placeholder = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
                Enabled = false,
            };
            this.CoverImage.SetBinding(PickImageControl.AttachmentProperty, "CoverPhoto");

            // Circular, display-only and bound to the trainer's Image property; the constraint
            // factories centre horizontally (half of the parent width minus the size) and align to
            // the parent's bottom.
            this.ProfileImage = new PickImageControl(this, circle: true, xConstraint: x => Constraint.RelativeToParent((parent) => 0.5 * (parent.Width - x)), yConstraint: y => Constraint.RelativeToParent(parent => parent.Height - y)) {
                Placeholder = "trainer_profile_image_placeholder",
                Enabled = false,
            };
            this.ProfileImage.SetBinding(PickImageControl.AttachmentProperty, "Image");

            this.ProfileImageBorder = new StackLayout {
                ClassId = "ProfileImageBorder"
            };

            this.NameLabel = new Label {
                StyleClass = new[] { "RelativeLayoutLabelName" },
                ClassId = "Name"
            };
            this.BiographyTitleLabel = new Label {
                ClassId = "Title",
                Text = Localization.TrainerPage.BiographyTitle,
            };
            this.BiographyLabel = new Label {
                ClassId = "Section",
            };

            this.QualificationsTitleLabel = new Label {
                ClassId = "Title",
                Text = Localization.TrainerPage.QualificationsTitle,
            };
            this.QualificationsLabel = new Label {
                ClassId = "Section",
            };

            // The push lambda reads Model when the command runs, so the page receives whatever
            // trainer has been loaded by then.
            this.ServicePackagesButton = new Button {
                Text = "Service Packages",
                ClassId = "ServicePackages",
                Command = new PushNavigationCommand<TrainerServicePackagesPage>(this.Navigation, page => { page.Trainer = this.Model; }),
            };

            // ButtonsLayout is only created later in SetupLayout, but this lambda reads it when
            // the button is pressed, by which point it exists. BookTimeslot is started and its
            // task is handed to WaitFor.
            this.BookButton = new Button {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                ClassId = "Book",
                Command = new Xamarin.Forms.Command(() => this.ButtonsLayout.WaitFor(this.BookTimeslot()))
            };

            this.CancelButton = new Button {
                Text = Localization.TrainerPage.BookingFlowCancelButton,
                ClassId = "Cancel",
                Command = new Xamarin.Forms.Command(CancelCommand)
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            this.ButtonsLayout = new LoadingStackLayout {
                ClassId = "Buttons",
                Children = {
                    this.CancelButton,
                    this.BookButton,
                },
            };

            var baseStackLayout = new StackLayout {
                Children = {
                    new ScrollView { Content = GetInfoSection() },
                    this.ButtonsLayout,
                }
            };

            var relLayout = new RelativeLayout();
            // The cover keeps a 16:9 ratio to the page width; for a width of 360 it is 202.5 high.
            relLayout.Children.Add(
                this.CoverImage,
                xConstraint: Constraint.RelativeToParent(parent => 0d),
                yConstraint: Constraint.RelativeToParent(parent => 0d),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Width / 16 * 9)
            );

            // The border is the profile square grown by 4 on every side. At width 360 that gives x
            // 116, y 138.5 and a side of 128, so it sits behind the image as a frame.
            int borderWidth = 4;
            relLayout.Children.Add(
                this.ProfileImageBorder,
                xConstraint: Constraint.RelativeToParent(parent => (parent.Width / 3d) - borderWidth),
                yConstraint: Constraint.RelativeToParent(parent => (parent.Width / 16 * 9) - (parent.Width / 6) - borderWidth),
                widthConstraint: Constraint.RelativeToParent(parent => (parent.Width / 3d) + (2 * borderWidth)),
                heightConstraint: Constraint.RelativeToParent(parent => (parent.Width / 3d) + (2 * borderWidth))
            );

            // The profile square is a third of the width and is raised by half its side, so it
            // straddles the cover's bottom edge. At width 360 it is 120 wide at x 120, y 142.5.
            relLayout.Children.Add(
                this.ProfileImage,
                xConstraint: Constraint.RelativeToParent(parent => (parent.Width / 3d)),
                yConstraint: Constraint.RelativeToParent(parent => (parent.Width / 16 * 9) - (parent.Width / 6)),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width / 3d),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Width / 3d)
            );

            // Info and buttons start just below the profile image and fill the rest of the height;
            // at width 360 they begin at y 262.5.
            relLayout.Children.Add(
                baseStackLayout,
                xConstraint: Constraint.RelativeToParent(parent => 0),
                yConstraint: Constraint.RelativeToParent(parent => (parent.Width / 16 * 9) + (parent.Width / 6)),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height - (parent.Width / 16 * 9) - (parent.Width / 6))
            );

            this.Content = relLayout;
        }

        protected StackLayout GetInfoSection()
        {
            var stackLayout = new StackLayout {
                StyleClass = new[] { "RelativeLayoutScrollViewStackLayout" },
                ClassId = "InfoSection"
            };

            stackLayout.Children.Add(NameLabel);

            stackLayout.Children.Add(BiographyTitleLabel);
            stackLayout.Children.Add(BiographyLabel);

            stackLayout.Children.Add(QualificationsTitleLabel);
            stackLayout.Children.Add(QualificationsLabel);

            return stackLayout;
        }

        public override void UpdateView()
        {
            base.UpdateView();

            // The BookButton format string receives the initials of the trainer taken from
            // TimeSlot, not from the loaded Model.
            this.BookButton.Text = string.Format(Localization.BookTimeslotPage.BookButton, TimeSlot.TrainerActivity.Trainer.Initials);
        }

        protected override async Task LoadPageAsync()
        {
            // On a non-Ok status Model keeps its previous value (null on first load), and
            // OnPageLoaded then leaves the view unfilled.
            var showResp = await new TrainersController().ShowAsync(this.ModelId);
            if (showResp.StatusCode == StatusCode.Ok)
                this.Model = showResp.Trainer;
        }

        protected override void OnPageLoaded()
        {
            if (this.Model == null)
                return;
            
            this.NameLabel.Text = this.Model.Name;

            // Each title is hidden together with its body whenever that text is null or empty.
            this.BiographyTitleLabel.IsVisible = !String.IsNullOrEmpty(this.Model.Bio);
            this.BiographyLabel.IsVisible = !String.IsNullOrEmpty(this.Model.Bio);
            this.BiographyLabel.Text = HtmlUtility.ExpandHtmlEntities(this.Model.Bio);
           
            this.QualificationsTitleLabel.IsVisible = !String.IsNullOrEmpty(this.Model.Qualifications);
            this.QualificationsLabel.IsVisible = !String.IsNullOrEmpty(this.Model.Qualifications);
            this.QualificationsLabel.Text = HtmlUtility.ExpandHtmlEntities(this.Model.Qualifications);

            // Setting these binding contexts is what resolves the Image and CoverPhoto bindings
            // made in SetupControls.
            this.ProfileImage.BindingContext = this.Model;
            this.CoverImage.BindingContext = this.Model;
        }
        #region Actions

        protected Request PrepareRequest()
        {
            // Books exactly one appointment (Single template) starting at TimeSlot.Since, for a
            // list holding only the current linked client's id.
            return new Request {
                Appointment = new Request.AppointmentHash {
                    ClientIds = new List<long> { App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id },
                    TrainerActivityId = TimeSlot.TrainerActivity.Id,
                    ReccurrenceAttributes = new Request.AppointmentHash.ReccurrenceAttributesHash {
                        Template = Request.AppointmentHash.ReccurrenceAttributesHash.TemplateEnum.Single,
                        StartsAt = TimeSlot.Since
                    }
                }
            };
        }

        protected async Task BookTimeslot()
        {
            var request = this.PrepareRequest();
            var response = await new AppointmentsController().CreateAsync(request);

            if (response.StatusCode != StatusCode.Ok) {
                // Only the first reported error decides the message and the follow-up navigation.
                var error = response.Appointment?.Errors?.FirstOrDefault();

                // A failure that carries no error detail gets the generic failure alert and
                // nothing else.
                if (error == null)
                {
                    await DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, Localization.BookTimeslotPage.FailedBookingAlert.Text, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                    return;
                }

                // The generic text is the fallback. Any exception from the nested lookup, such as
                // an unknown On or Type key, is swallowed and leaves it in place.
                var errorString = Localization.BookTimeslotPage.FailedBookingAlert.Text;
                try
                {
                    errorString = Localization.BookTimeslotPage.Errors[error.On][error.Type];
                } catch(Exception) { }


                if (error.Type == Api.Models.Serialize.Error.Index.TypeEnum.NotEnoughCredits && ShouldShowBuyAlertIfNotEnoughCredits)
                {
                    // With two buttons, DisplayAlert resolves true for the Buy button; any other
                    // answer sends the user to the trainers list.
                    if(!await DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, errorString, Localization.BookTimeslotPage.BuyButton, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton)) 
                    {
                        if(error.Type == Api.Models.Serialize.Error.Index.TypeEnum.NotEnoughCredits)
                            new DetailNavigationCommand<TrainersPage>().Execute(null);

                        return;
                    }
                    // The trainer is fetched again by the slot's trainer id rather than reusing
                    // Model; if that call fails the method returns without any further message.
                    var trainerResp = await new TrainersController().ShowAsync(TimeSlot.TrainerActivity.Trainer.Id);

                    if (trainerResp.StatusCode != StatusCode.Ok)
                        return;

                    // The service packages page opens already filtered by the booked service's
                    // title, and UpdateView is called so the filter applies immediately.
                    new PushNavigationCommand<TrainerServicePackagesPage>(this.Navigation, page => {
                        page.Trainer = trainerResp.Trainer;
                        page.SearchBar.Text = this.TimeSlot.TrainerActivity.Service.ServiceTitle;
                        page.UpdateView();
                    }).Execute(null);

                    return;
                }
                else {
                    // Reached for any other error type, or for not enough credits when the buy
                    // offer is disabled. In that last case the user is sent on to the trainers
                    // list after the alert.
                    await DisplayAlert(Localization.BookTimeslotPage.FailedBookingAlert.Title, errorString, Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);

                    if (error.Type == Api.Models.Serialize.Error.Index.TypeEnum.NotEnoughCredits)
                        new DetailNavigationCommand<TrainersPage>().Execute(null);
                }

                return;
            }

            // Reached only on an Ok response. The booking event is reported after the success
            // alert is dismissed, and then the schedule becomes the detail page.
            await DisplayAlert(Localization.BookTimeslotPage.SuccessfullBookingAlert);
            await App.Platform.Ioc.Resolver.Resolve<RateMe>().EventSuccessfullBooking();
            new DetailNavigationCommand<MySchedulePage>().Execute(null);
        }


        protected void CancelCommand()
        {
            // The pop is started without awaiting it, so the command returns at once.
            Navigation.PopAsync();
        }

        #endregion
    }
}
