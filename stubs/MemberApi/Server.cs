// Stands in for the club's member server: hosting, request decoding and the generic index/show routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MemberApi
{
	/// <summary>Starts the member server: <see cref="Start"/> in-process for tests, <see cref="Program.Main"/> as a program.</summary>
	public static class Server
	{
		public const string SessionCookie = "member_session";

		public static string DefaultSeedPath => Path.Combine(AppContext.BaseDirectory, "seed.json");

		/// <summary>Serves on <paramref name="url"/> (e.g. <c>http://127.0.0.1:0</c> for a free port) until stopped.</summary>
		public static RunningServer Start(string url = "http://127.0.0.1:0", string seedPath = null)
		{
			var store = Store.Load(seedPath ?? DefaultSeedPath);
			var app = Build(Array.Empty<string>(), store, url);

			app.StartAsync().GetAwaiter().GetResult();

			return new RunningServer(app, store, Addresses(app).First());
		}

		internal static WebApplication Build(string[] args, Store store, string url)
		{
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });

			if (url != null)
			{
				builder.WebHost.UseUrls(url);
			}

			builder.Logging.ClearProviders();

			var app = builder.Build();
			var api = new Api(store);

			app.Run(api.HandleAsync);
			return app;
		}

		internal static IEnumerable<string> Addresses(WebApplication app)
		{
			return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
		}
	}

	/// <summary>A started server: its bound address (<c>http://127.0.0.1:PORT</c>) and its store.</summary>
	public sealed class RunningServer : IDisposable
	{
		private readonly WebApplication app;
		private bool stopped;

		internal RunningServer(WebApplication app, Store store, string address)
		{
			this.app = app;
			Store = store;
			Address = address.TrimEnd('/');
		}

		public string Address { get; }

		public Store Store { get; }

		public void Stop()
		{
			if (!stopped)
			{
				stopped = true;
				app.StopAsync().GetAwaiter().GetResult();
			}
		}

		public void Dispose()
		{
			Stop();
			((IDisposable)app).Dispose();
		}
	}

	public static class Program
	{
		/// <summary>Arguments: <c>--urls http://127.0.0.1:PORT</c> (default port 5080) and <c>--seed FILE</c>.</summary>
		public static int Main(string[] args)
		{
			var seedAt = Array.IndexOf(args, "--seed");
			var seed = seedAt >= 0 && seedAt + 1 < args.Length ? args[seedAt + 1] : Server.DefaultSeedPath;
			var url = args.Any(arg => arg == "--urls" || arg.StartsWith("--urls=", StringComparison.Ordinal)) ? null : "http://127.0.0.1:5080";
			var app = Server.Build(args, Store.Load(seed), url);

			app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("Member server listening on " + string.Join(", ", Server.Addresses(app))));
			app.Run();
			return 0;
		}
	}

	/// <summary>One call: who makes it (by the session cookie) and what it sends.</summary>
	public sealed class Call
	{
		public HttpContext Http { get; set; }
		public string Method { get; set; }
		public string Path { get; set; }
		public JsonObject Input { get; set; }
		public JsonObject Session { get; set; }
		public JsonObject Member { get; set; }
		public JsonObject Club { get; set; }
		/// <summary>The number in the path of a route written with <c>{id}</c>.</summary>
		public long? Id { get; set; }
	}

	public sealed class Answer
	{
		public Answer(int status, JsonNode body)
		{
			Status = status;
			Body = body;
		}

		public int Status { get; }
		public JsonNode Body { get; }
		/// <summary>A file sent as it is instead of the JSON body (e.g. an uploaded photo), and its media type.</summary>
		public byte[] File { get; set; }
		public string ContentType { get; set; }
	}

	/// <summary>An index (<c>GET path.json</c>) and show (<c>GET path/{id}.json</c>) over one collection.</summary>
	public sealed class Resource
	{
		public string Path { get; set; }
		public string Collection { get; set; }
		public string ListKey { get; set; }
		public string ItemKey { get; set; }
		/// <summary>Answered without a session.</summary>
		public bool Public { get; set; }
		/// <summary>Records carry a <c>user_id</c> and only their member sees them.</summary>
		public bool Owned { get; set; }
		/// <summary>The <c>starrable_type</c> members star these records as; each record then reads back <c>starred</c> for its caller.</summary>
		public string Starrable { get; set; }
	}

	public sealed partial class Api
	{
		private static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly Store store;
		private readonly Dictionary<string, (Func<Call, Answer> Handle, bool Public)> routes = new Dictionary<string, (Func<Call, Answer>, bool)>();
		private readonly List<Resource> resources = new List<Resource>();

		public Api(Store store)
		{
			this.store = store;
			AddRoutes();
		}

		private void Route(string method, string path, Func<Call, Answer> handle, bool isPublic = false)
		{
			routes[method + " " + path] = (handle, isPublic);
		}

		private void Serve(string path, string collection, string listKey, string itemKey = null, bool isPublic = false, bool owned = false, string starrable = null)
		{
			resources.Add(new Resource { Path = path, Collection = collection, ListKey = listKey, ItemKey = itemKey, Public = isPublic, Owned = owned, Starrable = starrable });
		}

		public async Task HandleAsync(HttpContext http)
		{
			const string prefix = "/api/unified/";
			var path = http.Request.Path.Value ?? string.Empty;

			if (!path.StartsWith(prefix, StringComparison.Ordinal))
			{
				await Send(http, NotFound("path"));
				return;
			}

			path = path.Substring(prefix.Length);
			path = path.EndsWith(".json", StringComparison.Ordinal) ? path.Substring(0, path.Length - 5) : path;

			var call = new Call { Http = http, Method = http.Request.Method.ToUpperInvariant(), Path = path.Trim('/') };
			call.Input = call.Method == "GET" || call.Method == "DELETE" || call.Method == "HEAD"
				? Nest(http.Request.Query.SelectMany(pair => pair.Value.Select(value => new KeyValuePair<string, string>(pair.Key, value))))
				: await ReadBody(http.Request);

			Answer answer;

			lock (store.Sync)
			{
				answer = Dispatch(call);
			}

			await Send(http, answer);
		}

		private Answer Dispatch(Call call)
		{
			var token = call.Http.Request.Cookies[Server.SessionCookie];

			call.Session = token == null ? null : store.Records("sessions").FirstOrDefault(session => Store.Text(session, "token") == token);
			call.Member = call.Session == null ? null : store.Find("members", Store.Number(call.Session, "user_id") ?? -1);
			call.Session = call.Member == null ? null : call.Session;
			call.Club = ClubOf(call.Member);

			if (routes.TryGetValue(call.Method + " " + call.Path, out var route) || routes.TryGetValue(call.Method + " " + Template(call), out route))
			{
				return route.Public || call.Member != null ? route.Handle(call) : Unauthorized();
			}

			foreach (var resource in resources.Where(resource => call.Method == "GET"))
			{
				var show = call.Path.StartsWith(resource.Path + "/", StringComparison.Ordinal)
					&& long.TryParse(call.Path.Substring(resource.Path.Length + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var id);

				if (call.Path != resource.Path && !(show && resource.ItemKey != null))
				{
					continue;
				}

				if (!resource.Public && call.Member == null)
				{
					return Unauthorized();
				}

				return show ? Show(call, resource, long.Parse(call.Path.Substring(resource.Path.Length + 1), CultureInfo.InvariantCulture)) : Index(call, resource);
			}

			return NotFound("path");
		}

		/// <summary>The path with its first number as <c>{id}</c> (<c>services/client_service_packages/{id}/pause_installments</c>); the number goes to <see cref="Call.Id"/>.</summary>
		private static string Template(Call call)
		{
			var parts = call.Path.Split('/');
			var at = Array.FindIndex(parts, part => long.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out _));

			if (at < 0)
			{
				return call.Path;
			}

			call.Id = long.Parse(parts[at], CultureInfo.InvariantCulture);
			parts[at] = "{id}";
			return string.Join("/", parts);
		}

		/// <summary>The club's time zone (UTC when it names none this machine knows).</summary>
		private static TimeZoneInfo ZoneOf(JsonObject club)
		{
			try
			{
				return TimeZoneInfo.FindSystemTimeZoneById(Store.Text(club, "time_zone") ?? "UTC");
			}
			catch (Exception exception) when (exception is TimeZoneNotFoundException || exception is InvalidTimeZoneException)
			{
				return TimeZoneInfo.Utc;
			}
		}

		private JsonObject ClubOf(JsonObject member)
		{
			return store.Find("clubs", Store.Number(member, "club_id") ?? -1) ?? store.Records("clubs").FirstOrDefault();
		}

		/// <summary>The records of a collection the caller may see: their club's, and for owned ones their own.</summary>
		private IEnumerable<JsonObject> Visible(Call call, Resource resource)
		{
			var clubId = Store.Number(call.Member, "club_id");
			var memberId = Store.Id(call.Member);

			return store.Records(resource.Collection)
				.Where(record => clubId == null || Store.Number(record, "club_id") == null || Store.Number(record, "club_id") == clubId || ProvidesContent(Store.Number(record, "club_id"), clubId))
				.Where(record => !resource.Owned || (memberId != null && Store.Number(record, "user_id") == memberId))
				.Select(record => resource.Starrable == null ? record : WithStar(call, resource.Starrable, record))
				.ToList();
		}

		/// <summary>Whether a partner club lends its content (workouts, announcements) to a club's members.</summary>
		private bool ProvidesContent(long? partnerId, long? clubId)
		{
			return store.Records("content_provider_clubs").Any(partner => Store.Id(partner) == partnerId && Store.Number(partner, "club_id") == clubId);
		}

		/// <summary>A copy of <paramref name="record"/> whose <c>starred</c> tells whether the caller starred it.</summary>
		private JsonObject WithStar(Call call, string starrableType, JsonObject record)
		{
			var copy = (JsonObject)record.DeepClone();

			copy["starred"] = FindStar(call, starrableType, Store.Id(record)) != null;
			return copy;
		}

		private JsonObject FindStar(Call call, string starrableType, long? starrableId)
		{
			return store.Records("stars").FirstOrDefault(star => Store.Number(star, "user_id") == Store.Id(call.Member)
				&& Store.Text(star, "starrable_type") == starrableType && Store.Number(star, "starrable_id") == starrableId);
		}

		private Answer Index(Call call, Resource resource)
		{
			var all = Visible(call, resource);
			var records = all;

			if (call.Input["unified_filters"] is JsonObject filters)
			{
				foreach (var filter in filters)
				{
					if (filter.Key == "fulltext")
					{
						var text = Store.Wire(filter.Value);
						records = string.IsNullOrWhiteSpace(text) ? records : records.Where(record => record.Any(field =>
							field.Value?.GetValueKind() == JsonValueKind.String && field.Value.GetValue<string>().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
					}
					else if (all.Any(record => record.ContainsKey(filter.Key)))
					{
						records = records.Where(record => Matches(record[filter.Key], filter.Value));
					}
				}
			}

			var sorting = (call.Input["unified_sorting"] as JsonObject)?.FirstOrDefault();

			if (sorting?.Key != null)
			{
				var field = sorting.Value.Key;
				var ascending = Store.Wire(sorting.Value.Value) != "false";
				var comparer = Comparer<JsonNode>.Create(CompareValues);

				records = ascending ? records.OrderBy(record => record[field], comparer) : records.OrderByDescending(record => record[field], comparer);
			}

			var list = records.ToList();
			var start = (int)(Store.Number(call.Input["limit"] as JsonObject, "start") ?? 0);
			var count = (int)(Store.Number(call.Input["limit"] as JsonObject, "count") ?? 0);
			var page = list.Skip(Math.Max(0, start));

			page = count > 0 ? page.Take(count) : page;

			return Ok(new JsonObject
			{
				[resource.ListKey] = new JsonArray(page.Select(record => (JsonNode)record.DeepClone()).ToArray()),
				["count"] = list.Count,
			});
		}

		private Answer Show(Call call, Resource resource, long id)
		{
			var record = Visible(call, resource).FirstOrDefault(candidate => Store.Id(candidate) == id);

			return record == null ? NotFound("id") : Ok(new JsonObject { [resource.ItemKey] = record.DeepClone() });
		}

		/// <summary>A filter matches when one of its values equals the field's value (or one of its values); a missing field counts as false.</summary>
		private static bool Matches(JsonNode field, JsonNode filter)
		{
			var wanted = (filter is JsonArray many ? many.Select(Store.Wire) : new[] { Store.Wire(filter) }).Where(value => !string.IsNullOrEmpty(value)).ToList();

			if (wanted.Count == 0)
			{
				return true;
			}

			var actual = field is JsonArray values ? values.Select(Store.Wire).ToList() : new List<string> { Store.Wire(field) ?? "false" };

			return actual.Any(value => wanted.Contains(value, StringComparer.OrdinalIgnoreCase));
		}

		private static int CompareValues(JsonNode a, JsonNode b)
		{
			var x = Store.Wire(a);
			var y = Store.Wire(b);

			if (decimal.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var p) && decimal.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var q))
			{
				return p.CompareTo(q);
			}

			return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Form names the Rails way into nested objects: <c>user[email]=a</c>, <c>roles[]=client</c>.</summary>
		public static JsonObject Nest(IEnumerable<KeyValuePair<string, string>> pairs)
		{
			var root = new JsonObject();

			foreach (var pair in pairs)
			{
				var names = pair.Key.Replace("]", string.Empty).Split('[');
				var node = root;

				for (var i = 0; i < names.Length; i++)
				{
					if (i == names.Length - 2 && names[i + 1].Length == 0)
					{
						if (!(node[names[i]] is JsonArray array))
						{
							node[names[i]] = array = new JsonArray();
						}

						array.Add(pair.Value);
						break;
					}

					if (i == names.Length - 1)
					{
						node[names[i]] = pair.Value;
						break;
					}

					if (!(node[names[i]] is JsonObject child))
					{
						node[names[i]] = child = new JsonObject();
					}

					node = child;
				}
			}

			return root;
		}

		private static async Task<JsonObject> ReadBody(HttpRequest request)
		{
			if (request.HasFormContentType)
			{
				var form = await request.ReadFormAsync();

				return Nest(form.SelectMany(pair => pair.Value.Select(value => new KeyValuePair<string, string>(pair.Key, value)))
					.Concat(form.Files.Select(file => new KeyValuePair<string, string>(file.Name, file.FileName))));
			}

			using (var reader = new StreamReader(request.Body))
			{
				var text = await reader.ReadToEndAsync();

				try
				{
					return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
				}
				catch (JsonException)
				{
					return new JsonObject();
				}
			}
		}

		private static async Task Send(HttpContext http, Answer answer)
		{
			http.Response.StatusCode = answer.Status;

			if (answer.File != null)
			{
				http.Response.ContentType = answer.ContentType;
				await http.Response.Body.WriteAsync(answer.File);
				return;
			}

			http.Response.ContentType = "application/json; charset=utf-8";
			await http.Response.WriteAsync((answer.Body ?? new JsonObject()).ToJsonString(Output));
		}

		public static Answer Ok(JsonNode body)
		{
			return new Answer(200, body ?? new JsonObject());
		}

		/// <summary>One error the app reads: <c>{ "on": field, "type": kind }</c>.</summary>
		public static JsonObject Error(string on, string type)
		{
			return new JsonObject { ["on"] = on, ["type"] = type, ["options"] = new JsonObject() };
		}

		public static JsonArray Errors(IEnumerable<JsonObject> errors)
		{
			return new JsonArray(errors.Select(error => (JsonNode)error).ToArray());
		}

		public static Answer Refuse(int status, params JsonObject[] errors)
		{
			return new Answer(status, new JsonObject { ["errors"] = Errors(errors) });
		}

		public static Answer Unauthorized()
		{
			return Refuse(401, Error("session", "invalid"));
		}

		public static Answer NotFound(string on)
		{
			return Refuse(404, Error(on, "local_error_not_found"));
		}
	}
}
