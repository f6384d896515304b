// Stand-in for Xamarin.Essentials: the screen of the phone the app runs on.
namespace Xamarin.Essentials
{
	public enum DisplayOrientation { Unknown, Portrait, Landscape }

	public readonly struct DisplayInfo
	{
		public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
		{
			Width = width;
			Height = height;
			Density = density;
			Orientation = orientation;
		}

		public double Width { get; }
		public double Height { get; }
		public double Density { get; }
		public DisplayOrientation Orientation { get; }
	}

	public static class DeviceDisplay
	{
		// A 1080x1920 phone screen at density 3, as the host shows it.
		public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait);

		static bool keepScreenOn;

		// Whether the screen stays lit while the app shows; the host is told of each change.
		public static bool KeepScreenOn
		{
			get => keepScreenOn;
			set
			{
				if (keepScreenOn == value)
					return;
				keepScreenOn = value;
				KeepScreenOnChanged?.Invoke(null, System.EventArgs.Empty);
			}
		}

		public static event System.EventHandler KeepScreenOnChanged;
	}
}
