/*
 * Builds an alert screen showing two localized messages and a retry button over a background
 * image. SetupLayout places the controls that SetupControls creates, so those controls must exist
 * before layout runs. The retry button hands control back to whatever command the caller assigns
 * to TryAgainCommand.
 */
using System;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Pages
{
	[Provides(typeof(AlertPage))]
	public class AlertPage : AsyncContentPageWithIntent<EmptyIntent>
	{
		public Label MainMessage { get; set; }
		public Label DescriptionMessage { get; set; }
		public Button TryAgainButton { get; set; }
		public Image BackgroundImageControl { get; set; }
		public Command TryAgainCommand { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			MainMessage = new ExtendedLabel()
			{
				StyleClass = new[] { nameof(MainMessage) },
				Text = Localization.AlertPage.MainAlertText,
				StyleId = nameof(MainMessage)
			};

			DescriptionMessage = new ExtendedLabel()
			{
				StyleClass = new[] { nameof(DescriptionMessage) },
				Text = Localization.AlertPage.DescriptionAlertText,
				StyleId = nameof(DescriptionMessage)
			};

			TryAgainButton = new ExtendedButton()
			{
				StyleClass = new[] { nameof(TryAgainButton) },
				Text = Localization.AlertPage.TryAgainButton,
				StyleId = nameof(TryAgainButton),
				Command = new Command(async () =>
				{
					// The button first dismisses the top modal page, if any, and then runs
					// TryAgainCommand; a null TryAgainCommand only dismisses.
					if (Navigation.ModalStack.Count > 0)
					{
						await Navigation.PopModalAsync();
					}
					TryAgainCommand?.Execute(null);
				})
			};

			BackgroundImageControl = new Image
			{
				Source = "alert_background",
			};


		}

		public ExtendedStackLayout ContentLayout { get; set; }

		protected override void SetupLayout()
		{
			base.SetupLayout();

			ContentLayout = new ExtendedStackLayout()
			{
				Children =
				{
					MainMessage,
					DescriptionMessage,
					TryAgainButton
				}
			};

			// The background shifts up by KeyboardHeight but keeps its full height, while the
			// content shrinks so it stays above the keyboard. For example, with height 800 and
			// keyboard 300, the image sits at y -300 and the content is 500 high.
			Content = new RelativeLayout();
			(Content as RelativeLayout).Children.Add
				(
				BackgroundImageControl,
				p => 0,
				p => -KeyboardHeight,
				p => p.Width,
				p => p.Height);

			(Content as RelativeLayout).Children.Add
			(
			ContentLayout,
			p => 0,
			p => 0,
			p => p.Width,
			p => p.Height - KeyboardHeight);
		}
	}
}
