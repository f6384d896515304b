/*
 * Sends each API call through one HttpClient and turns every outcome into a typed response object
 * instead of an exception. ResetClient must run first, from the constructor or a caller, to set
 * the server root. It builds a new client over a handler tied to the cookie container and swaps
 * both client and root under a lock, so a send already running keeps the pair it read. SendAsync
 * builds the message with a RequestEncoder and sends it; ReadResponse then deserializes the body,
 * and StatusCodeOf folds the HTTP status, body errors and parse failures into one StatusCode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Platform.Api.Configuration;
using App.Platform.Ioc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Platform.Api.Network
{
	/// <summary>
	/// Calls the member server over HTTP with JSON. GET and DELETE send the request's fields as a query
	/// string, POST and PUT as a JSON body, or as multipart form data when a field is a file to upload.
	/// The server's cookies (the session) are kept in <see cref="CookieContainer"/> and sent back.
	/// The HTTP status, an <c>errors</c> field in the answer and network failures all end up in the
	/// response's <see cref="ResponseMessage.StatusCode"/>; a call does not throw for them.
	/// </summary>
	[Provides(typeof(IServiceClient), Singleton = true)]
	public class ServiceClient : IServiceClient
	{
		private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

		private readonly object sync = new object();
		/// <summary>
		/// Created once per client and reused for every encoder and every deserialization.
		/// </summary>
		private readonly JsonSerializerSettings settings = ApiJsonSettings.Create();
		private HttpClient client;
		private string baseUrl;

		public ServiceClient()
		{
		}

		public ServiceClient(string baseUrl)
		{
			ResetClient(baseUrl);
		}

		public CookieContainer CookieContainer { get; } = new CookieContainer();

		public virtual void ResetClient(string baseUrl)
		{
			if (string.IsNullOrWhiteSpace(baseUrl))
			{
				throw new ArgumentException("The server's address is required.", nameof(baseUrl));
			}

			var http = new HttpClient(CreateHandler())
			{
				Timeout = RequestTimeout,
			};

			http.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

			lock (sync)
			{
				// Trailing slashes are trimmed so that Combine can always add exactly one, e.g.
				// ".../api/" becomes ".../api".
				this.baseUrl = baseUrl.Trim().TrimEnd('/');
				client = http;
			}
		}

		public virtual async Task<TResponse> SendAsync<TRequest, TResponse>(string path, HttpMethod method, TRequest request)
			where TResponse : ResponseMessage
		{
			HttpClient http;
			string root;

			// Client and root are read together under the lock ResetClient uses, so one call
			// always sees a pair that was set together.
			lock (sync)
			{
				http = client;
				root = baseUrl;
			}

			if (http == null)
			{
				// This misuse is thrown rather than turned into a status.
				throw new InvalidOperationException("The service client has no server address: call ResetClient(baseUrl) first.");
			}

			// Disposing the message also disposes its content, including any file streams,
			// whatever the outcome.
			using (var message = CreateRequest(root, path, method, request))
			{
				try
				{
					using (var answer = await http.SendAsync(message).ConfigureAwait(false))
					{
						// The body is read for every status, since error answers are parsed too.
						var body = await answer.Content.ReadAsStringAsync().ConfigureAwait(false);

						return ReadResponse<TResponse>(answer.StatusCode, body);
					}
				}
				catch (HttpRequestException)
				{
					// Failures below HTTP, such as an unresolved host or a refused or dropped
					// connection, become NoConnection.
					return Responses.Create<TResponse>(StatusCode.NoConnection);
				}
				catch (IOException)
				{
					return Responses.Create<TResponse>(StatusCode.NoConnection);
				}
				catch (OperationCanceledException)
				{
					// HttpClient reports its 60-second timeout as a cancellation, so that case
					// maps to Timeout.
					return Responses.Create<TResponse>(StatusCode.Timeout);
				}
			}
		}

		public Task<ResponseMessage> SendAsync(string path, HttpMethod method)
		{
			return SendAsync<RequestMessage, ResponseMessage>(path, method, null);
		}

		/// <summary>The handler under the client; it must use <see cref="CookieContainer"/> for the session to last.</summary>
		protected virtual HttpMessageHandler CreateHandler()
		{
			// Cookies the server sets are stored in the shared container and sent back on later
			// calls; every decompression method the framework supports is accepted.
			return new HttpClientHandler
			{
				CookieContainer = CookieContainer,
				UseCookies = true,
				AutomaticDecompression = DecompressionMethods.All,
			};
		}

		protected virtual HttpRequestMessage CreateRequest<TRequest>(string root, string path, HttpMethod method, TRequest request)
		{
			var url = Combine(root, path);
			var encoder = new RequestEncoder(settings);
			var fields = encoder.Serialize(request);

			// Methods without a body carry their fields in the query string, and HEAD is treated
			// like GET here. Any other method, e.g. POST, PUT or PATCH, gets a body.
			if (method == HttpMethod.Get || method == HttpMethod.Delete || method == HttpMethod.Head)
			{
				var query = encoder.ToQueryString(fields);

				if (query.Length > 0)
				{
					// Appends to a query already in the path: "items?sort=name" with page 2 gives
					// items?sort=name&page=2.
					url += (url.Contains("?") ? "&" : "?") + query;
				}

				return new HttpRequestMessage(method, url);
			}

			var message = new HttpRequestMessage(method, url);

			if (fields != null)
			{
				// HasUploads is only known after Serialize has run, which is why the tree is built
				// before the content type is chosen.
				message.Content = encoder.HasUploads ? encoder.ToMultipartContent(fields) : encoder.ToJsonContent(fields);
			}

			return message;
		}

		protected virtual TResponse ReadResponse<TResponse>(HttpStatusCode status, string body)
			where TResponse : ResponseMessage
		{
			JToken json = null;
			TResponse response = null;
			var unreadable = false;

			if (!string.IsNullOrWhiteSpace(body))
			{
				try
				{
					// Dates are kept as strings, so the NodaTime converter parses them itself
					// instead of receiving the reader's own DateTime.
					using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
					{
						json = JToken.ReadFrom(reader);
					}
				}
				catch (JsonException)
				{
					unreadable = true;
				}
			}

			if (json is JObject fields)
			{
				try
				{
					// Only a JSON object is mapped onto the response type. A mapping failure marks
					// the answer unreadable, and the status logic still runs.
					response = (TResponse)fields.ToObject(typeof(TResponse), JsonSerializer.Create(settings));
				}
				catch (Exception exception)
				{
					Debug.WriteLine($"The answer does not fit {typeof(TResponse).FullName}: {exception.Message}");
					unreadable = true;
				}
			}
			else if (json != null && json.Type != JTokenType.Null)
			{
				// An array or a bare value does not fit a response object and counts as
				// unreadable; a literal null is treated like an empty body.
				unreadable = true;
			}

			// When nothing could be read, an empty response of the requested type is created, so
			// callers always get an object to check. Its status is then set from the HTTP answer.
			response = response ?? Responses.Create<TResponse>(StatusCode.None);
			response.StatusCode = StatusCodeOf(status, json as JObject, unreadable);

			return response;
		}

		private static StatusCode StatusCodeOf(HttpStatusCode status, JObject answer, bool unreadable)
		{
			var code = (int)status;

			// A 2xx answer is a success only when the body parsed and its errors field holds
			// nothing. For example, 200 with {"errors":{"email":["taken"]}} gives
			// UnprocessableEntity, while {"errors":{"email":[]}} gives None.
			if (code >= 200 && code < 300)
			{
				if (unreadable)
				{
					return StatusCode.InvalidResponse;
				}

				return HasContent(answer?["errors"]) ? StatusCode.UnprocessableEntity : StatusCode.None;
			}

			switch (code)
			{
				case 400:
					return StatusCode.BadRequest;
				case 401:
					return StatusCode.Unauthorized;
				case 403:
					return StatusCode.Forbidden;
				case 404:
					return StatusCode.NotFound;
				case 408:
				// A gateway timeout is reported like a request timeout.
				case 504:
					return StatusCode.Timeout;
				case 409:
					return StatusCode.Conflict;
				case 422:
					return StatusCode.UnprocessableEntity;
				case 503:
					return StatusCode.ServiceUnavailable;
			}

			if (code >= 400 && code < 500)
			{
				return StatusCode.ClientError;
			}

			// Codes outside the 2xx, 4xx and 5xx ranges, such as 1xx or 3xx, come out as
			// InvalidResponse.
			return code >= 500 ? StatusCode.ServerError : StatusCode.InvalidResponse;
		}

		/// <summary>
		/// Arrays and objects count only if some nested value has content. Null, undefined and
		/// empty strings count as nothing, while false and 0 do count.
		/// </summary>
		private static bool HasContent(JToken token)
		{
			switch (token)
			{
				case null:
					return false;
				case JArray array:
					return array.Any(HasContent);
				case JObject json:
					return json.Properties().Any(property => HasContent(property.Value));
				case JValue value:
					return value.Type != JTokenType.Null
						&& value.Type != JTokenType.Undefined
						&& !(value.Type == JTokenType.String && string.IsNullOrEmpty((string)value));
				default:
					return true;
			}
		}

		private static string Combine(string root, string path)
		{
			// An absolute http or https path is used as given and the root is ignored. Anything
			// else is joined to the root with one slash, so "/users" and "users" both give
			// root/users.
			if (Uri.TryCreate(path, UriKind.Absolute, out var absolute)
				&& (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
			{
				return path;
			}

			return root + "/" + (path ?? string.Empty).TrimStart('/');
		}
	}
}
