using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
	/// <summary>
	/// Plays short sounds: files on the device and sounds embedded in the application.
	/// </summary>
	public interface ISoundPlayer
	{
		/// <param name="duck">Lower the other audio (e.g. music) while the sound plays.</param>
		Task<bool> PlayFileAsync(string filename, bool duck);

		Task<bool> PlayResourceAsync(string resourceName);
	}
}
