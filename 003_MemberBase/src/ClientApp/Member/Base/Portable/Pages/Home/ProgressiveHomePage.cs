/*
 * Builds a member home page with a 16:9 cover photo, a profile photo centred on the cover's bottom
 * edge, a welcome label, a scrolling area with the next-session view and a ban or strike notice,
 * and a bar of up to two configurable navigation buttons. SetupControls creates the controls and
 * SetupLayout places them, so SetupLayout must run after SetupControls. SetupLayout also applies
 * the app's button settings to the bottom bar. LoadPageAsync fetches the profile into Model and
 * fills the ban notice, and OnPageLoaded binds both photo controls to Model. Picking a new photo
 * calls Save, which sends Model and rebinds the controls to the returned user.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Providers;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.MobileApplications.Settings;
using Member.Base.Api.Models.Profile.Show;
using Member.Base.Api.Models.Profile.Update;
using Member.Base.Api.Models.Serialize.MobileApplicationButton;
using MobileApplicationSection = Member.Base.Api.Models.Serialize.MobileApplicationSection;
using App.Platform.Ioc;
using Member.Base.Commands;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Scan;
using Member.Base.Pages.Services;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Stopwatch;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Home
{
	public class ProgressiveHomePage : HomePage
	{
		/// <summary>
		/// Static, so it applies to every instance; it is read only while SetupControls builds the
		/// welcome label.
		/// </summary>
		public static bool IsWelcomeNameOnly { get; set; }
		
		/// <summary>
		/// Copied into CoverImage.IsEnabled only when the controls are built, so changing it later
		/// leaves pages that already exist unaffected.
		/// </summary>
		public static bool IsCoverPhotoEditable { get; set; } = true;
		
		public PickImageControl CoverImage { get; set; }
		
		public PickImageControl ProfileImage { get; set; }
		
		public StackLayout BanInfoLayout { get; set; }
		
		public Label WelcomeLabel { get; set; }
		
		public Label BanInfoTitleLabel { get; set; }
		
		public Label BanInfoMessageLabel { get; set; }
		
		public Button LeftButton { get; set; }
		
		public Button RightButton { get; set; }

		public ContentView BottomSeparator { get; set; }

		public AbsoluteLayout BottomLayout { get; set; }
		
		/// <summary>
		/// Both photo controls bind to this object once OnPageLoaded or Save sets their binding
		/// context; their attachment bindings read its CoverPhoto and Image properties.
		/// </summary>
		public Api.Models.Serialize.Profile.Form Model { get; set; }
		
		/// <summary>
		/// Derived pages override this to true so that SetupToolbar adds the scan element.
		/// </summary>
		protected virtual bool IsScanButtonEnabled => false;
		
		protected override void SetupControls()
		{
			base.SetupControls();

			// Each constraint factory receives a value x and pins it x + 5 in from the parent's
			// right and bottom edges; for a 360x202 parent and x = 40 that gives (315, 157). Any
			// newly picked image triggers Save.
			CoverImage = new PickImageControl(
				this,
				false,
				x => Constraint.RelativeToParent(parent => parent.Width - x - 5),
				x => Constraint.RelativeToParent(parent => parent.Height - x - 5))
			{
				Placeholder = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings?.ClientDefaultCoverWallUrl,
				ImageChanged = Save,
				IsEnabled = IsCoverPhotoEditable,
			};
			// The PhotoImage child is removed, and the attachment is bound to CoverPhoto on
			// whatever binding context is set later.
			CoverImage.Children.Remove(CoverImage.PhotoImage);
			CoverImage.SetBinding(PickImageControl.AttachmentProperty, "CoverPhoto");

			// Here x is centred horizontally and placed flush with the bottom: for a 120-wide
			// parent and x = 30, the X value is 45 and the Y value is the parent height minus 30.
			ProfileImage = new PickImageControl(
				this,
				true,
				x => Constraint.RelativeToParent(parent => 0.5 * (parent.Width - x)),
				x => Constraint.RelativeToParent(parent => parent.Height - x))
			{
				AutomationId = "ProfileImageId",
				Placeholder = "member_profile_image_placeholder",
				ImageChanged = Save,
			};
			ProfileImage.Children.Remove(ProfileImage.PhotoImage);
			ProfileImage.SetBinding(PickImageControl.AttachmentProperty, "Image");

			// These texts and commands are only defaults; SetBottomButtonSettings in SetupLayout
			// replaces them or hides the button.
			LeftButton = new Button
			{
				Text = Localization.HomePage.BookClass,
				ClassId = "Left",
				StyleClass = new[] { "ProgressiveBottomLayoutButton" },
				Command = new PushNavigationCommand<ClubSchedulePage>(Navigation) 
			};
			
			RightButton = new Button
			{
				Text = Localization.HomePage.BookPT,
				ClassId = "Left",
				StyleClass = new[] { "ProgressiveBottomLayoutButton" },
				Command = new PushNavigationCommand<TrainersPage>(Navigation) 
			};

			BottomSeparator = new ContentView { StyleClass = new[] { "ProgressiveBottomLayoutContentView" } };
			
			var userName = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser?.Name;
			var welcome = Localization.HomePage.Welcome;
			
			// RemoveEmptyEntries plus the non-blank check guarantee at least one entry, so [0]
			// cannot fail; "A B C" becomes "A".
			if (IsWelcomeNameOnly && !string.IsNullOrWhiteSpace(userName))
			{
				userName = userName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
			}

			welcome = UIConfig.ToUpperIfConfigured(welcome);
			userName = UIConfig.ToUpperIfConfigured(userName);
			
			WelcomeLabel = new Label
			{
				StyleClass = new[] {"LabelWelcome"},
				ClassId = "Welcome",
				Text = $"{welcome}\n{userName}"
			};

			// The occurrence view comes from the container and is headed with the next-session
			// text.
			OccurrenceView = Resolver.Resolve<HomePageOccurrenceView>();
			OccurrenceView.StyleClass = new[] { "HomePageOccurrenceView" };
			OccurrenceView.SetupView(this, Localization.HomePage.YourNextSession);

			BanInfoTitleLabel = new Label
			{
				StyleClass = new[] { "BanLayoutLabel", "BanLayoutLabelBanTitleLabel" },
				ClassId = "BanTitleLabel"
			};

			BanInfoMessageLabel = new Label
			{
				StyleClass = new[] { "BanLayoutLabel", "BanLayoutLabelBanMessageLabel" },
				ClassId = "BanMessageLabel",
				Text = Localization.HomePage.BanWarningMessage
			};

			BottomLayout = new AbsoluteLayout
			{
				ClassId = "ProgressiveBottomLayout",
				StyleClass = new[] { "ProgressiveBottomLayout" },
				Children =
				{
					LeftButton,
					RightButton,
					BottomSeparator
				}
			};

			// Proportional bounds give each button half the bar width. An X of 1 right-aligns the
			// right button.
			AbsoluteLayout.SetLayoutFlags(LeftButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(LeftButton, new Rectangle(0, 0, 0.5, 1));

			AbsoluteLayout.SetLayoutFlags(RightButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(RightButton, new Rectangle(1, 0, 0.5, 1));
			
			// Only X, Y and height are proportional, so the separator is a fixed 2-unit-wide line
			// centred horizontally at full bar height.
			AbsoluteLayout.SetLayoutFlags(BottomSeparator, AbsoluteLayoutFlags.HeightProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
			AbsoluteLayout.SetLayoutBounds(BottomSeparator, new Rectangle(0.5, 0, 2, 1));
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();

			if (IsScanButtonEnabled)
			{
				var scanElement = new TintImage
				{
					StyleClass = new[] { "ToolbarLayoutScanElement" },
					ClassId = "ScanElement",
					GestureRecognizers =
					{
						new TapGestureRecognizer
						{
							Command = new NavigationCommand<EmptyIntent, ScanQrCodePage>(Navigation)
						}
					}
				};

				ToolbarElements.Add(scanElement);
			}
		}
		
		/// <summary>
		/// The layout starts hidden and is stored in BanInfoLayout, which LoadPageAsync shows; an
		/// override must still assign BanInfoLayout.
		/// </summary>
		protected virtual View SetupBanLayout()
		{
			var layout = new StackLayout
			{
				StyleClass = new[] { "BanLayout" },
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

			// The scroll view holds the session view and the ban notice, while BottomLayout sits
			// below it outside the scroll.
			var mainScrollView = new StackLayout
			{
				StyleClass = new[] { "RelativeLayoutStackLayout" },
				Children =
				{
					new ScrollView
					{
						Content = new StackLayout
						{
							StyleClass = new[] { "RelativeLayoutStackLayoutStackLayout" },
							Children =
							{
								new ContentView { StyleClass = new[] { "Separator" }, ClassId = "Separator", StyleId = "Separator" },
								OccurrenceView,
								new ContentView { StyleClass = new[] { "Separator" }, ClassId = "Separator", StyleId = "Separator" },
								SetupBanLayout()
							}
						}
					},
					BottomLayout
				}
			};
			
			var mainLayout = new RelativeLayout();

			// The cover spans the full width at a 16:9 ratio; a 360-wide page gives a 202.5-high
			// cover.
			mainLayout.Children.Add(CoverImage, parent => 0, parent => 0, parent => parent.Width, parent => parent.Width / 16 * 9);

			// For a width of 360 the label starts at 202.5 + 60 = 262.5 with height 157.5 - 60 =
			// 97.5, so it ends at y = 360, equal to the page width.
			mainLayout.Children.Add(WelcomeLabel, parent => 0, parent => parent.Width / 16 * 9 + parent.Width / 6, parent => parent.Width, parent => parent.Width / 16 * 7 - parent.Width / 6);
			
			// The scroll area starts 15 units above the welcome label's bottom and is one unit
			// taller than the remaining space; with 360x640 it spans y 345 to 641.
			mainLayout.Children.Add(mainScrollView, parent => 0, parent => parent.Width - 15, parent => parent.Width, parent => parent.Height - parent.Width + 16);

			// The profile photo is a third of the width on phones and a fifth on tablets; on a
			// 360-wide phone it is 120 square at (120, 142.5), straddling the cover's bottom edge.
			var delimiter = Device.Idiom == TargetIdiom.Tablet ? 5 : 3;
			var profileImageSizeGetter = new Func<RelativeLayout, double>(p => p.Width / delimiter);
			
			mainLayout.Children.Add(
				ProfileImage,
				parent => (parent.Width - profileImageSizeGetter(parent)) / 2,
				parent => parent.Width / 16 * 9 - profileImageSizeGetter(parent) / 2,
				parent => profileImageSizeGetter(parent),
				parent => profileImageSizeGetter(parent));
			
			Content = mainLayout;

			var res = Resolver.Resolve<IRuntimeSettingsService>().AppSettings;

			// If Buttons is null, both lookups yield null, the duplicate check below passes, and
			// both buttons end up hidden.
			var left = res.Buttons?.FirstOrDefault(x => x.Button == MobileApplicationSection.Button.LeftButton);
			var right = res.Buttons?.FirstOrDefault(x => x.Button == MobileApplicationSection.Button.RightButton);

			//if the left button has same properties as right we're just assuming that it isn't set at all
			if (left?.Name == right?.Name &&
			    left?.Title == right?.Title &&
			    left?.Section == right?.Section &&
			    left?.ServiceCategory?.Id == right?.ServiceCategory?.Id)
			{
				// Two identical configurations would show two equivalent buttons, so only the left
				// one is kept.
				right = null;
			}
			
			SetBottomButtonSettings(LeftButton, left);
			SetBottomButtonSettings(RightButton, right);

			if (LeftButton.IsVisible && RightButton.IsVisible)
			{
				return;
			}
			
			// With neither button visible, the whole bar is hidden rather than left as an empty
			// strip.
			if (!LeftButton.IsVisible && !RightButton.IsVisible)
			{
				BottomLayout.IsVisible = false;
				return;
			}
			
			// With one button left, the separator is dropped and that button is stretched over the
			// full bar.
			BottomSeparator.IsVisible = false;

			//if any of bottom buttons is hidden then show the other one in full width
			var buttonToResize = LeftButton.IsVisible ? LeftButton : RightButton;
			AbsoluteLayout.SetLayoutFlags(buttonToResize, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(buttonToResize, new Rectangle(0, 0, 1, 1));
		}
		
		/// <summary>
		/// Because this is async void, callers cannot await it and any exception is swallowed. When
		/// the response has no user, Model is left unchanged.
		/// </summary>
		protected async void Save()
		{
			var request = new Api.Models.Profile.Update.Request { User = Model };
			try
			{
				var response = await new ProfileController().UpdateAsync(request);

				if (response?.User == null)
				{
					return;
				}

				// A photo that is null locally is also cleared on the returned user, so the bound
				// model keeps it null even if the server returns a value.
				if (Model.CoverPhoto == null)
				{
					response.User.CoverPhoto = null;
				}

				if (Model.Image == null)
				{
				    response.User.Image = null;
				}
				
				Model = response.User;
				ProfileImage.BindingContext = Model;
				CoverImage.BindingContext = Model;
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Model and the session profile change only on an OK status; any exception is logged and
		/// the page keeps its previous state.
		/// </summary>
		protected override async Task LoadPageAsync()
		{
			try
			{
				var response = await new ProfileController().ShowAsync();
				
				if (response.StatusCode == StatusCode.OK)
				{
					Model = response.User;

					if (Model != null)
					{
						Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile = Model;
						
						if (Model.IsBookingBanned)
						{
							// The ban end is converted from UTC to local time and formatted with
							// the localization culture; without a date, the second line is empty.
							var banEnd = Model.StrikeOutTill != null ?
								Model.StrikeOutTill?.ToDateTimeUtc().ToLocalTime().ToString("dd MMM yyyy", Localization.Culture) :
								string.Empty;

							BanInfoTitleLabel.Text = $"{Localization.HomePage.BanTextPattern}\n{banEnd}".ToUpper();
							BanInfoMessageLabel.IsVisible = false;
							BanInfoLayout.IsVisible = true;
						}
						else if (Model.StrikeCount.GetValueOrDefault() > 0)
						{
							BanInfoTitleLabel.Text = string.Format(Localization.HomePage.BanWarningTitlePattern, Model.StrikeCount.GetValueOrDefault());
							BanInfoMessageLabel.IsVisible = true;
							BanInfoLayout.IsVisible = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Resolver.Resolve<ILoggingServiceProvider>().Error(e.Message, e);
			}
		}
		
		/// <summary>
		/// Binding here lets the photo controls show the profile that LoadPageAsync stored in
		/// Model.
		/// </summary>
		protected override void OnPageLoaded()
		{
			ProfileImage.BindingContext = Model;
			CoverImage.BindingContext = Model;
		}
		
		/// <summary>
		/// MyDevelopment maps only when an area is given and that area is Stopwatch, Workouts or
		/// MediaFiles. A null or other area, and any unlisted section, falls back to the services
		/// page.
		/// </summary>
		protected ICommand GetCommandForSection(MobileApplicationSection.Section section, MobileApplicationSection.AreaSection? buttonSettingsAreaSection)
		{
			switch (section)
			{
				case MobileApplicationSection.Section.Classes:
					return new PushNavigationCommand<ServicesPage>(Navigation);
				
				case MobileApplicationSection.Section.Products:
					return new PushNavigationCommand<ServicePackagesPage>(Navigation);
				
				case MobileApplicationSection.Section.Timetable:
					return new PushNavigationCommand<ClubSchedulePage>(Navigation);
				
				case MobileApplicationSection.Section.Trainers:
					return new PushNavigationCommand<TrainersPage>(Navigation);
				
				case MobileApplicationSection.Section.MyDevelopment when buttonSettingsAreaSection.HasValue:
					switch (buttonSettingsAreaSection)
					{
						case MobileApplicationSection.AreaSection.Stopwatch:
							return new PushNavigationCommand<StopwatchPage>(Navigation);
						case MobileApplicationSection.AreaSection.Workouts:
							return new NavigationCommand<Api.Models.Serialize.Club.Lookup, WorkoutCategoriesPage>(Navigation);
						case MobileApplicationSection.AreaSection.MediaFiles:
							return new NavigationCommand<Api.Models.Serialize.Club.Lookup, AnnouncementCategoriesPage>(Navigation);
					}
					break;
			}

			return new PushNavigationCommand<ServicesPage>(Navigation);
		}

		/// <summary>
		/// A missing setting or a blank title hides the button.
		/// </summary>
		protected void SetBottomButtonSettings(Button button, Api.Models.Serialize.MobileApplicationButton.Index buttonSettings)
		{
			if (buttonSettings == null || string.IsNullOrWhiteSpace(buttonSettings.Title))
			{
				button.IsVisible = false;
				return;
			}
			
			// The local function captures buttonSettings, so tapping the button sets that button's
			// service category as the current one. A composite command pairs this with the
			// section's navigation.
			var changeSelectedCategoryCommand = new Command(OnChangeSelectedCategory);

			void OnChangeSelectedCategory()
			{
				Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = buttonSettings.ServiceCategory;
			}
					
			button.Text = buttonSettings.Title;
			button.Command = new CompositeCommand(
				changeSelectedCategoryCommand,
				GetCommandForSection(buttonSettings.Section, buttonSettings.AreaSection));
		}
	}
}
