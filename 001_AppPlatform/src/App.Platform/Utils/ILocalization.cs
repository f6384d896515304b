namespace App.Platform.Utils
{
	/// <summary>
	/// The texts of the application's current language that the platform's own pages show.
	/// </summary>
	public interface ILocalization
	{
		/// <summary>
		/// Code of the current language, e.g. "EN".
		/// </summary>
		string CurrentLanguageCode { get; }

		/// <summary>
		/// Format of a price: {0} the currency symbol, {1} the amount.
		/// </summary>
		string PriceCurrencyValuePattern { get; }

		PreviewPageLocalization PreviewPage { get; }

		string ModifyMusic { get; }

		string SearchMusic { get; }

		string NoSongsSelected { get; }

		string Done { get; }
	}
}
