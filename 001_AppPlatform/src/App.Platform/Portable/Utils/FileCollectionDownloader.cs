/*
 * Starts one FileDownloader download per URL and waits for all of them. While they run, it reports
 * the combined fraction done to an optional callback. It reads each file's progress from the
 * downloader's shared Files map.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App.Platform.Utils
{
	[Ioc.Provides(typeof(FileCollectionDownloader), Singleton = true)]
	public class FileCollectionDownloader
	{
        public async Task<Dictionary<string, string>> DownloadFileCollection (IList<string> urls, Action<double> progressLambda = null)
		{
			var tasks = new List<Task<string>> ();
			var previouslyReportedProgress = -1d;

			Action updateProgress = () => {
				var progress = 0d;

				foreach (var url in urls)
				{
					if (url != null)
					{
						DownloadedFile file = null;
						Ioc.Resolver.Resolve<FileDownloader> ().Files.TryGetValue (url, out file);
						progress += file != null ? file.Progress : 0;
					}
					else
					{
						// A null URL counts as fully done, so it still weighs in the average.
						progress += 1;
					}
				}
				// Example: three URLs at 0.5, null and 0 give 1.5 / 3 = 0.5. An empty list gives
				// NaN, which is never reported.
				progress /= urls.Count;

				// Reports only a rise above 0.01. Starting at -1 makes the first call report.
				if (progressLambda != null && (progress - previouslyReportedProgress) > 0.01)
				{
					previouslyReportedProgress = progress;
					progressLambda (progress);
				}
			};

			foreach (var url in urls)
			{
                tasks.Add(Ioc.Resolver.Resolve<FileDownloader>().DownloadFile(url, progress => updateProgress()));
			}

			updateProgress ();

			await Task.WhenAll (tasks);

			// Always ends on exactly 1, even when the last rise was too small to report.
			if (progressLambda != null)
			{
				progressLambda (1);
			}

			return null;
		}
	} 
}
