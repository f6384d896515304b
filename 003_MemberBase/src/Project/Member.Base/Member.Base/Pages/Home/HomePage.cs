/*
 * Home page that sets its title, reloads the next occurrence each time it appears, and asks the
 * application to check for a new version once per process.
 */
using App.Platform.Forms;
using App.Platform.Ioc;
using Member.Base.Pages.Menu;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.Pages.Home
{
	[Provides(typeof(HomePage))]
	public class HomePage : AsyncContentPage
	{		
		protected HomePageOccurrenceView OccurrenceView { get; set; }
		static bool _versionChecked;
		
		protected override void SetupUI()
		{
			Title = Localization.HomePage.Title;
			NavigationPage.SetBackButtonTitle(this, "");
			base.SetupUI();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if(OccurrenceView != null)
				await OccurrenceView.LoadNextOccurrence();
			
			// The flag is static and set before the await, so other instances and later
			// appearances skip the check.
			if (!_versionChecked)
			{
				_versionChecked = true;
				await (Resolver.Resolve<global::App.Platform.Forms.Application>() as Application).CheckForNewVersion();
			}
		}
	}
}
