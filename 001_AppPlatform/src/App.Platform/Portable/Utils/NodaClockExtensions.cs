/*
 * Converts NodaTime values between UTC and the zone set on the shared Clock. It also adds helpers
 * for seconds since the Unix epoch and for the start of a week.
 */
using System;
using NodaTime;

namespace App.Platform
{
	public static class NodaClockExtensions
	{
		public static ZonedDateTime ToUtc (this ZonedDateTime zonedDateTime)
		{
			return zonedDateTime.ToInstant ().InUtc ();
		}

		public static ZonedDateTime ToUtc (this LocalDateTime localDateTime)
		{
			// Lenient mapping settles local times that are skipped or repeated by a
			// daylight-saving change instead of throwing.
			return localDateTime.InZoneLeniently (Ioc.Resolver.Resolve<Clock>().TimeZone).ToUtc ();
		}

		public static ZonedDateTime AsUtc(this Instant instant)
		{
			return instant.InZone (DateTimeZone.Utc);
		}

		public static ZonedDateTime ToLocal (this ZonedDateTime zonedDateTime)
		{
			return zonedDateTime.ToInstant ().InZone (Ioc.Resolver.Resolve<Clock>().TimeZone);
		}

		public static ZonedDateTime ToLocal (this Instant instant)
		{
			return instant.AsUtc ().ToInstant ().InZone (Ioc.Resolver.Resolve<Clock>().TimeZone);
		}

		public static double ToTicks (this Instant instant)
		{
			// Gives seconds, not ticks: ticks of 100 ns times 100 give nanoseconds, and dividing
			// by 1e9 gives seconds. Example: 10,000,000 ticks gives 1.0.
			return instant.ToUnixTimeTicks() * 100d / 1000000000d;
		}

		/// <summary>The first day of the week <paramref name="date"/> lies in, weeks starting on <paramref name="firstDayOfWeek"/>.</summary>
		public static LocalDate GetStartDayOfWeek (this LocalDate date, DayOfWeek firstDayOfWeek)
		{
			// BCL days run from Sunday = 0; adding 7 keeps the remainder positive. Example: a
			// Wednesday (3) with a Monday (1) start gives 2, so two days back. A Sunday gives 6.
			var daysIntoWeek = ((int)NodaTime.Utility.BclConversions.ToDayOfWeek (date.DayOfWeek) - (int)firstDayOfWeek + 7) % 7;

			return date.PlusDays (-daysIntoWeek);
		}
	}
}
