/*
 * Used in place of the real client when the device has no internet. Every send completes at once
 * with a fresh response marked NoConnection, and ResetClient does nothing.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace App.Platform.Api.Network
{
	/// <summary>A client for a device without internet: every call answers <see cref="StatusCode.NoConnection"/>.</summary>
	public class DummyServiceClient : IServiceClient
	{
		public CookieContainer CookieContainer { get; } = new CookieContainer();

		public void ResetClient(string baseUrl)
		{
		}

		public Task<TResponse> SendAsync<TRequest, TResponse>(string path, HttpMethod method, TRequest request)
			where TResponse : ResponseMessage
		{
			return Task.FromResult(Responses.Create<TResponse>(StatusCode.NoConnection));
		}

		public Task<ResponseMessage> SendAsync(string path, HttpMethod method)
		{
			// Passes a null request, so no fields are sent.
			return SendAsync<RequestMessage, ResponseMessage>(path, method, null);
		}
	}
}
