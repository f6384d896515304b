// Stands in for the club's member server: trainers' activities, their free time slots and appointments, and the member's service packages with their instalment pauses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MemberApi
{
	public sealed partial class Api
	{
		partial void AddTrainerRoutes()
		{
			Route("GET", "services/trainer_activities", TrainerActivities);
			Route("GET", "schedule/appointments/:appointment_id/time_slots", TimeSlots);
			Route("POST", "schedule/appointments", call => Book(call, true));
			Route("POST", "schedule/appointments/precheck", call => Book(call, false));
			Route("GET", "services/client_service_packages", ClientServicePackages);
			Route("GET", "services/client_service_packages/{id}", call => OwnPackage(call) is JsonObject package
				? Ok(new JsonObject { ["client_service_package"] = PackageView(call, package) }) : NotFound("id"));
			Route("PUT", "services/client_service_packages/{id}/pause_installments", PauseInstallments);
			Route("PUT", "services/client_service_packages/{id}/unpause_installments", UnpauseInstallments);
		}

		/// <summary>Trainers' activities with their trainer, service and location; those not bookable only with <c>include_non_bookable</c>.</summary>
		private Answer TrainerActivities(Call call)
		{
			var all = Store.Wire(call.Input["include_non_bookable"]) == "true";
			var filters = call.Input["unified_filters"] as JsonObject ?? new JsonObject();
			var activities = store.Records("trainer_activities")
				.Where(activity => all || Store.Text(activity, "bookable") != "false")
				.Select(activity => ActivityView(call, activity))
				.Where(view => view != null && filters.All(filter => ActivityMatches(view, filter.Key, filter.Value)))
				.ToList();

			return Ok(new JsonObject
			{
				["trainer_activities"] = new JsonArray(activities.Select(view => (JsonNode)view).ToArray()),
				["count"] = activities.Count,
			});
		}

		private static bool ActivityMatches(JsonObject view, string filter, JsonNode wanted)
		{
			var service = view["service"] as JsonObject;

			switch (filter)
			{
				case "trainer_id": return Matches(view["trainer"]?["id"], wanted);
				case "location_id": return Matches(view["location"]?["id"], wanted);
				case "service_id": return Matches(service?["id"], wanted);
				case "service_category_id": return Matches(service?["service_category_id"], wanted);
				case "single": return Matches(Store.Number(service, "group_size") == 1, wanted);
				case "starred": return Matches(service?["starred"], wanted);
				default: return true;
			}
		}

		/// <summary>A trainer activity as the app reads it, or null when its trainer or service is gone or of another club.</summary>
		private JsonObject ActivityView(Call call, JsonObject activity)
		{
			var trainer = store.Find("trainers", Store.Number(activity, "trainer_id") ?? -1);
			var service = store.Find("services", Store.Number(activity, "service_id") ?? -1);

			if (trainer == null || service == null || (Store.Number(trainer, "club_id") ?? Store.Number(call.Member, "club_id")) != Store.Number(call.Member, "club_id"))
			{
				return null;
			}

			return new JsonObject
			{
				["id"] = Store.Id(activity),
				["trainer"] = new JsonObject { ["id"] = Store.Id(trainer), ["name"] = Store.Text(trainer, "name"), ["image"] = trainer["image"]?.DeepClone() },
				["service"] = WithStar(call, ServiceStars, service),
				["location"] = store.Find("locations", Store.Number(activity, "location_id") ?? -1)?.DeepClone(),
			};
		}

		/// <summary>
		/// The free slots between since and till of one trainer activity, or of every trainer giving a service at a location:
		/// each day at the activity's hours in the club's time zone, from now on, less the times its trainer is booked.
		/// </summary>
		private Answer TimeSlots(Call call)
		{
			var now = DateTime.UtcNow;
			var since = Moment(call.Input, "since") ?? now;
			var till = Moment(call.Input, "till") ?? since.AddDays(7);
			var activityId = Store.Number(call.Input, "trainer_activity_id");
			var serviceId = Store.Number(call.Input, "service_id");
			var locationId = Store.Number(call.Input, "location_id");
			var zone = ZoneOf(call.Club);
			var slots = new List<JsonObject>();

			foreach (var activity in store.Records("trainer_activities").Where(activity => Store.Text(activity, "bookable") != "false"
				&& (activityId == null || Store.Id(activity) == activityId)
				&& (serviceId == null || Store.Number(activity, "service_id") == serviceId)
				&& (locationId == null || Store.Number(activity, "location_id") == locationId)))
			{
				var view = ActivityView(call, activity);

				for (var day = TimeZoneInfo.ConvertTimeFromUtc(since, zone).Date; view != null && day < TimeZoneInfo.ConvertTimeFromUtc(till, zone); day = day.AddDays(1))
				{
					foreach (var hour in Hours(activity).Where(hour => !zone.IsInvalidTime(day + hour)))
					{
						var start = TimeZoneInfo.ConvertTimeToUtc(day + hour, zone);
						var end = start + Length(view["service"] as JsonObject);

						if (start >= since && start >= now && start < till && Booked(Store.Number(activity, "trainer_id"), start, end) == null)
						{
							slots.Add(new JsonObject { ["since"] = Instant(start), ["till"] = Instant(end), ["trainer_activity"] = view.DeepClone() });
						}
					}
				}
			}

			return Ok(new JsonObject { ["time_slots"] = new JsonArray(slots.OrderBy(slot => Store.Text(slot, "since"), StringComparer.Ordinal).Select(slot => (JsonNode)slot).ToArray()) });
		}

		/// <summary>
		/// Books a single appointment (a precheck only checks) for clients the member may book for: the activity must be bookable, the start one of its hours from now on,
		/// and its trainer free for the service's length; a trainer booked meanwhile is <c>trainer_unavailable</c>.
		/// </summary>
		private Answer Book(Call call, bool create)
		{
			var wanted = call.Input["appointment"] as JsonObject ?? new JsonObject();
			var activity = store.Find("trainer_activities", Store.Number(wanted, "trainer_activity_id") ?? -1);
			var view = activity == null || Store.Text(activity, "bookable") == "false" ? null : ActivityView(call, activity);
			var start = Moment(wanted["reccurrence_attributes"] as JsonObject, "starts_at");

			if (view == null)
			{
				return Unbooked("trainer_activity_id", "invalid");
			}

			if ((wanted["client_ids"] as JsonArray)?.Any(client => !MayBookFor(call, client)) == true)
			{
				return Unbooked("client_ids", "invalid");
			}

			if (start == null || start < DateTime.UtcNow)
			{
				return Unbooked("starts_at", "invalid");
			}

			if (!Hours(activity).Contains(TimeZoneInfo.ConvertTimeFromUtc(start.Value, ZoneOf(call.Club)).TimeOfDay))
			{
				return Unbooked("starts_at", "spare_schedule_violation");
			}

			var end = start.Value + Length(view["service"] as JsonObject);

			if (Booked(Store.Number(activity, "trainer_id"), start.Value, end) != null)
			{
				return Unbooked("trainer_activity_id", "trainer_unavailable");
			}

			if (create)
			{
				var appointment = store.Add("appointments", new JsonObject
				{
					["user_id"] = Store.Id(call.Member),
					["client_ids"] = wanted["client_ids"]?.DeepClone() ?? new JsonArray(Store.Id(call.Member)),
					["trainer_id"] = Store.Number(activity, "trainer_id"),
					["trainer_activity_id"] = Store.Id(activity),
					["service_id"] = Store.Number(activity, "service_id"),
					["location_id"] = Store.Number(wanted, "location_id") ?? Store.Number(activity, "location_id"),
					["starts_at"] = Instant(start.Value),
					["ends_at"] = Instant(end),
				});

				// On the schedule it is a one-to-one class its clients are booked in.
				var occurrence = store.Add("occurrences", new JsonObject { ["club_id"] = Store.Id(call.Club), ["service_id"] = appointment["service_id"]?.DeepClone(), ["trainer_id"] = appointment["trainer_id"]?.DeepClone(),
					["location_id"] = appointment["location_id"]?.DeepClone(), ["occurs_at"] = Instant(start.Value), ["individual"] = true });

				foreach (var client in (JsonArray)appointment["client_ids"])
				{
					store.Add("class_bookings", new JsonObject { ["occurrence_id"] = Store.Id(occurrence), ["user_id"] = client?.DeepClone(), ["state"] = "joined" });
				}
			}

			return Ok(new JsonObject { ["appointment"] = new JsonObject { ["errors"] = new JsonArray() } });
		}

		private static Answer Unbooked(string on, string type)
		{
			return new Answer(422, new JsonObject { ["appointment"] = new JsonObject { ["errors"] = Errors(new[] { Error(on, type) }) } });
		}

		/// <summary>The trainer's appointment overlapping [start, end), or null.</summary>
		private JsonObject Booked(long? trainerId, DateTime start, DateTime end)
		{
			return store.Records("appointments").FirstOrDefault(appointment => Store.Number(appointment, "trainer_id") == trainerId
				&& Moment(appointment, "starts_at") < end && Moment(appointment, "ends_at") > start);
		}

		private static IEnumerable<TimeSpan> Hours(JsonObject activity)
		{
			return (activity["hours"] as JsonArray ?? new JsonArray()).Select(hour => TimeSpan.Parse(Store.Wire(hour), CultureInfo.InvariantCulture));
		}

		private static TimeSpan Length(JsonObject service)
		{
			var minutes = (Store.Number(service, "duration_in_hours") ?? 0) * 60 + (Store.Number(service, "duration_in_minutes") ?? 0);

			return TimeSpan.FromMinutes(minutes > 0 ? minutes : 60);
		}

		/// <summary>The member's packages (or a linked client's, by <c>target_client_id</c>) with their service package; filters status and refunded.</summary>
		private Answer ClientServicePackages(Call call)
		{
			var filters = call.Input["unified_filters"] as JsonObject;
			var owner = Store.Number(filters, "target_client_id") ?? Store.Id(call.Member);
			var status = Store.Text(filters, "status");
			var refunded = Store.Text(filters, "refunded");
			var packages = store.Records("client_service_packages")
				.Where(package => Store.Number(package, "user_id") == owner && CanSee(call, owner))
				.Where(package => refunded == null || (Store.Text(package, "refunded") ?? "false") == refunded)
				.Where(package => status == null || StatusOf(package) == status)
				.Select(package => (JsonNode)PackageView(call, package))
				.ToArray();

			return Ok(new JsonObject { ["client_service_packages"] = new JsonArray(packages), ["count"] = packages.Length });
		}

		/// <summary>The member and the members whose accounts they manage.</summary>
		private bool CanSee(Call call, long? owner)
		{
			return owner == Store.Id(call.Member) || (call.Member["linked_client_ids"] as JsonArray)?.Any(id => Store.Wire(id) == owner?.ToString(CultureInfo.InvariantCulture)) == true;
		}

		private JsonObject OwnPackage(Call call)
		{
			var package = store.Find("client_service_packages", call.Id ?? -1);

			return package != null && CanSee(call, Store.Number(package, "user_id")) ? package : null;
		}

		/// <summary>Refunded or expired packages and those with their credits used are inactive.</summary>
		private static string StatusOf(JsonObject package)
		{
			var total = Store.Number(package, "total_credits") ?? 0;
			var spent = total > 0 && (Store.Number(package, "used_credits") ?? 0) >= total;

			return Store.Flag(package, "refunded") || Moment(package, "expires_at") < DateTime.UtcNow || spent ? "inactive" : "active";
		}

		private JsonObject PlanOf(JsonObject package)
		{
			return store.Find("service_packages", Store.Number(package, "service_package_id") ?? -1);
		}

		/// <summary>A client's package as the app reads it: with its service package, the dates of its coming instalments and whether a pause runs today.</summary>
		private JsonObject PackageView(Call call, JsonObject package)
		{
			var view = (JsonObject)package.DeepClone();
			var start = Day(Store.Text(package, "pause_start_on"));
			var today = Today(call);

			view["service_package"] = PlanOf(package)?.DeepClone();
			view["paused"] = start <= today && today < Day(Store.Text(package, "pause_end_on"));
			view["pause_allowance_used"] = Store.Number(package, "pause_allowance_used") ?? 0;
			view["future_installment_dates"] = new JsonArray(InstallmentDates(call, package).Select(date => (JsonNode)date).ToArray());
			return view;
		}

		/// <summary>The next six monthly instalment dates of a package paid in instalments, on the day of the month it was bought.</summary>
		private List<string> InstallmentDates(Call call, JsonObject package)
		{
			var plan = PlanOf(package);
			var assigned = Moment(package, "assigned_at");
			var dates = new List<string>();

			if (Store.Text(plan, "subscription_payment_type") != "installment" || assigned == null)
			{
				return dates;
			}

			var first = TimeZoneInfo.ConvertTimeFromUtc(assigned.Value, ZoneOf(call.Club)).Date;

			for (var month = 1; dates.Count < 6; month++)
			{
				if (first.AddMonths(month) > Today(call))
				{
					dates.Add(first.AddMonths(month).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
				}
			}

			return dates;
		}

		/// <summary>Pauses the instalments from one of the coming instalment dates for some weeks, within the package's pause allowance.</summary>
		private Answer PauseInstallments(Call call)
		{
			var package = OwnPackage(call);
			var plan = PlanOf(package);
			var pause = call.Input["pause"] as JsonObject ?? new JsonObject();
			var since = Store.Text(pause, "since");
			var weeks = Store.Number(pause, "duration") ?? 0;
			var used = Store.Number(package, "pause_allowance_used") ?? 0;

			if (package == null)
			{
				return NotFound("id");
			}

			if (!Store.Flag(plan, "pause_allowance_enabled") || Store.Text(package, "pause_start_on") != null)
			{
				return Refuse(422, Error("base", "invalid"));
			}

			if (!InstallmentDates(call, package).Contains(since))
			{
				return Refuse(422, Error("since", "invalid"));
			}

			if (weeks < 1 || used + weeks > (Store.Number(plan, "pause_allowance_limit") ?? 0))
			{
				return Refuse(422, Error("duration", "invalid"));
			}

			package["pause_start_on"] = since;
			package["pause_end_on"] = Day(since).Value.AddDays(7 * weeks).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			package["pause_allowance_used"] = used + weeks;
			return Ok(new JsonObject { ["client_service_package"] = PackageView(call, package) });
		}

		/// <summary>Ends the package's pause; a pause that has not begun gives its weeks back to the allowance.</summary>
		private Answer UnpauseInstallments(Call call)
		{
			var package = OwnPackage(call);
			var start = Day(Store.Text(package, "pause_start_on"));

			if (package == null)
			{
				return NotFound("id");
			}

			if (start == null)
			{
				return Refuse(422, Error("base", "invalid"));
			}

			if (Today(call) < start)
			{
				package["pause_allowance_used"] = (Store.Number(package, "pause_allowance_used") ?? 0) - (long)(Day(Store.Text(package, "pause_end_on")).Value - start.Value).TotalDays / 7;
			}

			package.Remove("pause_start_on");
			package.Remove("pause_end_on");
			return Ok(new JsonObject { ["client_service_package"] = PackageView(call, package) });
		}

		private static DateTime Today(Call call)
		{
			return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, ZoneOf(call.Club)).Date;
		}

		/// <summary>A moment in UTC from its ISO text.</summary>
		private static DateTime? Moment(JsonObject record, string field)
		{
			return Moment(record?[field])?.UtcDateTime;
		}

		private static DateTime? Day(string text)
		{
			return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : (DateTime?)null;
		}
	}
}
