/*
 * Gives an app-wide clock that can be set to any instant. After that it keeps advancing in step
 * with the system clock. Every reading is origin plus the real time elapsed since Set was last
 * called.
 */
using System;
using NodaTime;

namespace App.Platform
{
	[Ioc.Provides(typeof(Clock), Singleton = true)]
	public class Clock
	{
		protected Instant origin = SystemClock.Instance.GetCurrentInstant();
		protected Instant originSetAt = SystemClock.Instance.GetCurrentInstant();

		public Instant Now
		{
			get
			{
				// Example: Set(noon) at real time 10:00 means a real time of 10:05 reads as 12:05.
				return origin.PlusTicks(SystemClock.Instance.GetCurrentInstant().ToUnixTimeTicks() - originSetAt.ToUnixTimeTicks());
			}
		}

		public ZonedDateTime LocalNow
		{
			get { return Now.InZone (TimeZone); }
		}

		public LocalDate Today
		{
			// This is the UTC date, not the date in TimeZone.
			get { return Now.InZone (DateTimeZone.Utc).Date; }
		}

		public DateTimeZone TimeZone { get; set; } = DateTimeZone.Utc;

		public void Set(Instant origin)
		{
			this.origin = origin;
			originSetAt = SystemClock.Instance.GetCurrentInstant();
		}
	}
}
