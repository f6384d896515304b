using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace App.Platform.Commands.Navigation
{
	/// <summary>
	/// Makes the page the root of the application's current navigation, dropping the pages it held.
	/// Without a navigation page on screen, the page becomes the main page inside a new one.
	/// </summary>
	public class RootNavigationCommand<TIntent, TPage> : NavigationCommand<TIntent, TPage> where TPage : Page, IAsyncPage<TIntent>
	{
		public RootNavigationCommand() : base(null)
		{
		}

		protected override async Task ShowAsync(TPage target)
		{
			var navigationPage = CurrentNavigationPage();

			if (navigationPage == null)
			{
				SetMainPage(new App.Platform.Forms.Pages.NavigationPage(target));
				return;
			}

			navigationPage.Navigation.InsertPageBefore(target, navigationPage.RootPage);
			await navigationPage.PopToRootAsync(false);
		}

		protected static Xamarin.Forms.NavigationPage CurrentNavigationPage()
		{
			var current = Xamarin.Forms.Application.Current?.MainPage;

			while (current != null)
			{
				if (current is Xamarin.Forms.NavigationPage navigationPage)
				{
					return navigationPage;
				}

				if (current is MasterDetailPage masterDetailPage)
				{
					current = masterDetailPage.Detail;
				}
				else if (current is TabbedPage tabbedPage)
				{
					current = tabbedPage.CurrentPage;
				}
				else
				{
					current = null;
				}
			}

			return null;
		}

		protected static void SetMainPage(Page root)
		{
			if (Xamarin.Forms.Application.Current is App.Platform.Forms.Application application)
			{
				application.SetMainPage(root);
			}
			else
			{
				Xamarin.Forms.Application.Current.MainPage = root;
			}
		}
	}
}
