/*
 * Shows a swipeable carousel of the localized tutorial pages under a logo, with one button per
 * page and a close button along the bottom, and lets a caller await its closing. SetupControls
 * builds the controls and binds the carousel's selected index to this page's SelectedIndex.
 * SetupLayout, which needs those controls, fills the carousel, creates the page buttons and lays
 * everything out. SelectedIndex tags the current page's button as Selected. CloseTutorial, reached
 * from the close button or a swipe on the last page, completes the task that WaitForResult
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Forms.Pages;
using App.Platform.Forms;
using App.Platform.Ioc;
using App.Platform.Forms.Controls;
using Member.Base.Cells;
using Member.Base.Extensions;
using Xamarin.Forms;
using CarouselView = App.Platform.Forms.CarouselView;

namespace Member.Base.Pages.Tutorial
{
    [Provides(typeof(TutorialPage))]
    public class TutorialPage : AsyncContentPage
    {
        /// <summary>
        /// Completed by CloseTutorial with true. Because TrySetResult is used, later closes are
        /// ignored, and every WaitForResult call gets the same result.
        /// </summary>
        protected TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();
        /// <summary>
        /// One button per carousel item in item order, so button i selects page i.
        /// </summary>
        public List<Button> CarouselPageButtons { get; set; } = new List<Button>();

        public TutorialPage()
        {
        }

        public Image LogoImage { get; set; }

        public CarouselView Carousel { get; set; }

        public StackLayout CarouselControls { get; set; }

        public Button CloseButton { get; set; }

        protected override void SetupControls()
        {
            this.LogoImage = new Image {
                ClassId = "Logo"
            };

            this.CloseButton = new Button {
                ClassId = "CloseTutorial",
                StyleId = "Close Tutorial Button",
                Command = new Xamarin.Forms.Command(this.CloseTutorial),
            };

            this.Carousel = new CarouselView {
                IndicatorStyle = CarouselView.IndicatorStyleEnum.None,
                ItemTemplate = new DataTemplate(() => App.Platform.Ioc.Resolver.Resolve<TutorialCarouselPage>()),
            };

            this.CarouselControls = new StackLayout {
                ClassId = "CarouselControls"
            };

            // With the page itself as binding context, the carousel's selected index is bound to
            // the SelectedIndex property below.
            this.Carousel.SetBinding(CarouselView.SelectedIndexProperty, "SelectedIndex");
            this.Carousel.BindingContext = this;
        }

        private int selectedIndex;

        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                this.selectedIndex = value;
                // Class ids are rewritten on the main thread, and the lambda reads selectedIndex
                // when it runs, so after quick successive changes the latest index is the one
                // marked.
                Device.BeginInvokeOnMainThread(() => {
                    for (int i = 0; i < CarouselPageButtons.Count; i++)
                        this.CarouselPageButtons[i].ClassId = this.selectedIndex == i ? "Selected" : "";
                });
            }
        }

        protected override void SetupLayout()
        {
            var logoHeight = 100;
            var carouselControlHeight = 70;

            this.Carousel.ItemsSource = Localization.TutorialPage.Pages;
            for (int i = 0; i < this.Carousel.ItemsSource.Count; i++)
            {
                // Copying i gives each command its own value; a for-loop variable is shared across
                // iterations, so capturing it directly would make every button select Count.
                int index = i;
                CarouselPageButtons.Add(new Button {
                    Command = new Xamarin.Forms.Command(() =>
                    {
                        this.Carousel.SelectedIndex = index;
                    })
                });
            }

            foreach (var carouselPageButton in CarouselPageButtons)
                this.CarouselControls.Children.Add(carouselPageButton);

            this.CarouselControls.Children.Add(this.CloseButton);

            // Initialize to 0 after add for setting the class ID
            this.SelectedIndex = 0;

            var carouselControlStackLayout = new StackLayout {
                Children = { this.CarouselControls }
            };

            var relLayout = new RelativeLayout();
            // On a page 640 high, the logo spans 50 to 150, the carousel 150 to 570 (420 high) and
            // the control row the last 70.
            relLayout.Children.Add(
                this.LogoImage,
                xConstraint: Constraint.RelativeToParent((parent) => 0),
                yConstraint: Constraint.RelativeToParent((parent) => 50),
                widthConstraint: Constraint.RelativeToParent((parent) => parent.Width),
                heightConstraint: Constraint.RelativeToParent((parent) => logoHeight)
            );

            var gestureView = new GestureView { Content = this.Carousel };
            gestureView.Swiped += (sender, e) => {
                // Only a swipe while the last page is selected closes the tutorial; on other pages
                // the swipe is left to the carousel.
                if (this.SelectedIndex == this.Carousel.ItemsSource.Count - 1)
                    this.CloseTutorial();
            };

            relLayout.Children.Add(
                gestureView,
                xConstraint: Constraint.RelativeToParent((parent) => 0),
                yConstraint: Constraint.RelativeToParent((parent) => 50 + logoHeight),
                widthConstraint: Constraint.RelativeToParent((parent) => parent.Width),
                heightConstraint: Constraint.RelativeToParent((parent) => parent.Height - 50 - logoHeight - carouselControlHeight)
            );

            relLayout.Children.Add(
                carouselControlStackLayout,
                xConstraint: Constraint.RelativeToParent((parent) => 0),
                yConstraint: Constraint.RelativeToParent((parent) => parent.Height - carouselControlHeight),
                widthConstraint: Constraint.RelativeToParent((parent) => parent.Width),
                heightConstraint: Constraint.RelativeToParent((parent) => carouselControlHeight)
            );

            this.Content = relLayout;
        }

        protected void CloseTutorial()
        {
            this.taskSource.TrySetResult(true);
        }

        public async Task<bool> WaitForResult()
        {
            // Stays pending until CloseTutorial runs, then yields true.
            return await this.taskSource.Task;
        }
    }
}
