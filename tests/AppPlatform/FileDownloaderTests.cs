using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xunit;

namespace Tests.AppPlatform
{
	public class FileDownloaderTests : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly string prefix;
		int requests;

		public FileDownloaderTests()
		{
			var folder = Path.Combine(Path.GetTempPath(), "downloads-" + Guid.NewGuid().ToString("N"));
			// Each test gets a fresh, empty data folder, so the request counts below start from an
			// empty cache.
			Environment.SetEnvironmentVariable("APP_DATA_DIR", folder);
			var port = FreePort();
			prefix = $"http://127.0.0.1:{port}/";
			listener.Prefixes.Add(prefix);
			listener.Start();
			// Serve runs on the thread pool for the whole test and ends when Dispose closes the
			// listener.
			Task.Run(Serve);

			var container = new SimpleContainer();
			container.AutoregisterImplementations(new[] { typeof(FileDownloader).Assembly });
			container.Register<App.Platform.Forms.AppDomain>(new PlatformOnly());
			Resolver.SetResolver(container.GetResolver());
			// The cache path is set on the resolved IFileUtils, so it applies to the downloader
			// resolved later through the same static Resolver.
			Resolver.Resolve<IFileUtils>().CachePath = folder;
		}

		class PlatformOnly : App.Platform.Forms.AppDomain
		{
			public PlatformOnly()
			{
				AppAssemblies = new List<System.Reflection.Assembly> { typeof(FileDownloader).Assembly };
			}
		}

		// The downloader runs on the app's main thread, as on the phone.
		static Task<T> OnMainThread<T>(Func<Task<T>> work) => Android.OS.Looper.PrepareMainLooper().Run(work).Unwrap();

		static int FreePort()
		{
			var socket = new TcpListener(IPAddress.Loopback, 0);
			socket.Start();
			var port = ((IPEndPoint)socket.LocalEndpoint).Port;
			socket.Stop();
			return port;
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch { return; }
				// Only the first request of a test gets 503, and only for a /busy path. The retry
				// then succeeds, which is why the busy test expects two requests. Interlocked is
				// needed because the tests read the count from another thread.
				if (Interlocked.Increment(ref requests) == 1 && context.Request.Url.AbsolutePath.StartsWith("/busy"))
				{
					context.Response.StatusCode = 503;
					context.Response.Close();
					continue;
				}
				// Each answer is 20000 bytes, the length the tests check. The bytes depend on the
				// path length, so different URLs get different content; the byte cast wraps modulo
				// 256.
				var body = Enumerable.Range(0, 20000).Select(i => (byte)(context.Request.Url.AbsolutePath.Length + i)).ToArray();
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose() => listener.Close();

		[Fact]
		public async Task FileIsDownloadedOnceThenServedFromTheCache()
		{
			var url = prefix + "videos/intro.mp4";
			var progress = new List<double>();

			var path = await OnMainThread(() => Resolver.Resolve<FileDownloader>().DownloadFile(url, p => progress.Add(p)));

			Assert.Equal(20000, new FileInfo(path).Length);
			Assert.Equal(1d, progress.Last(), 3);
			// Asking again for the same URL returns the cached path without a second request.
			Assert.Equal(path, await OnMainThread(() => Resolver.Resolve<FileDownloader>().DownloadFile(url)));
			Assert.Equal(1, requests);
			// A URL the downloader cannot fetch yields an empty path rather than an exception.
			Assert.Equal("", await Resolver.Resolve<FileDownloader>().DownloadFile("ftp://example.org/file"));
		}

		[Fact]
		public async Task AServerErrorIsNotKeptAsTheFileButTriedAgain()
		{
			var url = prefix + "busy/poster.png";

			var path = await OnMainThread(() => Resolver.Resolve<FileDownloader>().DownloadFile(url));

			Assert.Equal(20000, new FileInfo(path).Length);
			Assert.Equal(2, requests);
		}

		[Fact]
		public async Task CollectionReportsProgressUntilEveryFileIsThere()
		{
			// The null entry must be skipped. Only the two real URLs are fetched, hence two
			// requests.
			var urls = new List<string> { prefix + "a.png", prefix + "b.png", null };
			var reported = new List<double>();

			await OnMainThread(() => Resolver.Resolve<FileCollectionDownloader>().DownloadFileCollection(urls, p => reported.Add(p)));

			Assert.Equal(1d, reported.Last());
			Assert.All(urls.Where(u => u != null), u => Assert.True(Resolver.Resolve<FileDownloader>().Files[u].Completed));
			Assert.Equal(2, requests);
		}
	}
}
