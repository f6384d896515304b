using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Media.Music
{
	/// <summary>
	/// Lets the user pick songs of the device's music library.
	/// </summary>
	public interface ISongsPicker
	{
		/// <returns>The ids of the picked songs, or null when the user cancelled.</returns>
		Task<IEnumerable<string>> PickSongsAsync(INavigation navigation, IEnumerable<string> currentSelection);
	}
}
