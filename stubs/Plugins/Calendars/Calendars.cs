// Stand-in for Plugin.Calendars (+Abstractions): the phone's calendars and their events, kept while the app runs;
// reading needs the calendar-read permission and writing the calendar-write one, as on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.Calendars.Abstractions
{
	public class Calendar
	{
		public string ExternalID { get; set; }

		public string Name { get; set; }

		// Whether events can be added to it (calendars of other accounts, like holidays, are read-only).
		public bool CanEditEvents { get; set; }

		public override string ToString() => Name;
	}

	public class CalendarEventReminder
	{
		public TimeSpan TimeBefore { get; set; }
	}

	public class CalendarEvent
	{
		public string ExternalID { get; set; }

		public string Name { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }

		public IList<CalendarEventReminder> Reminders { get; set; }

		public override string ToString() => $"{Name} {Start:u} - {End:u}";
	}

	public interface ICalendars
	{
		Task<IList<Calendar>> GetCalendarsAsync();

		Task<Calendar> CreateCalendarAsync(string calendarName);

		Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
	}
}

namespace Plugin.Calendars
{
	using Plugin.Calendars.Abstractions;

	public static class CrossCalendars
	{
		public static ICalendars Current { get; set; } = new CalendarsImplementation();
	}

	public class CalendarsImplementation : ICalendars
	{
		readonly object gate = new object();
		readonly List<Calendar> calendars = new List<Calendar>();
		readonly Dictionary<string, List<CalendarEvent>> events = new Dictionary<string, List<CalendarEvent>>();
		int nextId;

		public event EventHandler<CalendarEvent> EventSaved;

		// A calendar the phone already has, as its accounts bring them.
		public Calendar AddCalendar(string name, bool canEditEvents)
		{
			lock (gate)
			{
				var calendar = new Calendar { ExternalID = (++nextId).ToString(), Name = name, CanEditEvents = canEditEvents };
				calendars.Add(calendar);
				events[calendar.ExternalID] = new List<CalendarEvent>();
				return Copy(calendar);
			}
		}

		// The events of a calendar, in the order they start.
		public IReadOnlyList<CalendarEvent> EventsOf(Calendar calendar)
		{
			lock (gate)
				return events.TryGetValue(calendar?.ExternalID ?? "", out var list) ? list.OrderBy(e => e.Start).ToList() : new List<CalendarEvent>();
		}

		public async Task<IList<Calendar>> GetCalendarsAsync()
		{
			await Require(new Permissions.CalendarRead());
			lock (gate)
				return calendars.Select(Copy).ToList();
		}

		public async Task<Calendar> CreateCalendarAsync(string calendarName)
		{
			if (string.IsNullOrWhiteSpace(calendarName))
				throw new ArgumentException("A calendar needs a name.", nameof(calendarName));
			await Require(new Permissions.CalendarWrite());
			return AddCalendar(calendarName, true);
		}

		public async Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
		{
			if (calendar == null)
				throw new ArgumentNullException(nameof(calendar));
			if (calendarEvent == null)
				throw new ArgumentNullException(nameof(calendarEvent));
			if (calendarEvent.End < calendarEvent.Start)
				throw new ArgumentException("The event ends before it starts.", nameof(calendarEvent));
			await Require(new Permissions.CalendarWrite());

			lock (gate)
			{
				var stored = calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID)
					?? throw new ArgumentException("The calendar does not exist.", nameof(calendar));
				if (!stored.CanEditEvents)
					throw new UnauthorizedAccessException($"The calendar '{stored.Name}' is read-only.");

				var list = events[stored.ExternalID];
				var saved = new CalendarEvent
				{
					ExternalID = calendarEvent.ExternalID,
					Name = calendarEvent.Name,
					Start = calendarEvent.Start,
					End = calendarEvent.End,
					Reminders = calendarEvent.Reminders?.Select(r => new CalendarEventReminder { TimeBefore = r.TimeBefore }).ToList() ?? new List<CalendarEventReminder>(),
				};
				var index = saved.ExternalID == null ? -1 : list.FindIndex(e => e.ExternalID == saved.ExternalID);
				if (saved.ExternalID != null && index < 0 && events.Values.Any(l => l.Any(e => e.ExternalID == saved.ExternalID)))
					throw new ArgumentException("The event belongs to another calendar.", nameof(calendarEvent));
				if (index >= 0)
					list[index] = saved;
				else
				{
					if (saved.ExternalID == null)
						saved.ExternalID = (++nextId).ToString();
					list.Add(saved);
				}
				calendarEvent.ExternalID = saved.ExternalID;
			}
			EventSaved?.Invoke(this, calendarEvent);
		}

		static async Task Require(Permissions.BasePermission permission)
		{
			if (await permission.CheckStatusAsync() != PermissionStatus.Granted)
				throw new UnauthorizedAccessException($"The {permission.GetType().Name} permission has not been granted.");
		}

		static Calendar Copy(Calendar c) => new Calendar { ExternalID = c.ExternalID, Name = c.Name, CanEditEvents = c.CanEditEvents };
	}
}
