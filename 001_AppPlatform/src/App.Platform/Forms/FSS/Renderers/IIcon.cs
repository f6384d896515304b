namespace App.Platform.Forms.FSS.Renderers
{
	/// <summary>
	/// Marks the icon image of an element (a button's background, an image's drawable), as <see cref="IBackground"/> marks its background.
	/// </summary>
	public interface IIcon
	{
	}
}
