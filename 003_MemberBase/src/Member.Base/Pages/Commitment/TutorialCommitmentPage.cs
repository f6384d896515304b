/*
 * Steps through a sequence of embedded-resource images, chosen to match the screen's aspect ratio,
 * with a bar of buttons beneath them. The constructor picks the image set, and SetupControls then
 * SetupLayout build the bar and the image view. UpdateContent redraws the bar and the image for
 * the current Index. OnNext advances Index behind a short fade, and reaching the end or pressing
 * Close calls AcceptEula. _isBusy stops taps from overlapping a transition.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Member.Base.Pages.Commitment
{
	[Provides(typeof(TutorialCommitmentPage))]
	public class TutorialCommitmentPage : BaseCommitmentPage
	{
		#region Properties
		protected int Index { get; set; }

		protected int Count
		{
			// Number of tutorial steps; 0 when no image set has been chosen.
			get { return _asset?.Length ?? 0; }
		}
		#endregion

		#region Constructor
		public TutorialCommitmentPage() : base()
		{
			// Height-to-width ratio, e.g. 2000/1000 = 2.0; with sets of ratio 1.78 and 2.17 the
			// differences are 0.22 and 0.17, so the 2.17 set is chosen.
			var ratio = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Width;
			var ratioSet = UIConfig.TutorialAssets
				.Select(x => new
				{
					RatioDiff = Math.Abs(x.Ratio - ratio),
					Asset = x.Asset
				});
			// An empty TutorialAssets makes Min throw InvalidOperationException here.
			var minRatioDiff = ratioSet.Min(x => x.RatioDiff);
			// On a tie, the first matching set in configuration order wins.
			_asset = ratioSet.First(x => Math.Abs(x.RatioDiff - minRatioDiff) <= Double.Epsilon).Asset;
		}
		#endregion
		
		#region Controls setup and layout
		protected override void SetupControls()
		{
			base.SetupControls();
			
			BottomLayout = new AbsoluteLayout
			{
				StyleClass = new[] { "ProgressiveBottomLayout" },
				ClassId = "ProgressiveBottomLayout"
			};

			BottomSeparator = new ContentView
			{
				StyleClass = new[] { "Separator" }
			};

			CloseButton = new Button
			{
				StyleClass = new []{"CloseButton", "ProgressiveBottomLayoutButton"},
				ClassId = "CloseButton",
				Command = new Command(OnClose),
				Text = Localization.SchedulePage.LinkedClientsSubmenu.Close.ToUpper()
			};

			NextButton = new Button
			{
				StyleClass = new[] { "ProgressiveBottomLayoutButton" },
				Command = new Command(OnNext),
				Text = Localization.CommitmentPage.Next.ToUpper()
			};

			ContinueButton = new Button
			{
				StyleClass = new[] { "ProgressiveBottomLayoutButton" },
				Command = new Command(OnNext),
			};

			MainImage = new Image
			{
				StyleId = "MainImage"
			};
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();
			
			BottomLayout.Children.Add(CloseButton);
			BottomLayout.Children.Add(NextButton);
			BottomLayout.Children.Add(ContinueButton);
			BottomLayout.Children.Add(BottomSeparator);

			var flags = AbsoluteLayoutFlags.All;

			AbsoluteLayout.SetLayoutFlags(CloseButton, flags);
			// Close fills the left half of the bar and Next the right half; Continue below spans
			// the whole bar and is shown instead of both.
			AbsoluteLayout.SetLayoutBounds(CloseButton, new Rectangle(0, 0, 0.5, 1.0));

			AbsoluteLayout.SetLayoutFlags(NextButton, flags);
			AbsoluteLayout.SetLayoutBounds(NextButton, new Rectangle(1, 0, 0.5, 1.0));

			AbsoluteLayout.SetLayoutFlags(ContinueButton, flags);
			AbsoluteLayout.SetLayoutBounds(ContinueButton, new Rectangle(0, 0, 1, 1));

			// The divider is centred, full height and a fixed 2 units wide, since its width is not
			// proportional.
			AbsoluteLayout.SetLayoutFlags(BottomSeparator, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.HeightProportional);
			AbsoluteLayout.SetLayoutBounds(BottomSeparator, new Rectangle(0.5, 0, 2, 1));

			var outer = new AbsoluteLayout();

			outer.Children.Add(MainImage, new Rectangle(0.0, 0.0, 1.0, 1.0), AbsoluteLayoutFlags.All);
			// The bar is pinned to the bottom at full width and a fixed 80 units high, matching
			// the image's 80-unit bottom margin in SetImage.
			outer.Children.Add(BottomLayout, new Rectangle(0.0, 1.0, 1, 80), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.YProportional);
			
			Content = outer;
			
			// Deferred to the main thread so the first step is drawn after the layout is in place.
			Device.BeginInvokeOnMainThread(UpdateContent);
		}
		#region Content setup and update
		protected void UpdateContent()
		{
			UpdateBottomButtonsLayout();
			// Guards the array access in SetImage, so an Index past the last step leaves the old
			// image in place.
			if (Index >= 0 && Index < Count && UIConfig.TutorialAssets != null)
			{
				// Batching groups the margin, aspect and source changes into one update of the
				// image.
				MainImage.BatchBegin();
				SetImage();
				MainImage.BatchCommit();
			}
		}

		
		protected virtual void SetImage()
		{
			MainImage.Margin = new Thickness(0, 0, 0, 80);
			MainImage.Aspect = Aspect.Fill;
			// Resources are loaded from the assembly of the runtime type, so a subclass in another
			// assembly reads its own embedded images.
			MainImage.Source = ImageSource.FromResource(_asset[Index], GetType().Assembly);
		}

		protected void UpdateBottomButtonsLayout()
		{
			// With Count 4: Index 0 shows Continue alone, 1 and 2 show Close, Next and the
			// divider, and 3 shows Finish alone.
			var showButton = !(Index > 0 && Index < Count - 1);
			ContinueButton.Text = (Index == 0 ? Localization.Continue : Localization.Finish).ToUpper();
			ContinueButton.IsVisible = showButton;
			CloseButton.IsVisible = !showButton;
			NextButton.IsVisible = !showButton;
			BottomSeparator.IsVisible = !showButton;
		}

		protected virtual Task BlinkContent()
		{
			Content.IsEnabled = false;
			var animation = new Animation();
			
			// Opacity falls from 1 to 0.5 over the first half of the animation and rises back over
			// the second half.
			animation.Add(0, 0.5, new Animation(v => Content.Opacity = v, 1, 0.5));
			animation.Add(0.5, 1, new Animation(v => Content.Opacity = v, 0.5, 1));

			// Content stays disabled until the full 1000 ms fade finishes.
			animation.Commit(BottomLayout, "bottomAnim", length: 1000u, easing: Easing.CubicInOut, finished: (d, b) =>
			{
				Content.IsEnabled = true;
			});
			
			// Returning after 500 ms lets the caller swap the image at the dimmest point of the
			// fade.
			return Task.Delay(500);
		}
		
		#endregion
		#endregion

		#region Bottom buttons handlers		
		protected async void OnNext()
		{
			if (_isBusy)
				return;
			
			_isBusy = true;
				
			try
			{
				// Moving past the last step ends the tutorial instead of drawing a step that does
				// not exist.
				if (++Index == Count)
				{
					AcceptEula();
					return;
				}
					
				await BlinkContent();
				Device.BeginInvokeOnMainThread(UpdateContent);
			}
			finally
			{
				// Runs on both paths, so the flag is cleared after the fade or after AcceptEula.
				_isBusy = false;
			}
		}

		protected void OnClose()
		{
			// Close is ignored during a transition; otherwise it ends the tutorial at once,
			// skipping any remaining steps.
			if (_isBusy)
				return;
			
			AcceptEula();
		}
		#endregion

		#region Implementation
		private string[] _asset;
		private bool _isBusy;
		#endregion

		#region Elements
		public Button CloseButton { get; set; }

		public Button NextButton { get; set; }

		public Button ContinueButton { get; set; }

		public ContentView BottomSeparator { get; set; }

		public AbsoluteLayout BottomLayout { get; set; }

		public Image MainImage { get; set; }
		#endregion
	}
}
