using System.Globalization;
using App.Platform.Ioc;

namespace App.Platform.Forms
{
	/// <summary>
	/// The device as the runtime reports it: the user's interface language and the normal font size.
	/// A platform assembly registered later replaces it with what the device itself tells.
	/// </summary>
	[Provides(typeof(IDevice), Singleton = true)]
	public class PlatformDevice : IDevice
	{
		public string Language
		{
			get
			{
				var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

				return string.IsNullOrEmpty(language) || language == "iv" ? "en" : language;
			}
		}

		public double FontSizeFactor => 1;

		public bool IsSimulator()
		{
			return false;
		}
	}
}
