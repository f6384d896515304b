using NodaTime;
using NodaTime.Calendars;

namespace Member.Base
{
	/// <summary>Members the app uses that NodaTime no longer has under these names.</summary>
	public static class NodaTimeExtensions
	{
		extension(LocalDate date)
		{
			/// <summary>The ISO week of the week-year the date lies in.</summary>
			public int WeekOfWeekYear => WeekYearRules.Iso.GetWeekOfWeekYear(date);
		}

		extension(Duration)
		{
			/// <summary>A duration of <paramref name="days"/> days of 24 hours.</summary>
			public static Duration FromStandardDays(long days) => Duration.FromDays(days);
		}
	}
}
