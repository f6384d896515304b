using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using App.Platform.Android.CustomRenderers;
using App.Platform.Commands.Navigation;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Effects;
using App.Platform.Ioc;
using App.Platform.Providers;
using AndroidHost;
using Member.Base.Pages;
using Member.Base.Pages.Auth;
using Member.Base.Pages.Settings;
using MemberApi;
using Plugin.InAppBilling;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AColor = Android.Graphics.Color;
using VideoView = App.Platform.Forms.Controls.VideoView;
using ViewCell = Xamarin.Forms.ViewCell;
using HomePage = Member.TORBETOR.Pages.Home.ProgressiveHomePage;
using MainActivity = App.Platform.Android.Platform.MainActivity;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using static Tests.Jobs.HomeJobsTests;

namespace Tests.Jobs
{
	public class AndroidJobsTests
	{
		/// <summary>
		/// Renderers are attached and read on the UI thread, so the lookup runs there; the element
		/// must already be shown to have one.
		/// </summary>
		static object RendererOf(Phone phone, object element) => phone.OnMain(() => Platform.GetRenderer((VisualElement)element));

		static Phone AtSettings(RunningServer server)
		{
			var phone = HomeJobsTests.SignedIn(server);
			phone.OpenMenu();
			phone.Tap("Settings");
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPage));
			return phone;
		}

		[Fact]
		public void LoginEntriesAreDrawnByTheExtendedEntryRenderer()
		{
			// Port 0 lets the system pick a free port, so parallel servers never collide; the port
			// it picked comes back in server.Address.
			using var server = Server.Start("http://127.0.0.1:0");
			// Cleared before start so no stored session survives and the phone opens on the start
			// screen, not signed in.
			Phone.ClearData();
			using var phone = Phone.Start(server.Address);
			phone.Tap("StartedId");
			Assert.True(phone.WaitFor(() => phone.TopPage is LoginPage));

			var entry = (ExtendedEntry)phone.Find("LoginEntryId");
			var renderer = Assert.IsType<ExtendedEntryRenderer>(RendererOf(phone, entry));
			phone.OnMain(() =>
			{
				Assert.Equal(GravityFlags.CenterVertical, renderer.Control.Gravity);
				var border = Assert.IsType<GradientDrawable>(renderer.Control.Background);
				Assert.Equal(3, border.StrokeWidth);
				Assert.Equal(AColor.White, border.FillColor);
				Assert.Equal(Color.Transparent, entry.BackgroundColor);

				// Element changes reach the native control synchronously within this same
				// UI-thread call, so the checks below need no wait.
				entry.XAlign = Xamarin.Forms.TextAlignment.End;
				entry.BorderColor = Color.Red;
				entry.CornerRadius = 4;
				Assert.Equal(Android.Views.TextAlignment.TextEnd, renderer.Control.TextAlignment);
				// Read again: the renderer may replace the drawable when the border changes.
				border = (GradientDrawable)renderer.Control.Background;
				Assert.Equal(new AColor(255, 0, 0), border.StrokeColor);
				// 4 units at density 3 give 12 pixels; the stroke width above is not scaled.
				Assert.Equal(12, border.CornerRadius);

				// Native edits flow back to the element; its text is read after the UI-thread call
				// returns.
				renderer.Control.Text = "member@example.org";
			});
			Assert.Equal("member@example.org", entry.Text);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void SettingsTableHidesItsSeparatorsAndDrawsEachRowsSvgBackground()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtSettings(server);

			var table = (App.Platform.Forms.Controls.TableView)phone.OnMain(() => ((SettingsPage)phone.TopPage).Descendants().OfType<App.Platform.Forms.Controls.TableView>().Single());
			var renderer = Assert.IsType<App.Platform.Android.CustomRenderers.TableViewRenderer>(RendererOf(phone, table));
			phone.OnMain(() =>
			{
				// Separators are hidden twice over: no height and a transparent drawable.
				Assert.Equal(0, renderer.Control.DividerHeight);
				Assert.Equal(AColor.Transparent, ((ColorDrawable)renderer.Control.Divider).Color);
				Assert.Equal(4, renderer.Control.ChildCount);
			});

			var row = (Grid)phone.OnMain(() => ((ViewCell)table.Root[0][0]).View);
			// The SVG background is drawn after layout, not with the row, so wait until the bitmap
			// appears.
			Assert.True(phone.WaitFor(() => ((IVisualElementRenderer)Platform.GetRenderer(row)).View.Background is BitmapDrawable));
			phone.OnMain(() =>
			{
				var background = (BitmapDrawable)((IVisualElementRenderer)Platform.GetRenderer(row)).View.Background;
				// 63 units tall at density 3 give 189 pixels; the width scales the same way and is
				// truncated, e.g. 360 units give 1080.
				Assert.Equal(63 * 3, background.Bitmap.Height);
				Assert.Equal((int)(row.Width * 3), background.Bitmap.Width);
			});
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public async Task SettingsRowArrowIsTheSvgIconRenderedBySvgHelperAtTheScreensDensity()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtSettings(server);

			Assert.IsType<App.Platform.Android.Forms.FSS.Renderers.SvgHelper>(Resolver.Resolve<App.Platform.Forms.FSS.ISvgImageProvider>());
			Assert.IsType<App.Platform.Android.Forms.Resources.ResourceMaterializer>(Resolver.Resolve<App.Platform.Forms.Resources.IResourceMaterializer>());
			var arrow = (Image)phone.OnMain(() => ((SettingsPage)phone.TopPage).Descendants().OfType<Image>().First());
			var source = Assert.IsType<StreamImageSource>(phone.OnMain(() => arrow.Source));
			using var stream = await source.Stream(default);
			using var bitmap = SKBitmap.Decode(stream);
			// 120 pixels square, which at the density 3 used here is 40 units a side.
			Assert.Equal(120, bitmap.Width);
			Assert.Equal(120, bitmap.Height);
			Assert.Contains(Enumerable.Range(0, 120), x => bitmap.GetPixel(x, 60).Alpha > 0);
		}

		[Fact]
		public void BorderEffectRoundsTheBorderOfTheViewItIsAddedTo()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			var welcome = (Label)phone.Find("Welcome");
			var effect = new BorderEffect { BorderRadius = 8, BorderWidth = 2, BorderColor = Color.Red };
			phone.OnMain(() => welcome.Effects.Add(effect));

			var renderer = (LabelRenderer)RendererOf(phone, welcome);
			phone.OnMain(() =>
			{
				var border = Assert.IsType<GradientDrawable>(renderer.Control.Background);
				// The effect's drawable is both the control's background and the renderer's.
				Assert.Same(border, renderer.Background);
				// 8 units × 3 = 24 pixels; the border width of 2 is not scaled.
				Assert.Equal(24, border.CornerRadius);
				Assert.Equal(2, border.StrokeWidth);
				Assert.Equal(new AColor(255, 0, 0), border.StrokeColor);
				Assert.True(renderer.Control.ClipToOutline);
				Assert.True(effect.Inner.IsAttached);

				welcome.Effects.Remove(effect);
				Assert.False(effect.Inner.IsAttached);
			});
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void FullScreenImageLetsTheScreenTurnUntilItIsLeft()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);

			phone.OnMain(() => new NavigationCommand<object, FullScreenImagePage>(phone.TopPage.Navigation).Execute(ImageSource.FromFile("scan.png")));
			Assert.True(phone.WaitFor(() => phone.TopPage is FullScreenImagePage));
			// Sensor lets the screen turn while the image shows; leaving restores the
			// portrait-only sensor mode.
			Assert.Equal(ScreenOrientation.Sensor, phone.OnMain(() => phone.Activity.RequestedOrientation));

			phone.Back();
			Assert.True(phone.WaitFor(() => phone.TopPage is HomePage));
			Assert.Equal(ScreenOrientation.SensorPortrait, phone.OnMain(() => phone.Activity.RequestedOrientation));
			Assert.Empty(phone.Looper.Errors);
		}

		/// <summary>
		/// Records every link and returns true to claim it.
		/// </summary>
		sealed class OpenedUrls : IOpenUrlHandler
		{
			public readonly List<string> Urls = new List<string>();

			public bool HandleUrl(string url)
			{
				Urls.Add(url);
				return true;
			}
		}

		[Fact]
		public async Task PauseResumePurchaseResultAndOpenedLinkReachTheApp()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = HomeJobsTests.SignedIn(server);
			var activity = (MainActivity)phone.Activity;
			// Counted on the UI thread and read here after Pause and Resume return.
			int minimized = 0, resumed = 0;
			phone.OnMain(() =>
			{
				Resolver.Resolve<App.Platform.Forms.Application>().OnApplicationMinimized += () => minimized++;
				activity.Resumed += () => resumed++;
			});

			phone.Pause();
			Assert.Equal(1, minimized);
			Assert.True(activity.IsInBackground);
			phone.Resume();
			Assert.Equal(1, resumed);
			Assert.False(activity.IsInBackground);
			Assert.IsType<HomePage>(phone.TopPage);

			// The pending result must exist before the activity result arrives, or the callback
			// has nothing to complete.
			var purchase = InAppBillingImplementation.AwaitPurchaseResult();
			// An OK result with an empty intent carries no purchase, so the purchase ends as
			// false.
			phone.OnMain(() => new Instrumentation().CallActivityOnActivityResult(activity, InAppBillingImplementation.PurchaseRequestCode, Result.Ok, new Intent()));
			Assert.True(purchase.IsCompleted);
			Assert.False(await purchase);

			var opened = new OpenedUrls();
			Resolver.Resolve<IDependencyContainer>().Register<IOpenUrlHandler>(opened);
			// A view intent delivered to the running activity, as when a link reopens the app.
			phone.OnMain(() => new Instrumentation().CallActivityOnNewIntent(activity, new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://torbetor.example/offers"))));
			Assert.Equal(new[] { "https://torbetor.example/offers" }, opened.Urls);
			Assert.Empty(phone.Looper.Errors);
		}

		[Fact]
		public void BackLeavesTheWebVideosFullScreenBeforeThePage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);
			var decor = (ViewGroup)phone.Activity.Window.DecorView;
			var webView = new EmbeddedVideoWebView();
			var hidden = false;
			var renderer = phone.OnMain(() =>
			{
				// Made by hand and hooked before going full screen, so the hide callback cannot be
				// missed.
				var made = new NonScrollingWebViewRenderer(phone.Activity);
				((IVisualElementRenderer)made).SetElement(webView);
				((BrasaliaChromeClient)made.Control.WebChromeClient).CustomViewHidden = () => hidden = true;
				return made;
			});
			var chrome = (BrasaliaChromeClient)renderer.Control.WebChromeClient;

			phone.OnMain(() => renderer.Control.RequestFullscreen());
			phone.OnMain(() =>
			{
				Assert.True(chrome.IsFullscreenMode);
				// The full-screen view sits in an InterceptFrame added as the decor view's last,
				// topmost child.
				var frame = Assert.IsType<InterceptFrame>(decor.GetChildAt(decor.ChildCount - 1));
				Assert.Same(renderer.Control.FullscreenView, frame.GetChildAt(0));
				Assert.Equal(ScreenOrientation.FullSensor, phone.Activity.RequestedOrientation);
			});

			// The first Back only leaves full screen; the page stays until the second.
			phone.Back();
			// Leaving full screen completes asynchronously, so wait for the hide callback.
			Assert.True(phone.WaitFor(() => hidden));
			phone.OnMain(() =>
			{
				Assert.False(chrome.IsFullscreenMode);
				Assert.Null(renderer.Control.FullscreenView);
				Assert.DoesNotContain(Enumerable.Range(0, decor.ChildCount), i => decor.GetChildAt(i) is InterceptFrame);
				Assert.Equal(ScreenOrientation.SensorPortrait, phone.Activity.RequestedOrientation);
			});
			Assert.IsType<SettingsBillingPage>(phone.TopPage);

			phone.Back();
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPage));
		}

		[Fact]
		public async Task FullScreenVideoPlaysOnTheMediaPlayerAndBackLeavesFullScreenThenThePage()
		{
			using var server = Server.Start("http://127.0.0.1:0");
			using var phone = AtBilling(server);
			var video = new VideoView { PlayFullscreen = true };
			var playing = 0;
			video.Playing += () => playing++;
			var renderer = phone.OnMain(() => (VideoViewRenderer)Platform.CreateRendererWithContext(video, phone.Activity));
			Assert.True(video.IsPlayerReady);
			Assert.Same(renderer, video.Playback);

			await video.PlayAsync("https://videos.torbetor.example/warm-up.mp4");
			Assert.True(phone.WaitFor(() => playing == 1));
			// A current time above zero shows the player actually advanced.
			Assert.True(phone.WaitFor(() => video.Playback.CurrentTime > 0));
			Assert.Equal(ScreenOrientation.FullSensor, phone.OnMain(() => phone.Activity.RequestedOrientation));

			phone.Back();
			// No wait: Back restores portrait before returning, and the page stays.
			Assert.Equal(ScreenOrientation.SensorPortrait, phone.OnMain(() => phone.Activity.RequestedOrientation));
			Assert.IsType<SettingsBillingPage>(phone.TopPage);
			phone.Back();
			Assert.True(phone.WaitFor(() => phone.TopPage is SettingsPage));
			Assert.Empty(phone.Looper.Errors);
		}

		// No page on the way from the start shows these: made by the platform for their elements, as a page would have it.

		[Fact]
		public void ControlPanelShowsPositionAndLengthAndSeeksTheVideoWhereItsBarIsLetGo()
		{
			var webView = new EmbeddedVideoWebView();
			// The 300-second duration turns the seek percent into seconds.
			webView.HandlePlayerMessage("player://duration?time=300");
			var panel = new AndroidControlPanel(Android.App.Application.Context);
			panel.SetCurrentPercent += webView.SetCurrentPercent;
			var left = panel.FindViewById<TextView>(App.Platform.Android.Resource.Id.left_text);
			var right = panel.FindViewById<TextView>(App.Platform.Android.Resource.Id.right_text);
			var bar = panel.FindViewById<SeekBar>(App.Platform.Android.Resource.Id.progress_bar);

			// 75 s shows as 01:15, 300 s as 05:00, and 0.25 as 25 on the bar.
			panel.Update(75, 300, 0.25f);
			Assert.Equal("01:15", left.Text);
			Assert.Equal("05:00", right.Text);
			Assert.Equal(25, bar.Progress);

			// Laid out 200 pixels wide so a touch maps to a fraction: 150 / 200 = 0.75.
			bar.Layout(0, 0, 200, 30);
			bar.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 100, 10, 0));
			// While the bar is held, updates do not move the shown position: 01:15, not 01:20.
			panel.Update(80, 300, 0.27f);
			Assert.Equal("01:15", left.Text);
			bar.DispatchTouchEvent(MotionEvent.Obtain(0, 50, MotionEventActions.Move, 150, 10, 0));
			bar.DispatchTouchEvent(MotionEvent.Obtain(0, 90, MotionEventActions.Up, 150, 10, 0));
			// Checked once the bar is let go: 0.75 × 300 = 225 seconds.
			Assert.Equal(0.75f, webView.Percent);
			Assert.Equal(225f, webView.Seconds);

			// Each lifted touch toggles the panel: the first hides it, the second shows it again.
			panel.HandleTouches(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 10, 10, 0));
			Assert.Equal(ViewStates.Invisible, panel.Visibility);
			panel.HandleTouches(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 10, 10, 0));
			Assert.Equal(ViewStates.Visible, panel.Visibility);
		}

		[Fact]
		public void TimePickerPutsTheTimeTheUserPicksOnItsElementWithinItsRange()
		{
			var picker = new EmbeddedTimePicker { MinimumTime = new TimeSpan(6, 0, 0), MaximumTime = new TimeSpan(22, 0, 0), Time = new TimeSpan(9, 15, 0) };
			var renderer = (EmbeddedTimePickerRenderer)Platform.CreateRendererWithContext(picker, Android.App.Application.Context);
			var wheels = (Android.Widget.TimePicker)renderer.GetChildAt(0);
			Assert.True(wheels.Is24HourView);
			// 24-hour wheels with the system's mode toggle hidden, so only the wheels set the
			// time.
			Assert.Equal(ViewStates.Gone, wheels.FindViewById(wheels.Resources.GetIdentifier("toggle_mode", "id", "android")).Visibility);
			Assert.Equal((9, 15), (wheels.Hour, wheels.Minute));

			wheels.Hour = 14;
			wheels.Minute = 30;
			Assert.Equal(new TimeSpan(14, 30, 0), picker.Time);
			// 23:30 is past the 22:00 maximum, so element and wheels are both clamped to exactly
			// 22:00, minute included.
			wheels.Hour = 23;
			Assert.Equal(new TimeSpan(22, 0, 0), picker.Time);
			Assert.Equal((22, 0), (wheels.Hour, wheels.Minute));
		}

		[Fact]
		public void GestureViewReportsAFlingAsASwipeAndATapAsATap()
		{
			var view = new GestureView();
			int swiped = 0, tapped = 0;
			view.Swiped += (s, e) => swiped++;
			view.Tapped += (s, e) => tapped++;
			var renderer = (GestureViewRenderer)Platform.CreateRendererWithContext(view, Android.App.Application.Context);

			// 200 pixels leftward in 40 ms counts as a fling.
			renderer.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 250, 150, 0));
			renderer.DispatchTouchEvent(MotionEvent.Obtain(0, 20, MotionEventActions.Move, 150, 150, 0));
			renderer.DispatchTouchEvent(MotionEvent.Obtain(0, 40, MotionEventActions.Up, 50, 150, 0));
			Assert.Equal(1, swiped);

			// Started at 1000 ms so it is a separate gesture from the fling; down and up at one
			// point, 50 ms apart.
			renderer.DispatchTouchEvent(MotionEvent.Obtain(1000, 1000, MotionEventActions.Down, 100, 100, 0));
			renderer.DispatchTouchEvent(MotionEvent.Obtain(1000, 1050, MotionEventActions.Up, 100, 100, 0));
			// The tap is reported after dispatch returns, so wait up to two seconds.
			Assert.True(SpinWait.SpinUntil(() => tapped == 1, 2000));
			Assert.Equal(1, swiped);
		}
	}
}
