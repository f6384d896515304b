/*
 * A two-row grid that stacks a larger title label above a smaller subtitle label, both centred, on
 * a half-transparent white background with corners clipped to a radius of 25. SetText replaces
 * both texts at once.
 */
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	public class AliceTitleView : Grid
	{
		private Label _title;
		private Label _subTitle;

		public AliceTitleView()
		{
			RowSpacing = 0;
			Padding = new Thickness(10, 5);
			VerticalOptions = LayoutOptions.Center;
			HorizontalOptions = LayoutOptions.Center;

			RowDefinitions = new RowDefinitionCollection()
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			_title = new Label()
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.End,
				FontSize = 20,
				Margin = new Thickness(0, 0, 0, -2)
			};

			_subTitle = new Label()
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Start,
				FontSize = 15,
				Margin = new Thickness(0, -2, 0, 0)
			};

			Children.Add(_title);
			// Column 0, row 1; the title added above goes to row 0 by default.
			Children.Add(_subTitle, 0, 1);

			BackgroundColor = Color.White.MultiplyAlpha(0.5);
			ClipLayout.SetCornerRadius(this, 25);
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
		}

		public void SetText(string title, string subtitle)
		{
			_title.Text = title;
			_subTitle.Text = subtitle;
		}
	}
}
