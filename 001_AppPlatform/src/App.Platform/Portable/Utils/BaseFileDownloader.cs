/*
 * Base for file downloaders. It holds an optional auth header pair and per-URL maps of completion
 * tasks and progress callbacks for subclasses to fill. The base methods report nothing in flight
 * and resolve every download to null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App.Platform.Utils
{
	public class BaseFileDownloader
	{
		protected string authTokenKey;
		protected string authTokenValue;

		protected Dictionary<string, TaskCompletionSource<string>> fileTasks = new Dictionary<string, TaskCompletionSource<string>> ();
		protected Dictionary<string, IList<Action<double>>> fileProgressCallbacks = new Dictionary<string, IList<Action<double>>> ();

		/// <summary>
		/// FileDownloader adds this pair as a request header only when both key and value are
		/// non-null.
		/// </summary>
		public void SetAuthToken(string key, string value)
		{
			authTokenKey = key;
			authTokenValue = value;
		}

		public virtual bool DownloadingFile(string url)
		{
			return false;
		}

		public virtual Task<string> DownloadFile (string url, Action<double> progressCallback = null)
		{
			return Task.FromResult ((string) null);
		}
	}
}
