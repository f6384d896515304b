namespace App.Platform.Forms
{
	/// <summary>
	/// Facts about the device the app runs on, provided by the platform.
	/// </summary>
	public interface IDevice
	{
		/// <summary>The two-letter code of the device's language, e.g. "en".</summary>
		string Language { get; }

		/// <summary>The factor the user's system font size setting scales text by (1 = normal).</summary>
		double FontSizeFactor { get; }

		/// <summary>True when the app runs in a simulator or emulator rather than on a device.</summary>
		bool IsSimulator();
	}
}
