/*
 * Reuses NavigationCommand's steps for resolving the page, running the lambda and setting the
 * intent, but pushes the page modally and skips the base's stack cleanup.
 */
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace App.Platform.Commands.Navigation
{
	/// <summary>
	/// Shows the page modally on the navigation.
	/// </summary>
	public class ModalNavigationCommand<TIntent, TPage> : NavigationCommand<TIntent, TPage> where TPage : Page, IAsyncPage<TIntent>
	{
		public ModalNavigationCommand(INavigation navigation, TPage page = null) : base(navigation, page)
		{
		}

		protected override Task ShowAsync(TPage target)
		{
			return navigation.PushModalAsync(target);
		}
	}
}
