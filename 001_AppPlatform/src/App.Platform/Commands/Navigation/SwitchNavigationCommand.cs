using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace App.Platform.Commands.Navigation
{
	/// <summary>
	/// Shows a page with its intent in place of the page on top of the navigation.
	/// </summary>
	public class SwitchNavigationCommand<TIntent, TPage> : NavigationCommand<TIntent, TPage> where TPage : Page, IAsyncPage<TIntent>
	{
		private readonly bool isPushStyle;

		/// <param name="isPushStyle">Push the page, then remove the one it replaces; otherwise insert it below the top and pop</param>
		public SwitchNavigationCommand(INavigation navigation, TPage page = null, bool isPushStyle = false) : base(navigation, page)
		{
			this.isPushStyle = isPushStyle;
		}

		protected override async Task ShowAsync(TPage target)
		{
			var current = navigation.NavigationStack.Last();

			if (isPushStyle)
			{
				await navigation.PushWithActionAsync(target);
				navigation.RemovePage(current);
			}
			else
			{
				navigation.InsertPageBefore(target, current);
				await navigation.PopAsync(false);
			}
		}
	}
}
