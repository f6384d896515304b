/*
 * A round avatar picture beside a borderless name entry. The avatar starts as the placeholder, and
 * each change of Image shows the new URL, or the placeholder again when the value is null or
 * blank. Placeholder reads and writes the entry's own placeholder text.
 */
using App.Platform.Forms.Controls;
using Xamarin.Forms;

namespace Member.Base.Cells
{
	/// <summary>The member's picture, from the address bound to <see cref="ImageProperty"/>, beside an entry for the name.</summary>
	public class NameAndAvatarCell : App.Platform.Forms.ViewCell
	{
		/// <summary>
		/// The default value is null, and setting null again raises no change. That is why the
		/// constructor sets the placeholder on the avatar itself.
		/// </summary>
		public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(NameAndAvatarCell), null,
			propertyChanged: (bindable, oldValue, newValue) => ((NameAndAvatarCell)bindable).ShowImage((string)newValue));

		public NameAndAvatarCell()
		{
			AvatarImage = new CircleImage
			{
				StyleClass = new[] { "NameAndAvatarCellStackLayoutCircleImage" },
				ClassId = "Avatar",
				WidthRequest = 60,
				HeightRequest = 60,
				Aspect = Aspect.AspectFill,
				Source = PlaceholderImage,
			};

			NameEntry = new ExtendedEntry
			{
				StyleClass = new[] { "NameAndAvatarCellStackLayoutEntry" },
				ClassId = "Name",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HasBorder = false,
			};

			View = new StackLayout
			{
				StyleClass = new[] { "NameAndAvatarCellStackLayout" },
				Orientation = StackOrientation.Horizontal,
				Children = { AvatarImage, NameEntry },
			};
		}

		protected virtual string PlaceholderImage => "member_profile_image_placeholder";

		public CircleImage AvatarImage { get; }

		public Entry NameEntry { get; }

		public string Image
		{
			get { return (string)GetValue(ImageProperty); }
			set { SetValue(ImageProperty, value); }
		}

		public string Placeholder
		{
			get { return NameEntry.Placeholder; }
			set { NameEntry.Placeholder = value; }
		}

		private void ShowImage(string url)
		{
			// A blank or whitespace-only URL counts as no picture, so the placeholder shows
			// instead of an empty image.
			AvatarImage.Source = string.IsNullOrWhiteSpace(url) ? PlaceholderImage : url;
		}
	}
}
