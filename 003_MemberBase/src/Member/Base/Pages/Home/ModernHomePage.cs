/*
 * Builds a member home screen: a cover photo with the profile picture overlapping its lower edge,
 * two configurable round shortcut buttons, a welcome greeting, a booking-ban or strike notice, an
 * occurrence view and social media links. SetupControls creates the controls and SetupLayout
 * positions them in a RelativeLayout whose sizes all derive from the parent width. SetupLayout
 * must run before LoadPageAsync, because LoadPageAsync shows BanInfoLayout, which only
 * SetupBanLayout assigns. LoadPageAsync fetches the profile into Model and the shared session and
 * reads ApplicationSettings; OnPageLoaded then binds the images to Model and applies per-button
 * settings. Picking a new image calls Save, which uploads Model and rebinds both images to the
 * returned user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Views;
using Xamarin.Forms;
using System.Windows.Input;
using Member.Base.Commands;
using Member.Base.Pages.Trainers;
using Member.Base.Resources;
using Member.Base.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Social;
using App.Platform.Commands;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using Member.Base.Api.Models.MobileApplications.Settings;
using Member.Base.Api.Models.Profile.Update;
using Member.Base.Api.Models.Serialize.MobileApplicationButton;
using Xamarin.Essentials;
using Color = Xamarin.Forms.Color;
using Image = Xamarin.Forms.Image;
using Member.Base.Api.Models.Serialize.Profile;

namespace Member.Base.Pages.Home
{
    /// <summary>
    /// Home page variant whose controls are public properties so subclasses can restyle or reorder
    /// them through the virtual layout helpers.
    /// </summary>
    public class ModernHomePage : HomePage
    {
        public PickImageControl CoverImage { get; set; }
        public PickImageControl ProfileImage { get; set; }
        public StackLayout ProfileImageBorder { get; set; }
        public StackLayout BanInfoLayout { get; set; }
        public RobLabeledRoundButton LeftRoundButton { get; set; }
        public RobLabeledRoundButton RightRoundButton { get; set; }
        public Label WelcomeLabel { get; set; }
        public Label BanInfoTitleLabel { get; set; }
        public Label BanInfoMessageLabel { get; set; }
        public Image FacebookButton { get; set; }
        public Image InstagramButton { get; set; }
        public Image TwitterButton { get; set; }
        public Image MemberPinToolbarButton { get; set; }
        /// <summary>
        /// Profile currently displayed; it is the binding context of both image pickers, and Save
        /// sends it as the whole update request.
        /// </summary>
        public Form Model { get; set; }
        /// <summary>
        /// Server-provided app settings whose Buttons list configures the two round buttons in
        /// OnPageLoaded.
        /// </summary>
        public Api.Models.MobileApplications.Settings.Response ApplicationSettings { get; set; }

        /// <summary>
        /// Only creates and configures controls; their placement happens in SetupLayout.
        /// </summary>
        protected override void SetupControls()
        {
            base.SetupControls();


            // Each delegate turns a size x into a constraint on the picker's parent; here the
            // result sits x + 5 in from the parent's width and height, so with a width of 360 and
            // x of 40 it yields 315.
            CoverImage = new PickImageControl(this, false, x => Constraint.RelativeToParent(parent => parent.Width - x - 5), x => Constraint.RelativeToParent(parent => parent.Height - x - 5))
            {
                Placeholder = Ioc.Resolver
                    .Resolve<IRuntimeSettingsService>()
                    .Session.CurrentClubSettings.ClientDefaultCoverWallUrl, 
                ImageChanged = Save,
            };

            // Binds to the CoverPhoto path of whatever BindingContext is set later, which is Model
            // from OnPageLoaded and Save.
            CoverImage.SetBinding(PickImageControl.AttachmentProperty, "CoverPhoto");

            // Centred horizontally and flush with the bottom: with a parent width of 120 and x of
            // 30 the first delegate yields 0.5 * (120 - 30) = 45.
            ProfileImage = new PickImageControl(this, true, x => Constraint.RelativeToParent(parent => 0.5 * (parent.Width - x)), x => Constraint.RelativeToParent(parent => parent.Height - x))
            {
                Placeholder = "member_profile_image_placeholder",
                ImageChanged = Save,
            };

            ProfileImage.SetBinding(PickImageControl.AttachmentProperty, "Image");

            // Has no children; SetupLayout sizes it 8 units larger than the profile image and
            // places it behind it, leaving a 4-unit margin on every side.
            ProfileImageBorder = new StackLayout
            {
                ClassId = "ProfileImageBorder",
            };

            // Default navigation targets; OnPageLoaded replaces the labels and command when a
            // matching button setting exists.
            LeftRoundButton = new RobLabeledRoundButton(Localization.HomePage.BookClassCode, Localization.HomePage.BookClass)
            {
                ClassId = "Left",
                Command = new PushNavigationCommand<ClubSchedulePage>(Navigation),
            };

            RightRoundButton = new RobLabeledRoundButton(Localization.HomePage.BookPTCode, Localization.HomePage.BookPT)
            {
                ClassId = "Right",
                Command = new PushNavigationCommand<TrainersPage>(Navigation),
            };

            // The name comes from the session's CurrentUser at setup time, not from the profile
            // loaded later into Model.
            WelcomeLabel = new Label
            {
                ClassId = "Welcome",
                Text = $"{Localization.HomePage.Welcome}\n{Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.Name}",
            };

            OccurrenceView = Ioc.Resolver.Resolve<HomePageOccurrenceView>();
            OccurrenceView.SetupView(this);

            var clubSettings = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;

            // Each social icon is visible only when the club settings hold a non-blank URL for
            // that network.
            FacebookButton = new Image { Source = "facebook_home_button", IsVisible = !string.IsNullOrWhiteSpace(clubSettings.FacebookUrl) };
            FacebookButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new PushNavigationCommand<FacebookPage>(Navigation) });

            InstagramButton = new Image { Source = "instagram_home_button", IsVisible = !string.IsNullOrWhiteSpace(clubSettings.InstagramUrl) };
            InstagramButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new PushNavigationCommand<InstagramPage>(Navigation) });

            TwitterButton = new Image { Source = "twitter_home_button", IsVisible = !string.IsNullOrWhiteSpace(clubSettings.TwitterUrl) };
            TwitterButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new PushNavigationCommand<TwitterPage>(Navigation) });

            // The title text is filled by LoadPageAsync depending on ban or strike state; the
            // message keeps the fixed warning text.
            BanInfoTitleLabel = new Label { ClassId = "BanTitleLabel" };
            BanInfoMessageLabel = new Label { ClassId = "BanMessageLabel", Text = Localization.HomePage.BanWarningMessage };
        }

        /// <summary>
        /// Wraps the three social icons in an inner stack; overrides can supply a different
        /// arrangement.
        /// </summary>
        protected virtual StackLayout SetupSocialLayout()
        {
            StackLayout layout = new StackLayout
            {
                StyleClass = new[] { "Social" },
                ClassId = "Social",
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            FacebookButton,
                            InstagramButton,
                            TwitterButton
                        }
                    }
                }
            };

            return layout;
        }

        /// <summary>
        /// Starts hidden and is stored in BanInfoLayout, which LoadPageAsync reveals; an override
        /// must assign BanInfoLayout as well, or LoadPageAsync dereferences null.
        /// </summary>
        protected virtual View SetupBanLayout()
        {
            StackLayout layout = new StackLayout
            {
                ClassId = "BanLayout",
                IsVisible = false,
                Children =
                {
                    BanInfoTitleLabel,
                    BanInfoMessageLabel,
                }
            };

            BanInfoLayout = layout;

            return layout;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // All geometry is relative to parent width: the cover fills the top at a 16:9 ratio,
            // so a 360-wide parent gives a cover 202.5 tall.
            Content = new RelativeLayout
            {
                Children =
                {
                    {
                        CoverImage,
                        Constraint.Constant(0),
                        Constraint.Constant(0),
                        Constraint.RelativeToParent(delegate(RelativeLayout parent)
                        {
                            return parent.Width;
                        }),
                        Constraint.RelativeToParent(delegate(RelativeLayout parent)
                        {
                            return parent.Width / 16 * 9;
                        })
                    },
                    {
                        new StackLayout
                        {
                            Children =
                            {
                                new StackLayout
                                {
                                    ClassId = "RobButtons",
                                    Children =
                                    {
                                        LeftRoundButton,
                                        RightRoundButton,
                                    }
                                },
                                new ScrollView
                                {
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Content = new StackLayout
                                    {
                                        Spacing = 0,
                                        Children =
                                        {
                                            WelcomeLabel,
                                            SetupBanLayout(),
                                            OccurrenceView,
                                            SetupSocialLayout()
                                        }
                                    }
                                }
                            }
                        },
                        Constraint.Constant(0),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return parent.Width / 16 * 9 +
                                       ((Device.Idiom == TargetIdiom.Tablet) ? 25 : 0);
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return parent.Width;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return parent.Height - parent.Width / 16 * 9 -
                                       ((Device.Idiom == TargetIdiom.Tablet) ? 25 : 0);
                            })
                    },
                    {
                        ProfileImageBorder,
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                // Image diameter D is a fifth of the width on tablets and a third
                                // elsewhere. For a 360-wide phone D is 120, so the border sits at
                                // x 116 and y 202.5 - 60 - 4 = 138.5 with size 128, centred on the
                                // cover's bottom edge.
                                return (parent.Width -
                                        ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3))) / 2 - 4;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return parent.Width / 16 * 9 -
                                       ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3)) / 2 -
                                       4;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3)) + 2 * 4;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3)) + 2 * 4;
                            })
                    },
                    {
                        ProfileImage,
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return (parent.Width -
                                        ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3))) / 2;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return parent.Width / 16 * 9 -
                                       ((Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3)) / 2;
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return (Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3);
                            }),
                        Constraint.RelativeToParent(
                            delegate(RelativeLayout parent)
                            {
                                return (Device.Idiom == TargetIdiom.Tablet) ? (parent.Width / 5) : (parent.Width / 3);
                            })
                    }
                }
            };
        }

        /// <summary>
        /// Invoked through ImageChanged by either picker. As async void, callers cannot await it;
        /// any exception is caught and discarded, leaving Model and the bindings unchanged.
        /// </summary>
        protected async void Save()
        {
            var request = new Api.Models.Profile.Update.Request
            {
                User = Model
            };

            try
            {
                var response =
                    await new ProfileController()
                        .UpdateAsync(request);

                // A missing response or user keeps the current Model as it is.
                if (response?.User == null)
                {
                    return;
                }

                // A photo cleared locally stays cleared in the new Model whatever the server
                // returned for it; the same rule applies to the profile image below.
                if (Model.CoverPhoto == null)
                {
                    response.User.CoverPhoto = null;
                }

                if (Model.Image == null)
                {
                    response.User.Image = null;
                }

                // Rebinding both pickers makes them show the server's version of the profile.
                Model = response.User;

                ProfileImage.BindingContext = Model;
                CoverImage.BindingContext = Model;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calls ShowAsync a second time when the first call yields no user, and reports failure
        /// through OnPageFailed only when both attempts come back empty.
        /// </summary>
        protected override async Task LoadPageAsync()
        {
            var response = await new ProfileController().ShowAsync();
            var user = response?.User;
            if (user == null)
            {
                user = (await new ProfileController().ShowAsync())?.User;
            }

            if (user == null)
            {
                OnPageFailed();
                return;
            }

            // The session and the page share the same profile object after this assignment.
            Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile = Model = user;
            ApplicationSettings = Ioc.Resolver.Resolve<IRuntimeSettingsService>().AppSettings;

            // Banned users see the ban end date converted to local time in the pattern dd MMM yyyy
            // under the localization culture, upper-cased; a null StrikeOutTill falls back to its
            // type's default. Returning here skips the strike warning.
            if (Model.IsBookingBanned)
            {
                BanInfoTitleLabel.Text = $"{Localization.HomePage.BanTextPattern}\n{Model.StrikeOutTill.GetValueOrDefault().ToDateTimeUtc().ToLocalTime().ToString("dd MMM yyyy", Localization.Culture)}".ToUpper();
                BanInfoMessageLabel.IsVisible = false;
                BanInfoLayout.IsVisible = true;
                return;
            }

            // Not banned but with at least one strike: the title shows the count and the warning
            // message appears. Null or zero strikes leave the notice hidden.
            if (Model.StrikeCount.GetValueOrDefault() > 0)
            {
                BanInfoTitleLabel.Text = string.Format(Localization.HomePage.BanWarningTitlePattern,
                    Model.StrikeCount.Value);
                BanInfoMessageLabel.IsVisible = true;
                BanInfoLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Depends on Model and ApplicationSettings assigned by LoadPageAsync. The first setting
        /// tagged LeftButton or RightButton configures the matching button; when none matches, null
        /// is passed and the button keeps its defaults.
        /// </summary>
        protected override void OnPageLoaded()
        {
            ProfileImage.BindingContext = Model;
            CoverImage.BindingContext = Model;

            SetRoundButtonSettings(
                LeftRoundButton, 
                ApplicationSettings.Buttons.Where(x => x.Button == Api.Models.Serialize.MobileApplicationSection.Button.LeftButton).FirstOrDefault());
            
            SetRoundButtonSettings(
                RightRoundButton, 
                ApplicationSettings.Buttons.Where(x => x.Button == Api.Models.Serialize.MobileApplicationSection.Button.RightButton).FirstOrDefault());
        }

        /// <summary>
        /// Maps a configured section to a navigation command: Classes opens ServicesPage, Products
        /// ServicePackagesPage, Timetable ClubSchedulePage and Trainers TrainersPage; any other
        /// section yields null.
        /// </summary>
        protected ICommand GetCommandForSection(Section section)
        {
            switch (section)
            {
                case Section.Classes:
                    return new PushNavigationCommand<ServicesPage>(Navigation);
                case Section.Products:
                    return new PushNavigationCommand<ServicePackagesPage>(Navigation);
                case Section.Timetable:
                    return new PushNavigationCommand<ClubSchedulePage>(Navigation);
                case Section.Trainers:
                    return new PushNavigationCommand<TrainersPage>(Navigation);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null setting leaves the button untouched; otherwise its labels come from Name and
        /// Title and its command becomes a composite.
        /// </summary>
        protected void SetRoundButtonSettings(RobLabeledRoundButton button, Api.Models.Serialize.MobileApplicationButton.Index buttonSettings)
        {
            if (buttonSettings == null) 
            {
                return;
            }

            // Captures buttonSettings, so the category is written to the shared runtime settings
            // at tap time, not when the button is configured.
            var categoryCommand = new Command(() =>
            {
                Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = buttonSettings.ServiceCategory;
            });

            button.ShortLabel.Text = buttonSettings.Name;
            button.DescriptionLabel.Text = buttonSettings.Title;

            // The category command is listed before the navigation command; the second entry can
            // be null when the section has no mapping.
            button.Command = new CompositeCommand(new ICommand[]
            {
                categoryCommand,
                GetCommandForSection(buttonSettings.Section)
            });
        }
    }
}
