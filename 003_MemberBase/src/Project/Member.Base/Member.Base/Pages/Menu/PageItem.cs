/*
 * Menu item whose command navigates to page type T, handing the optional callback to
 * DetailNavigationCommand.
 */
using System;
using Member.Base.Commands;
using Xamarin.Forms;

namespace Member.Base.Pages.Menu
{
	public class PageItem<T> : Item where T : Page
	{
		public PageItem(Action<T> callback = null)
		{
			Command = new DetailNavigationCommand<T>(callback);
		}
	}
}
