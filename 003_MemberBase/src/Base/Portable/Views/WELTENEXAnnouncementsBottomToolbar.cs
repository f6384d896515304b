/*
 * A bottom toolbar with three filter toggles (Fresh, Downloaded, Starred), of which at most one is
 * on after any tap. Each tap flips its own flag, clears the other two, restyles the buttons
 * through their ClassId values, and then calls Reload so the owner can refresh its list.
 */
using System;
using Xamarin.Forms;

namespace Member.Base.Views
{
	public class WELTENEXAnnouncementsBottomToolbar : Xamarin.Forms.AbsoluteLayout
	{
		public Button DownloadedButton { get; set; }
		public Button FreshButton { get; set; }
		public Button StarredButton { get; set; }

		public bool ShowDownloaded { get; set; }
		public bool ShowFresh { get; set; }
		public bool ShowStarred { get; set; }

		/// <summary>
		/// A no-op by default, so taps before the owner assigns it only change the flags and
		/// styles.
		/// </summary>
		public Action Reload = ()=>{ };

		public WELTENEXAnnouncementsBottomToolbar()
		{
			DownloadedButton = new Button { ClassId = "Downloaded" };
			FreshButton = new Button { ClassId = "Fresh" };
			StarredButton = new Button { ClassId = "Starred" };

			DownloadedButton.Command = new Command(()=> 
			{
				ShowDownloaded = ! ShowDownloaded;
				ShowFresh = false;
				ShowStarred = false;

				UpdateStyles();

				Reload();
			});

			FreshButton.Command = new Command(()=> 
			{
				ShowDownloaded = false;
				ShowFresh = ! ShowFresh;
				ShowStarred = false;

				UpdateStyles();

				Reload();
			});

			StarredButton.Command = new Command(()=> 
			{
				ShowDownloaded = false;
				ShowFresh = false;
				ShowStarred = ! ShowStarred;

				UpdateStyles();

				Reload();
			});

			ClassId = "WELTENEXToolbar";
			Padding = new Thickness(10, 2, 10, 0);
			// Proportional X positions of 0, 0.5 and 1 place the 30 by 30 buttons at the left,
			// centre and right, all vertically centred.
			Children.Add(FreshButton, new Rectangle(0f, 0.5f, 30, 30), AbsoluteLayoutFlags.PositionProportional);
			Children.Add(DownloadedButton, new Rectangle(0.5f, 0.5f, 30, 30), AbsoluteLayoutFlags.PositionProportional);
			Children.Add(StarredButton, new Rectangle(1f, 0.5f, 30, 30), AbsoluteLayoutFlags.PositionProportional);
		}

		/// <summary>
		/// Removes any " Selected" suffix and appends it again if the flag is on. For example,
		/// "Fresh" becomes "Fresh Selected" when ShowFresh is true and returns to "Fresh" when it
		/// is false. Repeated calls never stack the suffix.
		/// </summary>
		public virtual void UpdateStyles()
		{
			DownloadedButton.ClassId = DownloadedButton.ClassId.Replace(" Selected", "") + (ShowDownloaded ? " Selected" : "");
			FreshButton.ClassId = FreshButton.ClassId.Replace(" Selected", "") + (ShowFresh ? " Selected" : "");
			StarredButton.ClassId = StarredButton.ClassId.Replace(" Selected", "") + (ShowStarred ? " Selected" : "");
		}
	}
}
