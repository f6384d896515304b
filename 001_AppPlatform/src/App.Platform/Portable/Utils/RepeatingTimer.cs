/*
 * Runs an action again and again on the main thread at a fixed interval in milliseconds. It starts
 * as soon as it is built.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Utils{
	public class RepeatingTimer
	{
		internal RepeatingTimerHandle handle;
		protected Action callback;
		protected double interval;

		public RepeatingTimer(double interval, Action action)
		{
			this.interval = interval;
			callback = action;
			Start ();
		}

		public void Start()
		{
			handle = new RepeatingTimerHandle (interval, callback);
		}

		public void Stop()
		{
			// Stops only the current handle. The next tick returns false, which ends the platform
			// timer.
			handle.ShouldStop = true;
		}

		internal class RepeatingTimerHandle
		{
			public bool ShouldStop { get; set; }

			public RepeatingTimerHandle (double interval, Action action)
			{
				// Device.StartTimer keeps repeating while the callback returns true. The action is
				// posted to the main thread, not run on the timer tick.
				Device.StartTimer (TimeSpan.FromMilliseconds (interval), () => {
					if (!ShouldStop)
					{
						Device.BeginInvokeOnMainThread (() => {
							action ();
						});
						
					}
					return !ShouldStop;
				});
			}
		}
	}
}
