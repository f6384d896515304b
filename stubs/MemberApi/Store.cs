// Stands in for the club's member server: its data, kept in memory as collections of JSON records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MemberApi
{
	/// <summary>
	/// Named collections of records (JSON objects with a numeric <c>id</c>), e.g. clubs, locations,
	/// members, confirmations, sessions. Loaded from a seed file; every change stays in memory.
	/// Lock <see cref="Sync"/> around reads and writes that must not interleave with the server's.
	/// </summary>
	public sealed class Store
	{
		private readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>(StringComparer.Ordinal);

		public object Sync { get; } = new object();

		public static Store Load(string seedPath)
		{
			var store = new Store();
			var seed = JsonNode.Parse(File.ReadAllText(seedPath), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) as JsonObject
				?? throw new InvalidDataException($"{seedPath} does not hold a JSON object of collections.");

			foreach (var collection in seed)
			{
				if (collection.Value is JsonArray records)
				{
					store.Records(collection.Key).AddRange(records.OfType<JsonObject>().Select(record => (JsonObject)record.DeepClone()));
				}
			}

			return store;
		}

		public IEnumerable<string> Names
		{
			get { lock (Sync) { return collections.Keys.ToList(); } }
		}

		/// <summary>The live list of a collection, created empty when it does not exist yet.</summary>
		public List<JsonObject> Records(string collection)
		{
			lock (Sync)
			{
				if (!collections.TryGetValue(collection, out var records))
				{
					collections[collection] = records = new List<JsonObject>();
				}

				return records;
			}
		}

		public JsonObject Find(string collection, long id)
		{
			lock (Sync)
			{
				return Records(collection).FirstOrDefault(record => Id(record) == id);
			}
		}

		/// <summary>Adds a record, giving it the next free id when it has none; returns it.</summary>
		public JsonObject Add(string collection, JsonObject record)
		{
			lock (Sync)
			{
				var records = Records(collection);

				if (Id(record) == null)
				{
					record["id"] = records.Select(Id).Where(id => id.HasValue).Select(id => id.Value).DefaultIfEmpty(0).Max() + 1;
				}

				records.Add(record);
				return record;
			}
		}

		public bool Remove(string collection, JsonObject record)
		{
			lock (Sync)
			{
				return Records(collection).Remove(record);
			}
		}

		/// <summary>The member signing in with <paramref name="email"/> (first match), or null.</summary>
		public JsonObject Member(string email)
		{
			lock (Sync)
			{
				return Records("members").FirstOrDefault(member => SameText(Text(member, "email"), email));
			}
		}

		public static long? Id(JsonObject record)
		{
			return Number(record, "id");
		}

		public static long? Number(JsonObject record, string field)
		{
			var node = record?[field];

			if (node is JsonValue value)
			{
				if (value.TryGetValue(out long number))
				{
					return number;
				}

				if (value.TryGetValue(out string text) && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					return number;
				}
			}

			return null;
		}

		public static string Text(JsonObject record, params string[] fields)
		{
			foreach (var field in fields)
			{
				var node = record?[field];

				if (node is JsonValue value && node.GetValueKind() != JsonValueKind.Null)
				{
					return Wire(value);
				}
			}

			return null;
		}

		public static bool Flag(JsonObject record, string field)
		{
			return Text(record, field) == "true";
		}

		/// <summary>A value as it travels in a query string: true/false, plain numbers, text.</summary>
		public static string Wire(JsonNode node)
		{
			switch (node?.GetValueKind())
			{
				case null:
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.True:
					return "true";
				case JsonValueKind.False:
					return "false";
				case JsonValueKind.String:
					return node.GetValue<string>();
				default:
					return node.ToJsonString();
			}
		}

		public static bool SameText(string a, string b)
		{
			return a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
		}
	}
}
