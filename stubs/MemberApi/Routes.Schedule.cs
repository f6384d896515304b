// Stands in for the club's member server: the class schedule (occurrences), bookings with their waiting lists, room-map spots and the credits they take.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MemberApi
{
	public sealed partial class Api
	{
		/// <summary>
		/// Occurrences are classes on the schedule (<c>occurrences</c>), each of a service, with a trainer, a location and
		/// a size. A booking (<c>class_bookings</c>) is a member's place in one: joined, waiting or requested, with the spot
		/// of a room map when the class has one. Joining needs one of the member's packages (<c>client_service_packages</c>)
		/// that covers the class's service and takes a credit of it, unless it is a subscription; cancelling before the
		/// service's cancellation window gives the credit back, a late cancel does not.
		/// </summary>
		partial void AddScheduleRoutes()
		{
			PlaceOccurrences();

			Route("GET", "schedule/occurrences", ListOccurrences);
			Route("GET", "schedule/occurrences/{id}", call => WithOccurrence(call, occurrence => Ok(new JsonObject { ["occurrence"] = OccurrenceForm(occurrence, ClientOf(call)) })));
			Route("GET", "schedule/occurrences/{id}/room_map", call => WithOccurrence(call, RoomMapOf));
			Route("PUT", "schedule/occurrences/{id}/join", call => WithOccurrence(call, occurrence => Join(call, occurrence, false)));
			Route("POST", "schedule/occurrences/{id}/precheck", call => WithOccurrence(call, occurrence => Join(call, occurrence, true)));
			Route("PUT", "schedule/occurrences/{id}/wait", call => WithOccurrence(call, occurrence => Wait(call, occurrence)));
			Route("DELETE", "schedule/occurrences/{id}/cancel", call => WithOccurrence(call, occurrence => Release(call, occurrence, "cancel")));
			Route("DELETE", "schedule/occurrences/{id}/late_cancel", call => WithOccurrence(call, occurrence => Release(call, occurrence, "late_cancel")));
			Route("DELETE", "schedule/occurrences/{id}/leave", call => WithOccurrence(call, occurrence => Release(call, occurrence, "leave")));
			Route("DELETE", "schedule/occurrences/{id}/decline", call => WithOccurrence(call, occurrence => Release(call, occurrence, "decline")));
		}

		/// <summary>
		/// Gives each seeded class its start: <c>starts_in_days</c> from today at <c>at</c> (the club's local time), or
		/// <c>starts_in_hours</c> from now, so the schedule always holds this week and the next.
		/// </summary>
		private void PlaceOccurrences()
		{
			var now = DateTimeOffset.UtcNow;

			foreach (var occurrence in store.Records("occurrences").Where(record => record["occurs_at"] == null))
			{
				var zone = ZoneOf(store.Find("clubs", Store.Number(occurrence, "club_id") ?? -1) ?? store.Records("clubs").FirstOrDefault());
				DateTimeOffset start;

				if (Store.Number(occurrence, "starts_in_hours") is long hours)
				{
					start = now.AddHours(hours);
					start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerMinute)).AddMinutes(-(start.Minute % 15));
				}
				else
				{
					var today = TimeZoneInfo.ConvertTime(now, zone).Date;
					var local = today.AddDays(Store.Number(occurrence, "starts_in_days") ?? 0).Add(TimeSpan.Parse(Store.Text(occurrence, "at") ?? "12:00", CultureInfo.InvariantCulture));
					start = new DateTimeOffset(local, zone.GetUtcOffset(local));
				}

				occurrence["occurs_at"] = Instant(start);
			}
		}

		private static string Instant(DateTimeOffset moment)
		{
			return moment.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
		}

		private static DateTimeOffset? Moment(JsonNode node)
		{
			return DateTimeOffset.TryParse(Store.Wire(node), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var moment) ? moment : (DateTimeOffset?)null;
		}

		private Answer WithOccurrence(Call call, Func<JsonObject, Answer> handle)
		{
			var occurrence = store.Find("occurrences", call.Id ?? -1);

			return occurrence == null || !SameClub(call, occurrence) ? NotFound("id") : handle(occurrence);
		}

		private static bool SameClub(Call call, JsonObject record)
		{
			return Store.Number(record, "club_id") == null || Store.Number(record, "club_id") == Store.Id(call.Club);
		}

		/// <summary>Whom the call books for: the member, or one of the clients the member books for (<c>client_id</c>).</summary>
		private long ClientOf(Call call)
		{
			var wanted = Store.Number(call.Input, "client_id");

			return wanted != null && CanSee(call, wanted) ? wanted.Value : Store.Id(call.Member).Value;
		}

		/// <summary>Whether the member may book for the client: themself, or one their permissions name (<c>book_for</c>).</summary>
		private static bool MayBookFor(Call call, JsonNode clientId)
		{
			var client = Store.Wire(clientId);

			return client == Store.Wire(call.Member["id"]) || (call.Member["hashed_permissions"]?["book_for"] as JsonArray)?.Any(id => Store.Wire(id) == client) == true;
		}

		/// <summary>The classes of the caller's club in a time range, by start, with the filters the schedule pages send.</summary>
		private Answer ListOccurrences(Call call)
		{
			var filters = call.Input["unified_filters"] as JsonObject ?? new JsonObject();
			var clientId = ClientOf(call);
			var since = Moment(filters["since"]);
			var till = Moment(filters["till"]);
			var bookedBy = Store.Number(filters, "client_id");
			var records = store.Records("occurrences").Where(occurrence => SameClub(call, occurrence)).Where(occurrence =>
			{
				var start = Moment(occurrence["occurs_at"]);
				var service = ServiceOf(occurrence);

				return (since == null || start >= since) && (till == null || start < till)
					&& (bookedBy == null || BookingOf(occurrence, bookedBy.Value) != null)
					&& Matches(occurrence["location_id"], filters["location_id"])
					&& Matches(occurrence["service_id"], filters["service_id"])
					&& Matches(service?["service_category_id"], filters["service_category_id"])
					&& Matches(service?["activity_category_id"], filters["activity_category_id"])
					&& Matches(occurrence["trainer_id"], filters["trainer_id"])
					&& (Store.Text(filters, "individual") == null || Store.Text(filters, "individual") == (Store.Flag(occurrence, "individual") ? "true" : "false"))
					&& (Store.Text(filters, "visible_on_schedule") != "true" || Store.Text(occurrence, "visible_on_schedule") != "false")
					&& (Store.Text(filters, "starred") != "true" || FindStar(call, ServiceStars, Store.Number(occurrence, "service_id")) != null);
			}).OrderBy(occurrence => Moment(occurrence["occurs_at"])).ThenBy(Store.Id).ToList();

			var limit = call.Input["limit"] as JsonObject;
			var page = records.Skip((int)(Store.Number(limit, "start") ?? 0));

			page = (Store.Number(limit, "count") ?? 0) > 0 ? page.Take((int)Store.Number(limit, "count").Value) : page;

			return Ok(new JsonObject
			{
				["occurrences"] = new JsonArray(page.Select(occurrence => (JsonNode)OccurrenceIndex(occurrence, clientId)).ToArray()),
				["count"] = records.Count,
			});
		}

		private JsonObject ServiceOf(JsonObject occurrence)
		{
			return store.Find("services", Store.Number(occurrence, "service_id") ?? -1);
		}

		private IEnumerable<JsonObject> BookingsOf(JsonObject occurrence)
		{
			return store.Records("class_bookings").Where(booking => Store.Number(booking, "occurrence_id") == Store.Id(occurrence)).OrderBy(Store.Id).ToList();
		}

		private JsonObject BookingOf(JsonObject occurrence, long clientId)
		{
			return BookingsOf(occurrence).FirstOrDefault(booking => Store.Number(booking, "user_id") == clientId);
		}

		private long GroupSize(JsonObject occurrence)
		{
			return Store.Number(occurrence, "group_size") ?? Store.Number(ServiceOf(occurrence), "group_size") ?? 1;
		}

		private int Joined(JsonObject occurrence)
		{
			return BookingsOf(occurrence).Count(booking => Store.Text(booking, "state") == "joined");
		}

		/// <summary>What the client may do next: book, wait on a full class, leave the waiting list, cancel (late inside the window).</summary>
		private JsonArray Actions(JsonObject occurrence, JsonObject booking)
		{
			var start = Moment(occurrence["occurs_at"]) ?? DateTimeOffset.MinValue;
			var window = Store.Number(ServiceOf(occurrence), "cancellation_window_in_hours") ?? 0;

			if (start <= DateTimeOffset.UtcNow || Store.Flag(occurrence, "individual"))
			{
				return new JsonArray();
			}

			switch (Store.Text(booking, "state"))
			{
				case "joined":
					return new JsonArray(start - DateTimeOffset.UtcNow > TimeSpan.FromHours(window) ? "cancel" : "late_cancel");
				case "waiting":
					return new JsonArray("leave");
				case "requested":
					return new JsonArray("decline");
				default:
					return new JsonArray(Joined(occurrence) < GroupSize(occurrence) ? "join" : "wait");
			}
		}

		/// <summary>A class as the schedule lists it, seen by <paramref name="clientId"/>.</summary>
		private JsonObject OccurrenceIndex(JsonObject occurrence, long clientId)
		{
			var service = ServiceOf(occurrence);
			var booking = BookingOf(occurrence, clientId);
			var location = store.Find("locations", Store.Number(occurrence, "location_id") ?? -1);
			var minutes = Store.Number(occurrence, "duration_in_minutes") ?? (Store.Number(service, "duration_in_hours") ?? 0) * 60 + (Store.Number(service, "duration_in_minutes") ?? 0);
			var state = Store.Text(booking, "state");

			return new JsonObject
			{
				["id"] = Store.Id(occurrence),
				["occurs_at"] = Store.Text(occurrence, "occurs_at"),
				["duration_in_hours"] = minutes / 60,
				["duration_in_minutes"] = minutes % 60,
				["trainer_name"] = Store.Text(store.Find("trainers", Store.Number(occurrence, "trainer_id") ?? -1), "name"),
				["location_name"] = Store.Text(location, "name"),
				["sub_location_name"] = Store.Text(occurrence, "sub_location_name") ?? Store.Text(location, "name"),
				["service_logo_url"] = Store.Text(service, "logo_url"),
				["service_title"] = Store.Text(service, "service_title"),
				["service_description"] = Store.Text(service, "declaration"),
				["service_group_size"] = GroupSize(occurrence),
				["attended_clients_count"] = Joined(occurrence),
				["service_id"] = Store.Id(service),
				["service_category_id"] = Store.Number(service, "service_category_id"),
				["position_on_waiting_list"] = state == "waiting" ? BookingsOf(occurrence).Where(other => Store.Text(other, "state") == "waiting").ToList().IndexOf(booking) + 1 : 0,
				["is_joined"] = state == "joined",
				["is_waiting"] = state == "waiting",
				["is_readonly"] = Store.Flag(occurrence, "individual"),
				["is_requested"] = state == "requested",
				["lock_version"] = Store.Number(occurrence, "lock_version") ?? 0,
				["actions"] = Actions(occurrence, booking),
				["show_free_spaces"] = true,
				["seconds_until_booking_open"] = 0,
			};
		}

		/// <summary>A class as its page shows it: the listing plus its room map, the client's spot and the answer's errors.</summary>
		private JsonObject OccurrenceForm(JsonObject occurrence, long clientId, params JsonObject[] errors)
		{
			var form = OccurrenceIndex(occurrence, clientId);
			var spot = store.Find("room_map_spots", Store.Number(BookingOf(occurrence, clientId), "room_map_spot_id") ?? -1);

			form["with_room_map"] = Store.Number(occurrence, "room_map_id") != null;
			form["room_map_spot_id"] = Store.Id(spot);
			form["room_map_spot_number"] = Store.Number(spot, "number");
			form["errors"] = Errors(errors);
			form["warnings"] = new JsonArray();
			return form;
		}

		private Answer Refused(JsonObject occurrence, long clientId, string on, string type)
		{
			return new Answer(422, new JsonObject { ["occurrence"] = OccurrenceForm(occurrence, clientId, Error(on, type)) });
		}

		/// <summary>The room map of a class: its spots, and those booked (<c>occurrence_client_spots</c>) that no one else may take.</summary>
		private Answer RoomMapOf(JsonObject occurrence)
		{
			var map = store.Find("room_maps", Store.Number(occurrence, "room_map_id") ?? -1);

			if (map == null)
			{
				return NotFound("room_map");
			}

			var spots = store.Records("room_map_spots").Where(spot => Store.Number(spot, "room_map_id") == Store.Id(map)).ToList();
			var trainer = store.Find("trainers", Store.Number(occurrence, "trainer_id") ?? -1);
			var answer = (JsonObject)map.DeepClone();

			answer["spots"] = new JsonArray(spots.Select(spot => (JsonNode)spot.DeepClone()).ToArray());

			return Ok(new JsonObject
			{
				["occurrence"] = new JsonObject
				{
					["id"] = Store.Id(occurrence),
					["trainer"] = trainer == null ? null : new JsonObject { ["id"] = Store.Id(trainer), ["name"] = Store.Text(trainer, "name"), ["title"] = Store.Text(trainer, "name"), ["image_url"] = Store.Text(trainer, "image_url") },
					["occurrence_client_spots"] = new JsonArray(BookingsOf(occurrence).Where(booking => Store.Number(booking, "room_map_spot_id") != null).Select(booking => (JsonNode)new JsonObject
					{
						["id"] = Store.Id(booking),
						["disabled"] = false,
						["reserved"] = true,
						["room_map_spot"] = spots.FirstOrDefault(spot => Store.Id(spot) == Store.Number(booking, "room_map_spot_id"))?.DeepClone(),
					}).ToArray()),
					["room_map"] = answer,
				},
			});
		}

		/// <summary>
		/// The client's active package covering the class's service that pays for it: a subscription (no credit taken)
		/// before one with a credit left; null without any.
		/// </summary>
		private JsonObject PackageFor(JsonObject occurrence, long clientId)
		{
			return store.Records("client_service_packages")
				.Where(package => Store.Number(package, "user_id") == clientId && StatusOf(package) == "active"
					&& (PlanOf(package)?["service_package_services"] as JsonArray)?.OfType<JsonObject>().Any(line => Store.Number(line, "service_id") == Store.Number(occurrence, "service_id")) == true)
				.OrderBy(package => Subscribed(package) ? 0 : 1)
				.FirstOrDefault(package => Subscribed(package) || (Store.Number(package, "used_credits") ?? 0) < (Store.Number(package, "total_credits") ?? 0));
		}

		private bool Subscribed(JsonObject package)
		{
			return Store.Flag(PlanOf(package), "subscribable");
		}

		/// <summary>
		/// Books the client a place (and the chosen room-map spot) for a credit; a precheck only answers whether it would.
		/// Refused: a client the member may not book for, a class begun, a second booking, no credits, a full class (the app then waits), a spot taken or disabled.
		/// </summary>
		private Answer Join(Call call, JsonObject occurrence, bool precheck)
		{
			var clientId = ClientOf(call);
			var booking = BookingOf(occurrence, clientId);
			var spotId = Store.Number(call.Input, "room_map_spot_id");
			var spot = spotId == null ? null : store.Records("room_map_spots").FirstOrDefault(candidate => Store.Id(candidate) == spotId && Store.Number(candidate, "room_map_id") == Store.Number(occurrence, "room_map_id"));
			var package = PackageFor(occurrence, clientId);

			if (!MayBookFor(call, clientId))
			{
				return Refused(occurrence, clientId, "client_id", "invalid");
			}

			if (Moment(occurrence["occurs_at"]) <= DateTimeOffset.UtcNow)
			{
				return Refused(occurrence, clientId, "occurrence", "past");
			}

			if (booking != null)
			{
				return Refused(occurrence, clientId, "occurrence", "taken");
			}

			if (package == null)
			{
				return Refused(occurrence, clientId, "client_id", "not_enough_credits");
			}

			if (Joined(occurrence) >= GroupSize(occurrence))
			{
				return Refused(occurrence, clientId, "occurrence", "excess");
			}

			if (spotId != null && (spot == null || Store.Flag(spot, "disabled") || BookingsOf(occurrence).Any(other => Store.Number(other, "room_map_spot_id") == spotId)))
			{
				return Refused(occurrence, clientId, "room_map_spot_id", "spot_unavailable");
			}

			if (!precheck)
			{
				if (Store.Number(occurrence, "room_map_id") != null && spotId == null)
				{
					return Refused(occurrence, clientId, "room_map_spot_id", "presence");
				}

				var credited = Subscribed(package) ? null : package;

				if (credited != null)
				{
					credited["used_credits"] = (Store.Number(credited, "used_credits") ?? 0) + 1;
				}

				store.Add("class_bookings", new JsonObject { ["occurrence_id"] = Store.Id(occurrence), ["user_id"] = clientId, ["state"] = "joined", ["room_map_spot_id"] = spotId, ["client_service_package_id"] = Store.Id(credited) });
				Changed(occurrence);
			}

			return Ok(new JsonObject { ["occurrence"] = OccurrenceForm(occurrence, clientId) });
		}

		/// <summary>Puts the client on the waiting list of a full class.</summary>
		private Answer Wait(Call call, JsonObject occurrence)
		{
			var clientId = ClientOf(call);

			if (!MayBookFor(call, clientId))
			{
				return Refused(occurrence, clientId, "client_id", "invalid");
			}

			if (BookingOf(occurrence, clientId) != null)
			{
				return Refused(occurrence, clientId, "occurrence", "taken");
			}

			if (Joined(occurrence) < GroupSize(occurrence))
			{
				return Refused(occurrence, clientId, "occurrence", "not_supported");
			}

			if (PackageFor(occurrence, clientId) == null)
			{
				return Refused(occurrence, clientId, "client_id", "not_enough_credits");
			}

			store.Add("class_bookings", new JsonObject { ["occurrence_id"] = Store.Id(occurrence), ["user_id"] = clientId, ["state"] = "waiting" });
			Changed(occurrence);
			return Ok(new JsonObject { ["occurrence"] = OccurrenceForm(occurrence, clientId) });
		}

		/// <summary>
		/// Ends the client's booking when <paramref name="action"/> is the one it offers: cancel gives the credit back,
		/// a late cancel keeps it; leave takes the client off the waiting list; decline turns a requested place down.
		/// </summary>
		private Answer Release(Call call, JsonObject occurrence, string action)
		{
			var clientId = ClientOf(call);
			var booking = BookingOf(occurrence, clientId);

			if (booking == null || Actions(occurrence, booking).All(offered => Store.Wire(offered) != action))
			{
				return Refused(occurrence, clientId, "occurrence", booking == null ? "cancelled" : "is_incorrect");
			}

			if (action == "cancel" && store.Find("client_service_packages", Store.Number(booking, "client_service_package_id") ?? -1) is JsonObject package)
			{
				package["used_credits"] = Store.Number(package, "used_credits") - 1;
			}

			store.Remove("class_bookings", booking);
			Changed(occurrence);
			return Ok(new JsonObject { ["occurrence"] = OccurrenceForm(occurrence, clientId) });
		}

		private static void Changed(JsonObject occurrence)
		{
			occurrence["lock_version"] = (Store.Number(occurrence, "lock_version") ?? 0) + 1;
		}
	}
}
