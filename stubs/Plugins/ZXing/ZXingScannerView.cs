// Stand-in for ZXing.Net.Mobile (ZXing.Mobile, ZXing.Net.Mobile.Forms): a scanner view that decodes the camera's frames with the ZXing.Net package.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using SkiaSharp;
using Xamarin.Forms;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		public bool TryHarder { get; set; }

		// Milliseconds after scanning starts before the first frame is looked at.
		public int InitialDelayBeforeAnalyzingFrames { get; set; } = 300;

		// Milliseconds after a found code before the next one is reported.
		public int DelayBetweenContinuousScans { get; set; } = 1000;

		// Milliseconds after a looked-at frame before the next one is.
		public int DelayBetweenAnalyzingFrames { get; set; } = 150;

		// Whether frames are also looked at turned by a quarter.
		public bool AutoRotate { get; set; }

		// The kinds of code looked for; empty or null looks for all.
		public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
	}
}

namespace ZXing.Net.Mobile.Forms
{
	using ZXing.Mobile;

	public delegate void ScanResultDelegate(Result result);

	public class ZXingScannerView : View
	{
		public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
			propertyChanged: (b, o, n) => ((ZXingScannerView)b).OnIsScanningChanged((bool)n));
		public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
		public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.OneWayToSource);
		public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

		readonly Stopwatch clock = Stopwatch.StartNew();
		TimeSpan scanningSince;
		TimeSpan? lastAnalyzed;
		TimeSpan? lastFound;

		public event ScanResultDelegate OnScanResult;

		public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

		// Whether the camera is on and its frames come in.
		public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }

		// Whether the frames that come in are looked at.
		public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }

		// The last code found.
		public Result Result { get => (Result)GetValue(ResultProperty); set => SetValue(ResultProperty, value); }

		// Executed with each code found, after OnScanResult.
		public ICommand ScanResultCommand { get => (ICommand)GetValue(ScanResultCommandProperty); set => SetValue(ScanResultCommandProperty, value); }

		void OnIsScanningChanged(bool scanning)
		{
			if (scanning)
			{
				scanningSince = clock.Elapsed;
				lastAnalyzed = null;
			}
		}

		// A frame from the camera, as the platform hands it over. Returns the code found in it and reported, or null when the
		// frame was not looked at (not scanning or analysing, too soon after the start, the last frame or the last code) or holds none.
		public Result ProcessFrame(SKBitmap frame)
		{
			if (frame == null)
				throw new ArgumentNullException(nameof(frame));
			if (!IsEnabled || !IsScanning || !IsAnalyzing)
				return null;

			var options = Options ?? new MobileBarcodeScanningOptions();
			var now = clock.Elapsed;
			if (now - scanningSince < TimeSpan.FromMilliseconds(options.InitialDelayBeforeAnalyzingFrames))
				return null;
			if (lastAnalyzed.HasValue && now - lastAnalyzed.Value < TimeSpan.FromMilliseconds(options.DelayBetweenAnalyzingFrames))
				return null;
			if (lastFound.HasValue && now - lastFound.Value < TimeSpan.FromMilliseconds(options.DelayBetweenContinuousScans))
				return null;
			lastAnalyzed = now;

			var result = Decode(frame, options);
			if (result == null)
				return null;

			lastFound = clock.Elapsed;
			Result = result;
			OnScanResult?.Invoke(result);
			var command = ScanResultCommand;
			if (command?.CanExecute(result) == true)
				command.Execute(result);
			return result;
		}

		static Result Decode(SKBitmap frame, MobileBarcodeScanningOptions options)
		{
			SKBitmap rgba = frame;
			if (frame.ColorType != SKColorType.Rgba8888)
			{
				rgba = new SKBitmap(new SKImageInfo(frame.Width, frame.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul));
				using (var canvas = new SKCanvas(rgba))
				{
					canvas.Clear(SKColors.White);
					canvas.DrawBitmap(frame, 0, 0);
				}
			}

			try
			{
				var source = new RGBLuminanceSource(rgba.Bytes, rgba.Width, rgba.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
				var reader = new BarcodeReaderGeneric
				{
					AutoRotate = options.AutoRotate,
					Options =
					{
						TryHarder = options.TryHarder,
						PossibleFormats = options.PossibleFormats?.Count > 0 ? options.PossibleFormats : null,
					},
				};
				return reader.Decode(source);
			}
			finally
			{
				if (!ReferenceEquals(rgba, frame))
					rgba.Dispose();
			}
		}
	}
}
