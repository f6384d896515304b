namespace App.Platform.Providers
{
	/// <summary>
	/// Opens the urls the application is asked to open; the first handler that accepts a url handles it.
	/// </summary>
	public interface IOpenUrlHandler
	{
		/// <returns>True when the url was handled.</returns>
		bool HandleUrl(string url);
	}
}
