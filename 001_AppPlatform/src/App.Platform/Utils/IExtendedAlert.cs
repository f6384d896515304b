using System.Threading.Tasks;

namespace App.Platform.Utils
{
	/// <summary>
	/// Alerts beyond the two buttons and no input of <see cref="Xamarin.Forms.Page.DisplayAlert(string, string, string, string)"/>.
	/// </summary>
	public interface IExtendedAlert
	{
		/// <returns>The text of the button the user chose.</returns>
		Task<string> DisplayAlert(string title, string message, params string[] buttons);

		/// <returns>The text the user entered, or null when the user cancelled.</returns>
		Task<string> ShowEntryAlert(string title, string message, string accept, string cancel);
	}
}
