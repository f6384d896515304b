/*
 * Lets the user scan a QR code and uses it to unlock a simulator. SetupControls builds a QR-only
 * scanner, a viewfinder image and a hidden result frame, all stacked in one square layout, and
 * SetupLayout places that layout under an instruction label. Each scan result goes to Scanned. If
 * the scanned text is not all digits, Scanned shows an error. Otherwise it stops scanning and
 * sends the text as SystemNo to GatesController.UnlockAsync. HandleResponse then shows the outcome
 * and stops the timer that OnAppearing creates, so OnAppearing must run before a response arrives.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Gates.Unlock;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Response = Member.Base.Api.Models.Gates.Unlock.Response;

namespace Member.Base.Pages.Scan
{
    [Provides(typeof(ScanQrCodePage))]
    public class ScanQrCodePage : AsyncContentPage
    {
        private Image ViewfinderOverlay { get; set; }
        private Frame ResultFrame       { get; set; }

        private RelativeLayout ScannerLayout { get; set; }

        private ZXingScannerView ScannerView { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            // Decoding is limited to QR_CODE, so other barcode types never reach Scanned.
            var options = new MobileBarcodeScanningOptions
            {
                TryHarder = true,
                InitialDelayBeforeAnalyzingFrames = 300,
                DelayBetweenContinuousScans = 100,
                DelayBetweenAnalyzingFrames = 200,
                AutoRotate = false,
                PossibleFormats = new List<BarcodeFormat>
                {
                    BarcodeFormat.QR_CODE
                }
            };

            ScannerView = new ZXingScannerView
            {
                Options = options,

                Margin = 20,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                // A bit of a hack as this actually gets triggered twice during the a scanning session
                ScanResultCommand = new Command(() => Scanned(null))
            };
            ScannerView.IsEnabled = true;
            ScannerView.IsAnalyzing = true;
            ScannerView.IsScanning = true;

            // Scanned is wired both here and through ScanResultCommand, so it can run more than
            // once per scan. It reads ScannerView.Result instead of its argument because the
            // command passes null.
            ScannerView.OnScanResult += Scanned;

            ResultLabel = new Label
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // The frame starts hidden. Scanned and HandleResponse show it, and the timer from
            // OnAppearing hides it again.
            ResultFrame = new Frame
            {
                Content = ResultLabel,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(50, 100),
                BackgroundColor = Color.White,
                IsVisible = false
            };

            ScannerLayout = new RelativeLayout
            {
                Margin = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Scanner, overlay and result frame all sit at the layout origin, with width and
            // height both equal to the layout width. The three therefore share one square and
            // stack in the order they are added, with the result frame on top.
            ScannerLayout.Children.Add(ScannerView,
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => layout.Width),
                Constraint.RelativeToParent(layout => layout.Width)
            );

            ViewfinderOverlay = new Image
            {
                Source = "https://static.thenounproject.com/png/92699-200.png",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            
            ScannerLayout.Children.Add(ViewfinderOverlay,
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => layout.Width),
                Constraint.RelativeToParent(layout => layout.Width)
            );

            ScannerLayout.Children.Add(ResultFrame,
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => 0),
                Constraint.RelativeToParent(layout => layout.Width),
                Constraint.RelativeToParent(layout => layout.Width)
            );

            ActivityIndicator = new ActivityIndicator
            {
                IsVisible = false
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            Title = "SCAN QR CODE";

            // This relies on ScannerLayout built in SetupControls, so SetupControls has to run
            // first.
            Content = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Margin = new Thickness(20, 100, 20, 0),
                        Text ="Please scan the code on the simulator",
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    },
                    ScannerLayout
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

             // The timer is created with a 5000 interval and a callback that hides the result
             // frame, so a shown message is cleared while the timer runs.
             FrameTimer = new RepeatingTimer(5000, () =>
            {
                ResultFrame.IsVisible = false;
            });
        }

        private RepeatingTimer FrameTimer { get; set; }

        private Label ResultLabel { get; set; }

        private void Scanned(Result result)
        {
            // Only text of one or more digits passes. For example, "40213" is accepted, while
            // "AB-12" only shows the error and leaves the scanner running.
            if (!Regex.IsMatch(ScannerView.Result.Text, @"^\d+$"))
            {
                // UI changes go through BeginInvokeOnMainThread because this handler and the
                // unlock continuation may run off the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ResultFrame.IsVisible = true;
                    ResultLabel.Text = "QR code has unsupported format";
                });
                return;
            }

            // Once a digits-only code is accepted, scanning stops and the viewfinder is hidden.
            // Nothing in this page turns scanning back on.
            Device.BeginInvokeOnMainThread(() =>
            {
                ScannerView.IsScanning = false;
                ViewfinderOverlay.IsVisible = false;
            });

            var request = new Request()
            {
                SystemNo = ScannerView.Result.Text,
            };

            var task = new GatesController().UnlockAsync(request);
            // The unlock call is not awaited. The continuation passes the finished task's Result
            // to HandleResponse, possibly on a thread-pool thread.
            task.ContinueWith(unlockTask => HandleResponse(unlockTask.Result), TaskContinuationOptions.PreferFairness);
        }

        private void HandleResponse(Response response)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Stopping FrameTimer keeps the outcome visible instead of letting the timer hide
                // it.
                FrameTimer.Stop();
                ResultFrame.IsVisible = true;
                // Success shows a fixed message. Any other status shows the problem text, and adds
                // a new line with "Reason: " plus response.Text when that text is not blank. For
                // example, Text "Offline" appends "Reason: Offline", while Text "  " appends
                // nothing.
                ResultLabel.Text = response.StatusCode == App.Platform.Api.StatusCode.Success
                    ? "Simulator unlocked"
                    : $"There was a problem unlocking the simulator. Please contact the team." +
                    $"{(!string.IsNullOrWhiteSpace(response.Text) ? $"{System.Environment.NewLine}Reason: {response.Text}" : string.Empty)}";
            });
        }
    }
}
