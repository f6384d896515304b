/*
 * Base content page driven by an intent. SetupUI builds the controls, then the layout, then the
 * toolbar, so the later steps can use controls made first. The loading, loaded and failed
 * callbacks hand off to overridable layout hooks. The failure view's button calls Reload, which
 * re-applies the current intent. When asked, the page keeps the screen awake while it is visible,
 * and it shows a locations button only when more than one location exists.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Forms.Pages;
using Member.Base.Views;
using Member.Base.Commands;
using Member.Base.Pages.Trainers;
using Member.Base.Services;

namespace Member.Base.Pages
{
    public class AsyncContentPageWithIntent<TIntent> : AsyncPage<TIntent>
    {
        /// <summary>
        /// Set after the first OnAppearing, so only later appearances count as reappearing.
        /// </summary>
        private bool _isInited;
        private Localization _localization;

        protected Button ToolbarStarButton { get; set; }
        public Button ToolbarLocationsButton { get; set; }

        public BaseBottomToolbar BottomToolbar { get; set; }

        public ActivityIndicator ActivityIndicator { get; set; }
        public PageLoadFailedView PageLoadFailedView { get; set; }

		/// <summary>
		/// Zero on iOS and 24 on every other platform.
		/// </summary>
		public int AndroidStatusBarHeight => Device.RuntimePlatform == Device.iOS ? 0 : 24;

        /// <summary>
        /// Resolved on first use and cached for later calls.
        /// </summary>
        public Localization Localization => _localization ?? (_localization = Resolver.Resolve<Localization>());

        protected bool UseParentLogic { get; set; }  = true;

        public bool ShouldKeepScreenActive { get; set; }

		protected override void OnAppearing()
        {
			base.OnAppearing();

            // Runs on every appearance except the first one.
            if (_isInited)
                OnRealReappearing();

			_isInited = true;

			// Paired with OnDisappearing, which turns the flag off again when the page leaves.
			if (ShouldKeepScreenActive)
				Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			if (ShouldKeepScreenActive)
				Xamarin.Essentials.DeviceDisplay.KeepScreenOn = false;
		}

		protected virtual void OnRealReappearing()
        {
            BottomToolbar?.Update();
        }

		protected override void OnPageLoading()
		{
			base.OnPageLoading();

			SetupLoadingLayout();

			if (ToolbarLocationsButton != null)
			{
				// Shows the current location's code each time a load begins.
				ToolbarLocationsButton.Text = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.NameCode;
			}
		}

		protected override System.Threading.Tasks.Task LoadPageAsync()
        {

            return System.Threading.Tasks.Task.FromResult(true);
        }

        protected override void SetupUI()
        {
            SetupControls();
            SetupLayout();
            SetupToolbar();
        }

		protected Button GetToolbarLocationsButton(bool locked)
        {
			// A locked button gets no command, so tapping it does nothing.
			if (locked)
            {
                var button = new Button();
				button.ClassId = "ToolbarLockedLocationsButton";

				return button;
			}
			else
            {
				var button = new Button();
				button.ClassId = "ToolbarLocationsButton";
				button.Command = new PushNavigationCommand<LocationsPage>(Navigation);

				return button;
			}
		}

		protected virtual void SetupControls()
        {
			ActivityIndicator = new ActivityIndicator
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				IsRunning = true,
			};
			ActivityIndicator.SetStyleClass("LoadingPageActivityIndicator");

			PageLoadFailedView = new PageLoadFailedView();
			// Retry from the failure view goes through Reload, so a subclass that overrides Reload
			// also changes what retry does.
			PageLoadFailedView.Button.Command = new Command(() =>
			{
				Reload();
			});
		}

        protected virtual void SetupLoadingLayout()
        { }

        protected virtual void SetupLoadedLayout()
        { }

        protected virtual void SetupFailedLayout()
        {
            var layout = new StackLayout();

            if (PageLoadFailedView != null)
            {
                layout.Children.Add(PageLoadFailedView);
            }

            // Replaces the whole page content, leaving only the failure view when there is one.
            Content = layout;
        }

        protected virtual void SetupLayout()
        { }

        protected virtual void SetupToolbar()
        {
            if (ToolbarLocationsButton != null)
            {
                // With one location or none there is nothing to switch to, so the button stays off
                // the toolbar.
                if (Resolver.Resolve<IRuntimeSettingsService>()
                    .Locations.All.Count > 1)
                {
                    ToolbarElements.Add(ToolbarLocationsButton);
                }
            }
        }

		public virtual void Reload()
        {
			SetIntent(Intent);
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            SetupLoadedLayout();
        }

        protected override void OnPageFailed()
        {
            base.OnPageFailed();

            SetupFailedLayout();
        }

		protected System.Threading.Tasks.Task DisplayAlert(Localization.AlertLocalization alertLocalization)
		{
			return DisplayAlert(alertLocalization.Title, alertLocalization.Text, alertLocalization.ConfirmButton);
		}

		protected void DefaultLoadingLayout()
		{
			// A plain loading screen holding only the activity indicator; SetupControls must have
			// created that indicator first.
			Content = new StackLayout { Children = { ActivityIndicator } };
		}
	}
}
