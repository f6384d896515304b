/*
 * Shows either a workout or a purchasable product on one Xamarin.Forms page, chosen by the runtime
 * type of Model. SetupControls creates the controls, SetupLayout places them in a RelativeLayout,
 * and OnPageLoaded fills them through PageLoadedForWorkout or PageLoadedForProduct. The Buy button
 * goes through PurchaseHelper, whose success callback swaps Model for a workout Index built from
 * the first purchased workout, reloads WorkoutsPage and reruns OnPageLoaded, so the same page
 * turns into the workout view. The toolbar star flips the workout's Starred flag, sends it through
 * StarsController and restyles the button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;
using App.Platform.Ioc.Contracts;
using Member.Base.Api;
using Member.Base.Api.Controllers.Orders;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.User;
using Member.Base.Api.Models.Serialize.Order;
using Member.Base.Api.Models.Serialize.Workout;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.Serialize.Workout.Index;
using ProductIndex = Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;

namespace Member.Base.Pages.Workouts
{
	[Provides(typeof(WorkoutLandingPage))]
	public class WorkoutLandingPage : AsyncContentPage
	{
        /// <summary>
        /// Holds either a workout Index or a ProductIndex. Workout and Product read it with an
        /// as-cast, so whichever type it does not hold reads as null.
        /// </summary>
        public object Model { get; set; }
        
        public Index Workout
		{
			get
			{
				return Model as Index;
			}
		}

        public ProductIndex Product
		{
			get
			{
				return Model as ProductIndex;
			}
		}

        /// <summary>
        /// Set only by PurchaseSuccess, from the order handed over by PurchaseHelper.
        /// </summary>
        protected Purchased Order { get; set; }

		// Shared
        public App.Platform.Forms.Controls.ExtendedLabel TitleLabel { get; set; }
        public Label SubtitleLabel { get; set; }
		public Label SummaryLabel { get; set; }
		public Label DescriptionLabel { get; set; }

        /// <summary>
        /// Never assigned on this page, so it must be set from outside before a purchase succeeds,
        /// because PurchaseSuccess calls Reload on it.
        /// </summary>
        public WorkoutsPage WorkoutsPage { get; set; }
		public Image BackgroundImageControl { get; set; }

		// Workout
		public Button StartButton { get; set; }

		// Product
		public Label PriceLabel { get; set; }
		public Button BuyButton { get; set; }

        // Purchased Workout
        public StackLayout ProgressBar { get; set; }
        public StackLayout ProgressBarBackground { get; set; }
        
		/// <summary>
		/// Used as both width and height of the Start and Buy buttons. With the defaults on a
		/// 400-wide, 700-high parent, each button sits at x = 0.5 * (400 - 100) = 150 and y = 700 -
		/// 20 - 100 = 580.
		/// </summary>
		protected virtual double StartButtonSize
		{
			get
			{
                return 100;
			}
		}

		protected virtual double StartButtonBottomMargin
		{
			get
			{
                return 20;
			}
		}

        /// <summary>
        /// Resolved from the container on every read, so a configuration change shows up at the
        /// next purchase.
        /// </summary>
        private bool UseNativeInApps
        {
            get
            {
                return Resolver.Resolve<Api.Configuration>().UseNativeInApps;
            }
        }

		protected override void SetupControls()
		{
            base.SetupControls();
            Title = Localization.WorkoutLandingPage.Title;

			// ACTION CONTROLS
            BackgroundImageControl = new Image { Aspect = Aspect.AspectFill };

            TitleLabel = new App.Platform.Forms.Controls.ExtendedLabel { StyleClass = new[] { "StackLayoutTextLabelTitle" },  ClassId = "Title" };
            
			SubtitleLabel = new Label { StyleClass = new[] { "StackLayoutTextLabelSubtitle" },  ClassId = "Subtitle" };
			SummaryLabel = new Label { StyleClass = new[] { "StackLayoutTextLabelSummary" },  ClassId = "Summary" };
			DescriptionLabel = new Label { StyleClass = new[] { "StackLayoutTextLabelDescription" },  ClassId = "Description" };

			PriceLabel = new Label { StyleClass = new[] { "LabelPrice" }, ClassId = "PriceLabel" };

            ProgressBar = new StackLayout { StyleClass = new[] { "StackLayoutProgressBar" }, ClassId = "ProgressBar", IsVisible = false };
            ProgressBarBackground = new StackLayout { StyleClass = new[] { "StackLayoutBackgroundPrgrs" }, ClassId = "BackgroundPrgrs", IsVisible = false };

            // The parameter is the Index that PageLoadedForWorkout or PurchaseSuccess stores in
            // CommandParameter. ItemType picks which page opens.
            StartButton = new Button { StyleClass = new[] { "ButtonStart" },  ClassId = "Start", Text = Localization.WorkoutLandingPage.StartButton, Command = new Command(p => {
                var workout = p as Index;

                switch (workout.ItemType)
                {
                    case Index.ItemTypeEnum.Preview:
                        // Preview and Video both pass only the workout id in a
                        // PreviewExercisesPage intent. The default branch passes the whole Index
                        // to WorkoutPage.
                        var workoutSettingsNavigateCommand = new NavigationCommand<PreviewExercisesPage.IntentType, PreviewExercisesPage>(Navigation);

                        workoutSettingsNavigateCommand.Execute(new PreviewExercisesPage.IntentType
                               {
                                   WorkoutId = workout.Id,
                               });
                        break;
                    case Index.ItemTypeEnum.Video:
                        var workoutVideoSettingsNavigateCommand = new NavigationCommand<PreviewExercisesPage.IntentType, VideoWorkoutPage>(Navigation);

                        workoutVideoSettingsNavigateCommand.Execute(new PreviewExercisesPage.IntentType
                               {
                                   WorkoutId = workout.Id,
                               });
                        break;
                    default:
                        var workoutPageNavigateCommand = new NavigationCommand<Index, WorkoutPage>(Navigation);

                        workoutPageNavigateCommand.Execute(p);
                        break;
                }
			}) };

			// Occupies the same bounds as StartButton, so only the visibility flags set in the
			// PageLoaded methods decide which of the two shows.
			BuyButton = new Button { StyleClass = new[] { "ButtonBuy" }, ClassId = "Buy", StyleId = "Buy Button", Text = Localization.WorkoutLandingPage.BuyButton, Command = new Command(PurchaseWorkout)};
		}

        /// <summary>
        /// Wires PurchaseSuccess as the success callback and buys the current Product. This only
        /// makes sense while Model is a ProductIndex.
        /// </summary>
        protected async void PurchaseWorkout()
        {
            var purchaseHelper = new PurchaseHelper
            {
                Page = this,
                SuccessCallback = PurchaseSuccess,
            };

            await purchaseHelper.PurchaseContentProviderProduct(new[] { Product });
        }

        /// <summary>
        /// Runs the action at once if the image has finished loading. Otherwise it runs on a change
        /// of IsLoading, and because the handler stays attached, it runs again on every later
        /// change of that property.
        /// </summary>
        protected void WaitForBackgroundImage(Action lambda)
        {
            if (BackgroundImageControl.IsLoading)
            {
                BackgroundImageControl.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "IsLoading")
                    {
                        lambda();
                    }
                };
            }
            else
            {
                lambda();
            }
        }

        /// <summary>
        /// Turns the product view into the workout view for the first workout in the order.
        /// </summary>
        protected async void PurchaseSuccess(Purchased order)
        {
            Order = order;

            // Hide Buy button
            BuyButton.IsVisible = false;
            PriceLabel.IsVisible = false;

            // Without native in-app purchases, one page is popped off the navigation stack before
            // this page updates.
            if (!UseNativeInApps)
            {
                await Navigation.PopAsync();
            }
            // Hide image for the animation to play
            BackgroundImageControl.Opacity = 0;

            // Only the first purchased workout is shown, even if the order holds several.
            var workout = Order.Workouts[0];

            // Workout Background
            if (workout.LandingImageUrl != null)
            {
                BackgroundImageControl.Source = ImageSource.FromUri(new Uri(workout.LandingImageUrl));
            }

            WorkoutsPage.Reload();

            // Replacing Model with an Index makes Workout non-null and Product null, so the
            // OnPageLoaded call below takes the workout branch.
            Model = new Index
			{
				Id = workout.Id,
                Title = workout.Title,
				SubTitle = workout.SubTitle,
				Description = workout.Description,
                LandingImageUrl = workout.LandingImageUrl,
                Starred = workout.Starred
			};

            StartButton.CommandParameter = Model as Index;

            // Reruns the load path so the labels, buttons and toolbar switch to the workout state.
            OnPageLoaded();
        }

        /// <summary>
        /// Stacks the four text labels top to bottom. Subclasses can override this to change the
        /// text block.
        /// </summary>
        protected virtual StackLayout SetupLabelsLayout()
		{
            var textLayout = new StackLayout { StyleClass = new[] { "StackLayoutText" },  ClassId = "Text" };
            textLayout.Children.Add(TitleLabel);
            textLayout.Children.Add(SubtitleLabel);
            textLayout.Children.Add(SummaryLabel);
            textLayout.Children.Add(DescriptionLabel);
            return textLayout;
        }

		/// <summary>
		/// Later children draw on top of earlier ones. The background goes first, then text and
		/// price, then the progress bar background (206 by 36) with the bar (200 by 30) centred
		/// over it, which leaves a 3-unit border on each side, and finally the Start and Buy
		/// buttons.
		/// </summary>
		protected override void SetupLayout()
		{
            base.SetupLayout();

            // Every add below casts Content back to RelativeLayout, so Content must be assigned
            // here first.
            Content = new RelativeLayout();

            var textLayout = SetupLabelsLayout();

            (Content as RelativeLayout).Children.Add(
                BackgroundImageControl,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
            );


            (Content as RelativeLayout).Children.Add(
                textLayout,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
            );

			(Content as RelativeLayout).Children.Add(
                PriceLabel,
                Constraint.RelativeToParent(p => 0),
                Constraint.RelativeToParent(p => 0),
				Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
			);

            (Content as RelativeLayout).Children.AddCentered(
                ProgressBarBackground,
                p => 0.5 * p.Width,
                p => 0.5 * p.Height,
                206,
                36
            );

            (Content as RelativeLayout).Children.AddCentered(
                ProgressBar,
                p => 0.5 * p.Width,
                p => 0.5 * p.Height,
                200,
                30
            );

			(Content as RelativeLayout).Children.Add(
                StartButton,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - StartButtonSize)),
                Constraint.RelativeToParent(p => p.Height - StartButtonBottomMargin - StartButtonSize),
                Constraint.RelativeToParent(p => StartButtonSize),
				Constraint.RelativeToParent(p => StartButtonSize)
			);


            (Content as RelativeLayout).Children.Add(
                BuyButton,
                Constraint.RelativeToParent(p => 0.5 * (p.Width - StartButtonSize)),
                Constraint.RelativeToParent(p => p.Height - StartButtonBottomMargin - StartButtonSize),
                Constraint.RelativeToParent(p => StartButtonSize),
                Constraint.RelativeToParent(p => StartButtonSize)
            );
		}

		/// <summary>
		/// The flag is flipped locally before the server call, and the button is restyled after the
		/// call completes. The command reads Workout, so it only works while Model is an Index.
		/// </summary>
		protected override void SetupToolbar()
		{
            base.SetupToolbar();

			ToolbarStarButton = new Button
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Command = new Command(async x =>
				{
					Workout.Starred = !Workout.Starred;

                    await new StarsController().StarWorkout(Workout.Id, Workout.Starred);

                    UpdateToolbar();
				})
			};
		}

		/// <summary>
		/// Waits until the image has loaded, fades its opacity from 0 to 1 over 1000 ms, and then
		/// shows StartButton.
		/// </summary>
		protected virtual void SplashAnimation()
		{
            WaitForBackgroundImage(() =>
            {
                this.BackgroundImageControl.Animate(
                    name: "PurchaseAnimation",
                    callback: t => { BackgroundImageControl.Opacity = t; },
                    length: 1000,
                    finished: (x, y) =>
                    {
                        StartButton.IsVisible = true;
                    }
                );
            });
		}

		/// <summary>
		/// Only workouts get the star in the toolbar. For products the button is set to null, which
		/// makes UpdateToolbar skip it.
		/// </summary>
		public override void UpdateView()
		{
			if (Model is Index)
			{
				ToolbarElements.Add(ToolbarStarButton);
            }
            else
            {
                ToolbarStarButton = null;
            }

            base.UpdateView();
		}

        /// <summary>
        /// Derives the StyleId, ClassId and StyleClass from Starred. For example, a starred workout
        /// gets "FilledToolbarStarButton" as its ClassId.
        /// </summary>
        protected void UpdateToolbar()
        {
            if (ToolbarStarButton != null) 
            {
                ToolbarStarButton.StyleId = Workout.Starred ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                ToolbarStarButton.ClassId = Workout.Starred ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";

                ToolbarStarButton.StyleClass = new[] { Workout.Starred ? "ToolbarLayoutButtonFilledToolbarStarButton" : "ToolbarLayoutButtonEmptyToolbarStarButton" };
            }
        }

		/// <summary>
		/// The two type checks are independent, and the toolbar is refreshed afterwards in either
		/// case.
		/// </summary>
		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();

			if (Model is Index)
			{
                PageLoadedForWorkout();
			}

            if (Model is ProductIndex)
            {
                PageLoadedForProduct();
            }
            
            UpdateToolbar();
		}

		/// <summary>
		/// Shows the workout text and the Start button, and hides the price, Buy button and
		/// summary.
		/// </summary>
		protected virtual void PageLoadedForWorkout()
		{
			TitleLabel.Text = Workout.Title;
			SubtitleLabel.Text = Workout.SubTitle;
			DescriptionLabel.Text = Workout.Description;

			// Start button
			StartButton.IsVisible = true;

			// Buy Buttons
			PriceLabel.IsVisible = false;
            BuyButton.IsVisible = false;

			// Info labels
			SummaryLabel.IsVisible = false;

            BackgroundImageControl.Source = Workout.LandingImageSource;

            // Gives the Start command the Index it needs to choose where to navigate.
            StartButton.CommandParameter = Model as Index;
		}

		/// <summary>
		/// Shows the product text, price and Buy button, and hides Start. Unlike the workout path,
		/// the summary label is visible here.
		/// </summary>
		protected virtual void PageLoadedForProduct()
		{
			TitleLabel.Text = Product.Name;
			SubtitleLabel.Text = Product.ProductType;
			SummaryLabel.Text = Product.Summary;
			DescriptionLabel.Text = Product.Description;

			PriceLabel.Text = Product.Price.PrettyPrice;

			// Start button
			StartButton.IsVisible = false;

			// Buy Buttons
			PriceLabel.IsVisible = true;
			BuyButton.IsVisible = true;

			// Info labels
			SummaryLabel.IsVisible = true;

            BackgroundImageControl.Source = Product.LogoUrl;
		}

        /// <summary>
        /// Does nothing here; subclasses override it to drive the progress bar.
        /// </summary>
        protected virtual void UpdateProgressBar(double progress)
        {
			
        }

        // Analytics Event Functions

        public IDictionary<string, string> ToEventDictionary(long userId, long workoutId, string workoutCategoryName, string workoutTitle)
        {
            // Builds the analytics payload, with both ids converted to strings through ToString.
            return new Dictionary<string, string> {
                { "workout_id", workoutId.ToString() },
                { "workout_category_name", workoutCategoryName },
                { "workout_title", workoutTitle },
                { "user_id", userId.ToString() }
            };
        }
    }
}
