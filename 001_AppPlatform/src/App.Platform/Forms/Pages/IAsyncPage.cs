namespace App.Platform.Forms.Pages
{
	/// <summary>
	/// A page that is given its parameters (its intent) after it is made, and then loads what it shows.
	/// </summary>
	public interface IAsyncPage<TIntent>
	{
		TIntent Intent { get; }

		/// <summary>Hands the page its intent and starts loading the page's data.</summary>
		void SetIntent(TIntent intent);
	}
}
