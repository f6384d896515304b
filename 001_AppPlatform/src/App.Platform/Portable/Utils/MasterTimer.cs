/*
 * Wraps System.Threading.Timer so that it can be stopped, and restarted even after Dispose. Times
 * are in milliseconds.
 */
using System;
using System.Threading;

namespace App.Platform
{
	public class MasterTimer
	{
		bool _isDisposed;
		private System.Threading.TimerCallback _callback;

		System.Threading.Timer _timer;
		public String Id { get; }

		/// <summary>
		/// Starts at once with null state passed to the callback.
		/// </summary>
		public MasterTimer(TimerCallback callback, long dueTime, long period)
		{
			_callback = callback;
			_timer = new System.Threading.Timer(_callback, null, dueTime, period);
		}

		/// <summary>
		/// Created stopped; it runs only after Change, and it passes id to the callback as state.
		/// </summary>
		public MasterTimer(TimerCallback callback, String id = null)
		{
			_callback = callback;
			Id = id;
			_timer = new Timer(callback, id, Timeout.Infinite, Timeout.Infinite);
		}

		public void Change(long dueTime, long period = Timeout.Infinite)
		{
			if (!_isDisposed)
			{
				_timer?.Change(dueTime, period);
			}
			else
			{
				// After Dispose, a fresh timer is built, with null as callback state rather than
				// Id.
				_timer =
					new System.Threading.Timer(_callback, null, dueTime, period);
				_isDisposed = false;
			}
		}

		public void Stop()
		{
			if (!_isDisposed)
			{
				_timer?.Change(Timeout.Infinite, Timeout.Infinite);
			}
		}

		public void Dispose()
		{
			_isDisposed = true;
			_timer?.Dispose();
		}
	}
}
