// Stand-in for ModernHttpClient: the platform's HTTP handler is the framework's HttpClientHandler, reporting download progress.
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
	public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);

	public class TLSConfig
	{
		public bool DangerousAcceptAnyServerCertificateValidator { get; set; }
	}

	public class NativeMessageHandler : HttpClientHandler
	{
		readonly ConcurrentDictionary<HttpRequestMessage, ProgressDelegate> progress = new ConcurrentDictionary<HttpRequestMessage, ProgressDelegate>();

		public NativeMessageHandler() { }

		/// <summary>
		/// throwOnCaptiveNetwork is ignored in this stub, unlike ModernHttpClient's handler, which
		/// throws when a captive network redirects the request.
		/// </summary>
		public NativeMessageHandler(bool throwOnCaptiveNetwork, TLSConfig tlsConfig)
		{
			if (tlsConfig?.DangerousAcceptAnyServerCertificateValidator == true)
				ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true;
		}

		public void RegisterForProgress(HttpRequestMessage request, ProgressDelegate callback) => progress[request] = callback;

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var response = await base.SendAsync(request, cancellationToken);
			if (progress.TryRemove(request, out var callback) && response.Content != null)
				response.Content = new ProgressContent(response.Content, callback);
			return response;
		}

		class ProgressContent : HttpContent
		{
			readonly HttpContent inner;
			readonly ProgressDelegate callback;

			public ProgressContent(HttpContent inner, ProgressDelegate callback)
			{
				this.inner = inner;
				this.callback = callback;
				foreach (var header in inner.Headers)
					Headers.TryAddWithoutValidation(header.Key, header.Value);
			}

			protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
			{
				var expected = inner.Headers.ContentLength ?? -1;
				var buffer = new byte[8192];
				long total = 0;
				using (var source = await inner.ReadAsStreamAsync())
				{
					int read;
					while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						await stream.WriteAsync(buffer, 0, read);
						total += read;
						callback(read, total, expected);
					}
				}
			}

			protected override bool TryComputeLength(out long length)
			{
				length = inner.Headers.ContentLength ?? -1;
				return length >= 0;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
					inner.Dispose();
				base.Dispose(disposing);
			}
		}
	}
}
