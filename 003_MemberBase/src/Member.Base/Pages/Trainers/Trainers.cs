/*
 * Three list and detail pages for booking. The trainer list loads time slots for one service,
 * location and time window, shows each trainer once, and on tap opens the trainer page with the
 * tapped trainer's activity. The locations list filters the saved locations by a search keyword
 * and, when a bottom toolbar exists, by region; a tap makes the tapped location current and goes
 * back. The last page places the trainer's cover image, an overlapping profile image, a scrolling
 * info section and a fixed book bar with relative constraints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using Xamarin.Forms;
using Member.Base.Api.Controllers.Schedule;
using TimeSlot = Member.Base.Api.Models.Serialize.TimeSlot;
using Trainer = Member.Base.Api.Models.Serialize.Trainer;
using Location = Member.Base.Api.Models.Serialize.Location;
using Member.Base.Api.Models.Appointments.TimeSlots;
using Member.Base.Commands;
using Member.Base.Services;
using Member.Base.Cells;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;

namespace Member.Base.Pages.Trainers
{
	[Provides(typeof(BookingTrainersPage))]
	public class BookingTrainersPage : AsyncBaseListViewPage<TrainerCell>
    {
		/// <summary>
		/// Must be set before loading, since LoadPageAsync builds its request from this slot's
		/// service, location and time range.
		/// </summary>
		public TimeSlot.Index TimeSlot { get; set; }
		/// <summary>
		/// Filled by LoadPageAsync and read by OnItemTapped to find the tapped trainer's activity.
		/// </summary>
		public List<TimeSlot.Index> TimeSlots { get; set; }

		public override void UpdateView()
		{
			SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;

			base.UpdateView();
		}

		protected override void SetupControls()
		{
			base.SetupControls();

			this.BottomToolbar = new LinkedClientsBottomToolbar();
			this.ToolbarLocationsButton = GetToolbarLocationsButton(false);
		}

		protected override void SetupLayout()
		{
			// With the progressive bar, the separate locations button is dropped and a roller
			// toolbar carries both locations and linked clients.
			if (UIConfig.IsProgressiveBottomBar)
			{
				this.ToolbarLocationsButton = null;

				this.BottomToolbar = new RollersBottomToolbar().WithLocations(true).WithLinkedClients().Build();
			}

			base.SetupLayout();
		}

		protected override Task OnItemTapped(object item)
		{
			new PushNavigationCommand<BookingTrainerPage>(Navigation,
				(page) =>
				{
					// The trainer page gets the tapped trainer's Id and this page's slot, whose
					// TrainerActivity is then swapped for the one from the loaded slots.
					page.ModelId = (item as Trainer.Index).Id;
					page.TimeSlot = this.TimeSlot;
					// Picks the first loaded slot with the tapped trainer and the same service;
					// First throws if no slot matches, so TimeSlots must already hold the tapped
					// trainer's slots.
					page.TimeSlot.TrainerActivity = this.TimeSlots.Where(x => x.TrainerActivity.Trainer.Id == (item as Trainer.Index).Id && x.TrainerActivity.Service.Id == this.TimeSlot.TrainerActivity.Service.Id).First().TrainerActivity;
				}
			).Execute(null);

			return Task.FromResult(false);
		}

		protected override void SetupListViewHeader()
		{
			ListView.Header = SearchBar;
		}

		protected override async Task LoadPageAsync()
		{
			var request = new Request()
			{
				ServiceId = TimeSlot.TrainerActivity.Service.Id,
				LocationId = TimeSlot.TrainerActivity.Location.RealId,
				Since = TimeSlot.Since,
				Till = TimeSlot.Till,
				ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current?.Id
			};

			var response = await new AppointmentsController().TimeSlotsAsync(request);
			if (response.StatusCode == StatusCode.Ok)
			{
				TimeSlots = response.TimeSlots;
				// Several slots can share a trainer, so grouping by Id keeps the first trainer
				// object per Id: slots for trainers A, B, A list A then B. If TimeSlots is null,
				// ItemsSource becomes null.
				ListView.ItemsSource =
					TimeSlots?
						.Select(x => x.TrainerActivity.Trainer)
						.GroupBy(trainer => trainer.Id)
						.Select(group => group.FirstOrDefault());
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			UpdateView();
		}
	}

	[Provides(typeof(LocationsPage))]
	public class LocationsPage : AsyncBaseListViewPage<LocationCell>
	{
		private string _selectedRegionName;

		protected override Task LoadPageAsync()
		{
			// A null search text becomes empty, and an empty keyword matches every name because
			// Contains("") is true.
			var keyword = (this.SearchBar.Text ?? "").ToLower();

            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            var allLocations = locations.All;

            if (BottomToolbar != null)
            {
                // Uses the region picked in the toolbar, else the current region's name; if no
                // region has that name, regionId is null and the filter compares each RegionId
                // against null.
                var regionId = locations.Regions.FirstOrDefault(x => x.Name == (_selectedRegionName ?? locations.CurrentRegion.Name))?.Id;
                allLocations = allLocations.Where(l => l.RegionId == regionId).ToList();
            }

            ListView.ItemsSource = allLocations.Where(x => x.Name.ToLower().Contains(keyword)).ToList();
            
			return Task.FromResult(true);
		}

		protected override async Task OnItemTapped(object item)
		{
			Resolver.Resolve<IRuntimeSettingsService>().Locations.Current = item as Location.Index;
			await Navigation.PopAsync();
		}

		protected override void SetupListViewHeader()
		{
			ListView.Header = SearchBar;
		}

		protected override void SetupLayout()
		{
            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            // Without a current region no region toolbar is built, so the region filter in
            // LoadPageAsync is skipped unless the base page supplies a toolbar.
            if (locations.CurrentRegion == null)
            {
                base.SetupLayout();
                return;
            }

			Picker regionsPicker = null;

			if (UIConfig.IsProgressiveBottomBar)
			{
				this.BottomToolbar = new RollersBottomToolbar().WithRegions((region) =>
				{
					// A selected region with non-empty search text only clears the text; otherwise
					// the current intent is set again.
					this._selectedRegionName = region?.Name;
					if (!string.IsNullOrEmpty(SearchBar.Text))
						SearchBar.Text = string.Empty;
					else
						this.SetIntent(this.Intent);
				}).Build();
				this.BottomToolbar.TranslationY = 1;
			}
			else
			{
				// The picker stays hidden; the toolbar command focuses it on the main thread so
				// the platform shows its choices.
				regionsPicker = new Picker()
				{
					IsVisible = false,
					ItemsSource = locations.Regions.Select(r => r.Name).ToArray()
				};

				this.BottomToolbar = new BottomToolbar(new Command(() =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						regionsPicker.Focus();
					});
				}), null);

				regionsPicker.SelectedIndexChanged += (sender, e) =>
				{
					// The picked region name is stored for filtering and also shown as the toolbar
					// title.
					this._selectedRegionName = BottomToolbar.Title = locations.Regions[regionsPicker.SelectedIndex].Name;
					if (!string.IsNullOrEmpty((SearchBar).Text))
						(SearchBar).Text = string.Empty;
					else
						this.SetIntent(this.Intent);
				};
				// Setting the initial item fires SelectedIndexChanged, so the toolbar title and
				// stored region start at the current region.
				regionsPicker.SelectedItem = locations.CurrentRegion.Name;
			}

			base.SetupLayout();

			// The picker is added only after base.SetupLayout, and Content is cast to StackLayout,
			// so the base must have built a StackLayout by then.
			if (!UIConfig.IsProgressiveBottomBar)
				(this.Content as StackLayout).Children.Add(regionsPicker);
		}

		public override void UpdateView()
		{
			base.UpdateView();

			Title = Localization.LocationsPage.Title;

			this.SearchBar.Placeholder = Localization.LocationsPage.SearchPlaceholder;
		}
	}

    public class ProgressiveBookingTrainerPage : BookingTrainerPage
    {
        /// <summary>
        /// Subclasses return false to hide the whole bottom buttons layout.
        /// </summary>
        protected virtual bool IsBookButtonEnabled => true;

        protected override void SetupLayout()
        {
            var stackMargin = Device.Idiom == TargetIdiom.Tablet ? 25 : 0;
            var bottomLayoutHeight = 80;

            var layout = new RelativeLayout();

            var stackLayout = GetInfoSection();
            // Puts a separator after the info section's first child.
            stackLayout.Children.Insert(1, new ContentView() { StyleClass = new[] { "Separator" }, ClassId = "Separator", StyleId = "Separator" });

            this.BiographyTitleLabel.Text = "\n" + this.BiographyTitleLabel.Text + "\n";
            this.QualificationsTitleLabel.Text = "\n" + this.QualificationsTitleLabel.Text + "\n";

            this.CoverImage.Children.Remove(this.CoverImage.PhotoImage);
            // The cover is full width at a 16:9 height; at width 360 it is 202.5 high.
            layout.Children.Add(CoverImage,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Width / 16 * 9));

            // Profile image side is a third of the width on phones and a fifth on tablets: 120 at
            // width 360.
            var profileImageSizeGetter = new Func<RelativeLayout, double>(p => p.Width / (Device.Idiom == TargetIdiom.Tablet ? 5 : 3));
            layout.Children.Add(new ScrollView
            {
                Content = stackLayout
            },
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.RelativeToParent(parent => parent.Width / 16 * 9 + stackMargin + parent.Width / 6),
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Height - p.Width / 16 * 9 - stackMargin - bottomLayoutHeight - p.Width / 6));

            this.ProfileImage.Children.Remove(this.ProfileImage.PhotoImage);
            layout.Children.Add(this.ProfileImage,
                xConstraint: Constraint.RelativeToParent(p => (p.Width - profileImageSizeGetter(p)) / 2),
                yConstraint: Constraint.RelativeToParent(p => p.Width / 16 * 9 - profileImageSizeGetter(p) / 2),
                widthConstraint: Constraint.RelativeToParent(p => profileImageSizeGetter(p)),
                heightConstraint: Constraint.RelativeToParent(p => profileImageSizeGetter(p)));

            layout.Children.Add(this.ButtonsLayout = new LoadingStackLayout
            {
                StyleClass = new[] { "ProgressiveBottomLayout" },
                ClassId = "ProgressiveBottomLayout",
                Children =
                {
                    BookButton
                }
            },
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.RelativeToParent(parent => parent.Height - bottomLayoutHeight),
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => bottomLayoutHeight));

            if (!IsBookButtonEnabled)
                this.ButtonsLayout.IsVisible = false;

            this.Content = layout;
        }

        public override void UpdateView()
        {
            base.UpdateView();

            this.BookButton.Text = Localization.TrainerPage.BookButton.ToUpper();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            NameLabel.Text = UIConfig.ToUpperIfConfigured(NameLabel.Text);
            NameLabel.StyleClass = new[] { "RelativeLayoutLabelName", "ProgressiveBold" };
            NameLabel.ClassId += " ProgressiveBold";
        }
    }
}
