/*
 * Downloads files over HTTP into the cache directory, at most three at a time. It also records
 * them in SQLite so later requests return the stored path. A request first checks the database,
 * then registers its progress callback. It joins an existing download or enqueues a new one. Every
 * caller for a URL awaits the same TaskCompletionSource. The queue and the in-progress set are
 * guarded by lock(this). Each completion pops the next queued URL. Each failure waits three
 * seconds and requeues the URL under the same task, so callers keep waiting.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NodaTime;
using NodaTime.Serialization.JsonNet;
using Newtonsoft.Json;
using ModernHttpClient;
using System.Linq;

namespace App.Platform.Utils
{
	[Ioc.Provides(typeof(FileDownloader), Singleton = true)]
	public class FileDownloader : BaseFileDownloader
	{
		protected const int MaxConcurrentFileDownloads = 3;
		protected NativeMessageHandler httpHandler;
		protected HttpClient httpClient;

		/// <summary>
		/// Path and progress per URL, both for finished and running downloads.
		/// FileCollectionDownloader reads progress from this map.
		/// </summary>
		public Dictionary<string, DownloadedFile> Files { get; private set; } = new Dictionary<string, DownloadedFile>();

		public FileDownloader()
		{
			httpHandler = new NativeMessageHandler(false,
				new TLSConfig {
					DangerousAcceptAnyServerCertificateValidator = false
				});
			httpClient = new HttpClient(httpHandler);
		}

		public override async Task<string> DownloadFile (string url, Action<double> progressCallback = null)
		{
			if (url == null || url.Length == 0)
			{
				// Empty, null and non-http URLs resolve to an empty string, not to a path.
				return "";
			}
			if (!url.StartsWith ("http"))
			{
				return "";
			}
			// Any stored record for the URL is enough; it need not be completed.
			var path = await CheckCachedVersionOfFile (url);
			if (!string.IsNullOrEmpty (path))
			{
				return path;
			}

			if (!fileProgressCallbacks.ContainsKey (url))
			{
				fileProgressCallbacks [url] = new List<Action<double>> ();
			}
			if (progressCallback != null)
			{
				fileProgressCallbacks [url].Add (progressCallback);
			}

			// The URL is already queued or running, so this call shares its task instead of
			// starting a second download.
			if (DownloadingFile (url))
			{
				return await fileTasks [url].Task;
			}

			PushFileOntoQueue (url);

			return await fileTasks [url].Task;
		}

		public override bool DownloadingFile (string arg)
		{
			lock (this)
			{
				return queue.Contains (arg) || filesInProgress.Contains (arg);
			}
		}

		protected HashSet<string> queue = new HashSet<string> ();
		protected HashSet<string> filesInProgress = new HashSet<string> ();

		/// <summary>
		/// Creates the task only once per URL, so a requeued URL keeps the task its callers already
		/// await.
		/// </summary>
		protected void PushFileOntoQueue (string url)
		{
			lock (this)
			{
				queue.Add (url);
				if (!fileTasks.ContainsKey (url))
				{
					fileTasks [url] = new TaskCompletionSource<string> ();
				}
				// Clears the URL from the in-progress set so its slot counts as free for the pop
				// below.
				filesInProgress.Remove (url);
			}
			PopFileFromQueue ();
		}

		/// <summary>
		/// Starts at most one download per call. Further queued URLs wait until a completion pops
		/// again.
		/// </summary>
		protected void PopFileFromQueue ()
		{
			string url = null;
			lock (this)
			{
				if (filesInProgress.Count < MaxConcurrentFileDownloads && queue.Count > 0)
				{
					// A HashSet has no defined order, so queued URLs are not guaranteed to start
					// first-in, first-out.
					url = queue.First ();
					queue.Remove (url);
				}
			}
			if (url != null)
			{
				StartFileDownload (url);
			}
		}

		protected string ComputeInternalFileName (string url)
		{
			return url.Replace (':', '_').Replace ('/', '_');
		}

		protected async Task<string> CheckCachedVersionOfFile (string url)
		{
			var file = await DownloadedFile.ForUrl (url);
			if (file != null)
			{
				Files [url] = file;
				return file.Path;
			}
			return null;
		}

		public async void LoadCachedFiles ()
		{
			foreach (var file in await DownloadedFile.All ())
			{
				// Keeps a record only when it is completed and its file still exists; it deletes
				// every other record.
				if (file.Completed && Ioc.Resolver.Resolve<IFileUtils>().FileExists (file.Path))
				{
					Files [file.Url] = file;
				}
				else
				{
					Ioc.Resolver.Resolve<Providers.ILoggingServiceProvider>().Error ("Missing cached file", new Exception ("Missing cached file"));
					await DownloadedFile.Delete (file);
				}
			}
		}

		protected void StartFileDownload (string url)
		{
			DownloadedFile downloadedFile;
			try
			{
				lock (this)
				{
					// The slot is taken before any await, so the limit of three counts this
					// download at once.
					filesInProgress.Add (url);
				}

				downloadedFile = new DownloadedFile
				{
					Url = url,
					Path = System.IO.Path.Combine (Ioc.Resolver.Resolve<IFileUtils>().CachePath, "files", ComputeInternalFileName (url))
				};
				Files [url] = downloadedFile;

				ProgressDelegate httpProgress = (bytes, total, expected) => {
					if (expected > 0)
					{
						// Math.Max stops progress from moving backwards. Example: 512 of 2048
						// expected bytes gives 0.25.
						downloadedFile.Progress = Math.Max (downloadedFile.Progress, (double)total / (double)expected);
						var callbacks = fileProgressCallbacks [url];
						if (callbacks != null)
						{
							foreach (var callback in callbacks)
							{
								callback (downloadedFile.Progress);
							}
						}
					}
				};

				Action<Task<HttpResponseMessage>> onCompletion = (task) => {
					if (task.Status == TaskStatus.RanToCompletion && task.Result.IsSuccessStatusCode)
					{
						task.Result.Content.ReadAsStreamAsync().ContinueWith(async (contentTask) => {
							if (task.Status == TaskStatus.RanToCompletion)
							{
								Ioc.Resolver.Resolve<IFileUtils>().CreateDirectory(System.IO.Path.GetDirectoryName(downloadedFile.Path));
								try
								{
									using (var stream = Ioc.Resolver.Resolve<IFileUtils>().GetStreamWriter(downloadedFile.Path))
									{
										var buffer = new byte[8192];
										long size = 0;
										// Copies the response body in 8192-byte chunks; a write
										// failure restarts the whole download.
										while ((size = contentTask.Result.Read(buffer, 0, 8192)) > 0)
										{
											stream.BaseStream.Write (buffer, 0, (int)size);
										}
									}
								}
								catch (Exception)
								{
									RestartDownload (url);
									return;
								}
								// The record is saved as completed before waiters are released, so
								// a later DownloadFile finds it in the database.
								downloadedFile.Completed = true;
								await DownloadedFile.Save (downloadedFile);
								lock (this)
								{
									filesInProgress.Remove (url);
								}
								fileTasks [url].SetResult (downloadedFile.Path);
								PopFileFromQueue ();
							}
						});
					}
					else
					{
						RestartDownload (url);
					}
				};

				var request = new HttpRequestMessage (HttpMethod.Get, url);

				if (authTokenKey != null && authTokenValue != null)
				{
					request.Headers.Add(authTokenKey, authTokenValue);
				}

				httpHandler.RegisterForProgress (request, httpProgress);
				// ResponseHeadersRead hands back the response before the body arrives, so the body
				// is streamed to disk and not buffered.
				httpClient.SendAsync (request, HttpCompletionOption.ResponseHeadersRead).ContinueWith (
					onCompletion);

			} catch (Exception)
			{
				RestartDownload (url);
			}
		}

		/// <summary>
		/// The task for the URL stays pending, so awaiting callers get the path once a retry
		/// succeeds.
		/// </summary>
		protected async void RestartDownload (string url)
		{
			lock (this)
			{
				filesInProgress.Remove (url);
			}

			await Task.Delay (3000);
			PushFileOntoQueue (url);
		}
	}
}
