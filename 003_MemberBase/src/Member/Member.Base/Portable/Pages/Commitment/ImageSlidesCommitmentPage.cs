/*
 * Presents a confirmation as a swipeable series of images and reveals the cancel and OK buttons
 * once the last slide is shown. The image URLs come from Confirmation when the intent is set. Each
 * slide renders one item through a cached image. The buttons keep the inherited accept and decline
 * handlers.
 */
namespace Member.Base.Pages.Commitment
{
	using App.Platform;
	using Ioc = App.Platform.Ioc;
	using Member.Base.Pages.Shop;
	using PanCardView;
	using PanCardView.Controls;
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.PlatformConfiguration;
	using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

	[Ioc.Provides(typeof(ImageSlidesCommitmentPage))]
	public class ImageSlidesCommitmentPage : BaseCommitmentPage
	{
		public CardsView Carousel { get; set; }

		public IndicatorsControl Indicators { get; set; }

		private Grid _buttonsGrid;


		public ImageSlidesCommitmentPage() : base() { }

		protected override void SetupControls()
		{
			base.SetupControls();
			
			(this.DeclineButton as Button).Text = this.Localization.Cancel.ToUpper();
			(this.AcceptButton as Button).Text = this.Localization.CommitmentPage.Ok.ToUpper();

			this.Carousel = new PanCardView.CarouselView()
			{
				IsCyclical = false,
				ItemTemplate = new DataTemplate(() =>
				{
					var image = new FFImageLoading.Forms.CachedImage()
					{
						Aspect = Aspect.AspectFill,
					};
					// Binding Source to "." makes each slide display its item directly, so each
					// entry of ImageUrls becomes one slide's source.
					image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, ".");
					return image;
				}),
			};
			this.Carousel.ItemAppearingCommand = new Command(this.OnItemAppearing);
			this.Carousel.Children.Add(this.Indicators = new CustomIndicatorsControl());
		}

		protected override void SetupLayout()
		{
			this._buttonsGrid = new Grid()
			{
				IsVisible = false,
				ColumnSpacing = 0,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 60,
			};
			// With SwapButtons true, decline goes in column 0 and accept in column 1; false
			// reverses them.
			this._buttonsGrid.Children.Add(this.DeclineButton, BaseCommitmentPage.SwapButtons ? 0 : 1, 0);
			this._buttonsGrid.Children.Add(this.AcceptButton, BaseCommitmentPage.SwapButtons ? 1 : 0, 0);

			// Both children share the single grid cell, so the button strip overlays the bottom of
			// the carousel.
			this.Content = new Grid()
			{
				Children =
				{
					this.Carousel,
					this._buttonsGrid,
				}
			};
		}

		protected override void OnIntentSet()
		{
			base.OnIntentSet();
			this.Carousel.ItemsSource = this.Confirmation.ImageUrls;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			var padding = this.On<iOS>().SafeAreaInsets();
			// Bottom padding equals the iOS bottom safe-area inset, which keeps the buttons clear
			// of the screen's bottom edge area.
			this._buttonsGrid.Padding = new Thickness(0, 0, 0, padding.Bottom);
		}

		private void OnItemAppearing(object obj)
		{
			// With three images, the strip shows at index 2 and hides again when the user swipes
			// back to index 0 or 1.
			this._buttonsGrid.IsVisible = this.Carousel.SelectedIndex == this.Carousel.ItemsCount - 1;
		}
	}
}
