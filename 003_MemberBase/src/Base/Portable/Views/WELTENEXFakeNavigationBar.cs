/*
 * A custom navigation bar with two modes that swap which content stack is visible. Normal mode
 * holds a home button that pops the navigation stack, a title, and a search button. Search mode
 * holds a search bar and a Library/Downloads segmented control. Every mode switch, search text
 * change and segment tap calls Reload, which the owner assigns to refresh its content using the
 * search text and ShowDownloaded. The bar's height is set per mode.
 */
using System;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using SearchBar = App.Platform.Forms.Controls.SearchBar;

namespace Member.Base.Views
{
	public class WELTENEXFakeNavigationBar : StackLayout
	{
		public enum NavbarMode
		{
			Normal,
			Search
		}

		public StackLayout NormalContents { get; set; }
		public Label TitleLabel { get; set; }
		public StackLayout SearchContents { get; set; }
		public SearchBar SearchBar { get; set; }
		public NavbarMode Mode { get; set; }
		public Action Reload = ()=>{ };
		public bool ShowDownloaded { get; set; }

        public WELTENEXFakeNavigationBar()
		{
			// On iOS, 20 units of top padding are added.
			Padding = new Thickness(0, Device.RuntimePlatform == "iOS" ? 20 : 0, 0, 0);
			IsClippedToBounds = true;

			SetupNormalContents();
			SetupSearchContents();

			Children.Add(NormalContents);
			Children.Add(SearchContents);

			// Starts in normal mode. The Reload call inside it is still the empty default at this
			// point.
			ToggleToNormalMode();
		}

		protected void SetupNormalContents()
		{
			TitleLabel = new Label{ ClassId = "Title", FontSize = 17, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

			NormalContents = new StackLayout
			{
				Orientation = StackOrientation.Horizontal, 
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					new Button{ ClassId = "Home", Command = new Command(() => Navigation.PopAsync()) },
					TitleLabel,
					new Button	{ ClassId = "Search", Command = new Command(ToggleToSearchMode) },
				},
			};
		}

		protected void SetupSearchContents()
		{
			SearchBar = new SearchBar
			{ 
	    		BackgroundColor = Color.Transparent, 
	    		CancelCommand = new Command(ToggleToNormalMode)
			};

			SearchBar.TextChanged += (sender, e) =>
			{
				Reload();
			};

			// The selected segment is marked through a ClassId of "Selected", and the other
			// segment gets an empty ClassId.
			var librarySegmentButton = new Button { ClassId = "Selected", Text = "Library" };
			var downloadsSegmentButton = new Button { ClassId = "", Text = "Downloads" };

			librarySegmentButton.Command = new Command(()=>
			{
				ShowDownloaded = false;
				librarySegmentButton.ClassId = "Selected";
				downloadsSegmentButton.ClassId = "";
				Reload();
			});
			downloadsSegmentButton.Command = new Command(()=>
			{
				ShowDownloaded = true;
				librarySegmentButton.ClassId = "";
				downloadsSegmentButton.ClassId = "Selected";
				Reload();
			});

			var borderWidth = 1;	

			var segmentContainer = new RelativeLayout{ ClassId = "Segment" };
			// Each segment button is half the container width minus the borders, inset by one
			// unit. For a 200 by 40 container, both buttons are 99 by 38, with Library at x 1 and
			// Downloads at x 100.
			segmentContainer.Children.Add(librarySegmentButton, p=> borderWidth, p=> borderWidth, p=> (p.Width - 2*borderWidth)/2, p => p.Height - 2*borderWidth);
			segmentContainer.Children.Add(downloadsSegmentButton, p=> borderWidth + (p.Width - 2)/2, p=> borderWidth, p => (p.Width - 2*borderWidth)/2, p => p.Height - 2*borderWidth);

			SearchContents = new StackLayout
			{ 
				Spacing = 0,
				Children = 
				{
					SearchBar,
					segmentContainer
				}
			};
		}

		/// <summary>
		/// Sets a height of 105, shows the search contents, focuses the search bar and reloads.
		/// </summary>
		public void ToggleToSearchMode()
		{
			HeightRequest = Device.RuntimePlatform == "iOS" ? 105: 105;
			Mode = NavbarMode.Search;
			NormalContents.IsVisible = false;
			SearchContents.IsVisible = true;
			SearchBar.Focus();
			Reload ();
		}

		public void ToggleToNormalMode()
		{
			// Normal mode is 64 units tall on iOS and 55 elsewhere.
			HeightRequest = Device.RuntimePlatform == "iOS" ? 64: 55;
			Mode = NavbarMode.Normal;
			NormalContents.IsVisible = true;
			SearchContents.IsVisible = false;
			Reload ();
		}
	}
}
