/*
 * A trainer profile page. A 16:9 cover image sits across the top, and the profile image is centred
 * on the cover's bottom edge. Below the cover are the feedback and book buttons, a scrollable
 * name/biography/qualifications section, and a service packages button. The base page calls
 * SetupControls to build the controls, SetupLayout to position them, LoadPageAsync to fetch the
 * trainer by ModelId, and then OnPageLoaded to fill the controls. The navigation buttons read
 * Model when tapped and hand it to the page they push.
 */
using System;
using Xamarin.Forms;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Api.Controllers.Users;
using App.Platform;
using App.Platform.Api;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Services;
using Member.Base.Views;
using Newtonsoft.Json;
using App.Platform.Ioc;
using System.Threading.Tasks;
using Member.Base.Api.Models.Trainers.Show;
using Member.Base.Commands;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(TrainerPage))]
    public class TrainerPage : AsyncContentPage
    {
        public PickImageControl CoverImage { get; set; }

        public PickImageControl ProfileImage { get; set; }

        public StackLayout ProfileImageBorder { get; set; }

        public RobLabeledRoundButton FeedbackButton { get; set; }

        public RobLabeledRoundButton BookButton { get; set; }

        public Label NameLabel { get; set; }

        public Label BiographyTitleLabel { get; set; }

        public Label BiographyLabel { get; set; }

        public Label QualificationsTitleLabel { get; set; }

        public Label QualificationsLabel { get; set; }

        public Button ServicePackagesButton { get; set; }

        /// <summary>
        /// The id sent to TrainersController.ShowAsync. It must be set before the page loads;
        /// TrainersPage sets it when navigating here.
        /// </summary>
        public long ModelId { get; set; }

        /// <summary>
        /// Stays null until a load returns OK. OnPageLoaded treats null as a failed load.
        /// </summary>
        public Api.Models.Serialize.Trainer.Show Model { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            // The placeholder comes from the current club settings in the runtime session.
            CoverImage = new PickImageControl(this, false, x => Constraint.RelativeToParent(parent => parent.Width - x - 5),
                x => Constraint.RelativeToParent(parent => parent.Height - x - 5))
            {
                Placeholder = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
                Enabled = false
            };
            // The binding path is the property name CoverPhoto. It only resolves once OnPageLoaded
            // sets BindingContext to Model.
            CoverImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.CoverPhoto));

            ProfileImage = new PickImageControl(this, true, 
                x => Constraint.RelativeToParent(parent => 0.5 * (parent.Width - x)),
                x => Constraint.RelativeToParent(parent => parent.Height - x))
            {
                Placeholder = "trainer_profile_image_placeholder",
                Enabled = false
            };
            ProfileImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.Image));

            ProfileImageBorder = new StackLayout { ClassId = "ProfileImageBorder" };

            // The command reads Model when it runs, so a tap before loading finishes passes null
            // to FeedbackPage.
            FeedbackButton = new RobLabeledRoundButton("M", Localization.TrainerPage.FeedbackButton)
            {
                ClassId = "Message",
                Command = new PushNavigationCommand<FeedbackPage>(Navigation, page => { page.Trainer = Model; })
            };

            BookButton = new RobLabeledRoundButton("B", Localization.TrainerPage.BookButton)
            {
                ClassId = "Book",
                Command = new PushNavigationCommand<TrainerActivitiesPage>(Navigation, page => { page.Trainer = Model; })
            };

            NameLabel = new Label { StyleClass = new[] { "RelativeLayoutLabelName" }, ClassId = "Name" };

            BiographyTitleLabel = new Label { ClassId = "Title", Text = Localization.TrainerPage.BiographyTitle };
            BiographyLabel = new Label { ClassId = "Section" };

            QualificationsTitleLabel = new Label { ClassId = "Title", Text = Localization.TrainerPage.QualificationsTitle };
            QualificationsLabel = new Label { ClassId = "Section" };

            ServicePackagesButton = new Button
            {
                ClassId = "ServicePackages",
                Text = Localization.TrainerPage.ServicePackagesButton,
                Command = new PushNavigationCommand<TrainerServicePackagesPage>(Navigation, page => { page.Trainer = Model; })
            };
        }

        /// <summary>
        /// Stacks the round button row, a scrollable info section, and the service packages button.
        /// It is virtual so a subclass can supply a different bottom block.
        /// </summary>
        protected virtual StackLayout SetupBottomLayout()
        {
            var stack = new StackLayout();

            stack.Children.Add(new StackLayout
            {
                ClassId = "RobButtons",

                Children = { FeedbackButton, BookButton }
            });

            stack.Children.Add(new ScrollView { Content = GetInfoSection() });

            stack.Children.Add(ServicePackagesButton);
            
            return stack;
        }

        /// <summary>
        /// Adds the labels in display order: name, biography title and text, then qualifications
        /// title and text.
        /// </summary>
        protected StackLayout GetInfoSection()
        {
            var infoSectionStackLayout = new StackLayout { StyleClass = new[] { "RelativeLayoutScrollViewStackLayout" }, ClassId = "InfoSection" };
            infoSectionStackLayout.Children.Add(NameLabel);
            infoSectionStackLayout.Children.Add(BiographyTitleLabel);
            infoSectionStackLayout.Children.Add(BiographyLabel);
            infoSectionStackLayout.Children.Add(QualificationsTitleLabel);
            infoSectionStackLayout.Children.Add(QualificationsLabel);
            return infoSectionStackLayout;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var bottomWrapper = SetupBottomLayout();

            var layout = new RelativeLayout();

            // The cover spans the full width at a 16:9 height. For example, width 360 gives height
            // 202.5.
            layout.Children.Add(CoverImage, parent => 0, parent => 0, parent => parent.Width,
                parent => parent.Width / 16 * 9);

            var borderWidth = 4;
            
            // On tablets, the bottom block starts 25 units below the cover instead of directly
            // under it.
            var stackMargin = Device.Idiom == TargetIdiom.Tablet ?  25 : 0;
            
            // The bottom block takes the remaining height. For example, width 360 and height 640
            // on a phone give y = 202.5 and height 437.5.
            layout.Children.Add(bottomWrapper,
                parent => 0,
                parent => parent.Width / 16 * 9 + stackMargin,
                parent => parent.Width,
                parent => parent.Height - parent.Width / 16 * 9 - stackMargin
            );

            // The profile image's side is a third of the page width on phones and a fifth on
            // tablets; width 360 on a phone gives 120.
            var delimiter = Device.Idiom == TargetIdiom.Tablet ?  5 : 3;
            Func<RelativeLayout, double> profileImageSizeGetter = p => p.Width / delimiter;
            
            // The border is centred horizontally and on the cover's bottom edge, and extends
            // borderWidth beyond the image on every side. With width 360 it sits at (116, 138.5)
            // with side 128.
            layout.Children.Add(ProfileImageBorder,
               parent => (parent.Width - profileImageSizeGetter.Invoke(parent)) / 2 - borderWidth,
               parent => (parent.Width / 16 * 9) - (profileImageSizeGetter.Invoke(parent) / 2) - borderWidth,
               parent => profileImageSizeGetter.Invoke(parent) + 2 * borderWidth,
               parent => profileImageSizeGetter.Invoke(parent) + 2 * borderWidth);

            // Added after the border and the bottom block, so it draws on top of both. With width
            // 360 it sits at (120, 142.5) with side 120.
            layout.Children.Add(ProfileImage,
               parent => (parent.Width - profileImageSizeGetter.Invoke(parent)) / 2,
               parent => (parent.Width / 16 * 9) - (profileImageSizeGetter.Invoke(parent) / 2),
               parent => profileImageSizeGetter.Invoke(parent),
               parent => profileImageSizeGetter.Invoke(parent));

            Content = layout;
        }

        protected override async Task LoadPageAsync()
        {
            var response = await new TrainersController().ShowAsync(ModelId);

            // On any status other than OK, Model is left as it was, which is null on a first load.
            if (response.StatusCode == StatusCode.OK)
            {
                Model = response.Trainer;
            }
        }

        protected override void OnPageLoaded()
        {
            if (Model == null)
            {
                OnPageFailed();
                return;
            }
            NameLabel.Text = Model.Name;
            // The title and text of each section are hidden when the value is null or empty. The
            // ?? "" keeps null from reaching ExpandHtmlEntities.
            BiographyTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
            BiographyLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
            BiographyLabel.Text = HtmlUtility.ExpandHtmlEntities(Model.Bio ?? "");
            QualificationsTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
            QualificationsLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
            QualificationsLabel.Text = HtmlUtility.ExpandHtmlEntities(Model.Qualifications ?? "");
            // Setting the binding context here lets the bindings made in SetupControls pick up
            // Image and CoverPhoto.
            ProfileImage.BindingContext = Model;
            CoverImage.BindingContext = Model;
        }
    }
}
