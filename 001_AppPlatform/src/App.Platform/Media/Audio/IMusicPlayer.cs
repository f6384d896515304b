using System.Collections.Generic;

namespace App.Platform.Media.Audio
{
	/// <summary>
	/// Plays songs of the device's music library.
	/// </summary>
	public interface IMusicPlayer
	{
		/// <param name="ids">Ids of the library's songs, in playing order.</param>
		IMusicQueue CreateQueueFromLibraryItems(IEnumerable<string> ids);
	}
}
