/*
 * Menu item whose command opens a Views.Submenu overlay listing Entries. The optional cancel
 * action is handed to that overlay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Menu
{
	public class SubmenuItem : Item
	{
		public List<Views.Submenu.SubmenuItem> Entries { get; set; } = new List<Views.Submenu.SubmenuItem>();
		private readonly Action _onCancelAction;

		public SubmenuItem() => Command = new Command(async () => await ShowOverlayWithOptions());

		/// <summary>
		/// Chains to the parameterless constructor so the overlay command is set here too.
		/// </summary>
		public SubmenuItem(Action onCancelAction) : this() => _onCancelAction = onCancelAction;

		public async Task ShowOverlayWithOptions()
		{
			await new Views.Submenu(_onCancelAction) { Entries = Entries }.ShowAsync();
		}
	}
}
