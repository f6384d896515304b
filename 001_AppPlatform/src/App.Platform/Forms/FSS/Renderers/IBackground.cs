namespace App.Platform.Forms.FSS.Renderers
{
	/// <summary>
	/// Marks the background image of an element: <c>ImageProperty&lt;IBackground&gt;</c> is the platform's
	/// way to put a rendered image behind an element.
	/// </summary>
	public interface IBackground
	{
	}
}
