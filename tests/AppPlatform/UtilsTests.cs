using System;
using System.Threading;
using App.Platform;
using App.Platform.Utils;
using NodaTime;
using Xunit;

namespace Tests.AppPlatform
{
	public class UtilsTests
	{
		[Fact]
		public void StateMachineFollowsTransitionsAndStopsWhereNoneLeads()
		{
			var entered = "";
			var machine = new SimpleStateMachine("warmup");
			machine.AddTransition("warmup", () => "work");
			machine.AddTransition("work", () => "rest");
			machine.OnEnter("work", () => entered += "work;");
			machine.OnEnter("rest", () => entered += "rest;");

			// NextState follows transitions until a state has none, running OnEnter for each state
			// entered. It returns false when it stops for that reason.
			Assert.False(machine.NextState());
			Assert.Equal("rest", machine.State);
			Assert.Equal("work;rest;", entered);
			// A state with no transition stops at once.
			Assert.False(new SimpleStateMachine("idle").NextState());
		}

		[Fact]
		public void StateMachineStaysWhenTransitionKeepsState()
		{
			var machine = new SimpleStateMachine("a");
			machine.AddTransition("a", () => "a");
			// A transition back to the same state returns true after one step and does not loop.
			Assert.True(machine.NextState());
			Assert.Equal("a", machine.State);
		}

		[Fact]
		public void CurrencySymbolsAreLookedUpAndUnknownCodesKept()
		{
			Assert.Equal("£", MoneyHelper.GetCurrencySymbol("GBP"));
			// An unknown code is returned as given, and a null code gives an empty string.
			Assert.Equal("XYZ", MoneyHelper.GetCurrencySymbol("XYZ"));
			Assert.Equal("", MoneyHelper.GetCurrencySymbol(null));
			// An empty currency gives an empty price, whatever the amount.
			Assert.Equal("", MoneyHelper.GetPrettyPrice(1250, ""));
		}

		[Fact]
		public void ClockRunsFromTheInstantItWasSetTo()
		{
			var clock = new Clock();
			var origin = Instant.FromUtc(2020, 1, 2, 3, 4, 5);
			clock.Set(origin);
			// Now keeps running from the instant set, so only a few seconds separate it from
			// origin.
			var elapsed = clock.Now - origin;
			Assert.InRange(elapsed.TotalSeconds, 0, 5);
			Assert.Equal(new LocalDate(2020, 1, 2), clock.Today);
			Assert.Equal(86400d, Instant.FromUnixTimeSeconds(86400).ToTicks() - Instant.FromUnixTimeSeconds(0).ToTicks(), 3);
		}

		[Fact]
		public void RepeatingTimerRepeatsUntilStopped()
		{
			var count = 0;
			var timer = new RepeatingTimer(10, () => Interlocked.Increment(ref count));
			// With a 10 ms period, three ticks are awaited for at most 5 s.
			SpinWait.SpinUntil(() => Volatile.Read(ref count) >= 3, 5000);
			timer.Stop();
			// The 50 ms pause lets a tick already running finish before the count is read. The 100
			// ms after it must add none.
			Thread.Sleep(50);
			var stopped = Volatile.Read(ref count);
			Thread.Sleep(100);
			Assert.True(stopped >= 3);
			Assert.Equal(stopped, Volatile.Read(ref count));
		}

		[Fact]
		public void MasterTimerFiresOnlyAfterChangeAndNotAfterStop()
		{
			var fired = new ManualResetEventSlim();
			var timer = new MasterTimer(_ => fired.Set(), "t");
			// A new MasterTimer does not fire until Change arms it.
			Assert.False(fired.Wait(100));
			timer.Change(10);
			Assert.True(fired.Wait(5000));
			fired.Reset();
			timer.Change(200);
			// Stop cancels the pending 200 ms fire; the 400 ms wait checks that nothing comes.
			timer.Stop();
			Assert.False(fired.Wait(400));
			timer.Dispose();
			// Change after Dispose still arms the timer, as this test expects.
			timer.Change(10);
			Assert.True(fired.Wait(5000));
			timer.Dispose();
		}

		[Fact]
		public void VideoUrlsBecomePlayersAndOtherUrlsStayAsTheyAre()
		{
			// Known video links become player URLs on http with autoplay=0. Any other URL is
			// returned unchanged.
			Assert.Equal("http://player.vimeo.com/video/123?autoplay=0", VideoNetworks.ConvertVideoUrlToPlayer("https://vimeo.com/123"));
			Assert.Equal("http://www.youtube.com/embed/abc?autoplay=0", VideoNetworks.ConvertVideoUrlToPlayer("https://www.youtube.com/watch?v=abc"));
			Assert.Equal("https://example.org/v.mp4", VideoNetworks.ConvertVideoUrlToPlayer("https://example.org/v.mp4"));

			var embed = VideoNetworks.EmbedVideoCode("https://vimeo.com/77", 320, 180, true);
			Assert.Contains("video/77?autoplay=1&loop=true", embed);
			Assert.Contains(@"<iframe width=""320"" height=""180""", embed);
			// Negative sizes give a width of 100% instead of a number.
			Assert.Contains(@"width=""100%""", VideoNetworks.EmbedVideoCode("https://www.youtube.com/watch?v=x", -1, -1));
			// A URL that is not a known video embeds as an empty string.
			Assert.Equal("", VideoNetworks.EmbedVideoCode("https://example.org/v.mp4", 1, 1));
		}
	}
}
