using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
	/// <summary>
	/// Songs played one after the other.
	/// </summary>
	public interface IMusicQueue
	{
		/// <summary>
		/// Start again from the first song after the last one.
		/// </summary>
		bool Loop { get; set; }

		/// <summary>
		/// Plays the songs in order. With Loop set, it restarts after the last one.
		/// </summary>
		Task PlayAsync();
	}
}
