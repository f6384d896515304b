using System.Threading.Tasks;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// Rotates a photo so that its pixels are upright, as its orientation tag says they should be shown.
	/// </summary>
	public interface INormalizeImageOrientation
	{
		/// <summary>Returns the path of the upright image (the same path when nothing had to change).</summary>
		Task<string> NormalizeImage(string path);
	}
}
