using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A web view playing a video network's embedded player (Vimeo, YouTube). The player page reports
	/// its state by navigating to <c>player://event?name=value</c> addresses; the view takes those in
	/// (cancelling the navigation), keeps <see cref="Duration"/>, <see cref="Seconds"/> and
	/// <see cref="Percent"/>, and raises <see cref="StatusChanged"/>.
	/// </summary>
	public class EmbeddedVideoWebView : WebView
	{
		public const string PlayerScheme = "player://";

		public event Action<VideoNetworksStatus> StatusChanged;

		public EmbeddedVideoWebView()
		{
			Navigating += OnNavigating;
		}

		/// <summary>The video's length in seconds.</summary>
		public float Duration { get; protected set; }

		/// <summary>The position reached, in seconds.</summary>
		public float Seconds { get; protected set; }

		/// <summary>The part played, from 0 to 1.</summary>
		public float Percent { get; protected set; }

		public VideoNetworksStatus? Status { get; protected set; }

		public async Task Pause()
		{
			await EvaluateJavaScriptAsync("player.pause();");
		}

		/// <summary>Seeks to <paramref name="percent"/> (0 to 1) of the video.</summary>
		public void SetCurrentPercent(float percent)
		{
			percent = Math.Max(0f, Math.Min(1f, percent));
			Percent = percent;
			Seconds = Duration * percent;

			EvaluateJavaScriptAsync(string.Format(CultureInfo.InvariantCulture, "player.setCurrentTime({0});", Seconds));
		}

		/// <summary>Takes in a report of the player page; returns false for addresses that are not one.</summary>
		public bool HandlePlayerMessage(string url)
		{
			if (url == null || !url.StartsWith(PlayerScheme, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			var message = url.Substring(PlayerScheme.Length);
			var queryStart = message.IndexOf('?');
			var name = (queryStart < 0 ? message : message.Substring(0, queryStart)).Trim('/').ToLowerInvariant();
			var values = ParseQuery(queryStart < 0 ? string.Empty : message.Substring(queryStart + 1));

			switch (name)
			{
				case "loaded":
					Duration = 0;
					Seconds = 0;
					Percent = 0;
					break;
				case "start":
				case "play":
					ReadProgress(values);
					SetStatus(VideoNetworksStatus.Play);
					break;
				case "pause":
					ReadProgress(values);
					SetStatus(VideoNetworksStatus.Pause);
					break;
				case "ended":
					Seconds = Duration;
					Percent = 1;
					SetStatus(VideoNetworksStatus.Completed);
					break;
				case "getcurrenttime":
					Seconds = ReadFloat(values, "time", Seconds);
					Percent = Duration > 0 ? Seconds / Duration : 0;
					break;
				case "duration":
					Duration = ReadFloat(values, "time", Duration);
					break;
			}

			return true;
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();

			if (Parent == null && Status.HasValue && Status != VideoNetworksStatus.Closed)
			{
				SetStatus(VideoNetworksStatus.Closed);
			}
		}

		protected void OnNavigating(object sender, WebNavigatingEventArgs args)
		{
			if (HandlePlayerMessage(args.Url))
			{
				args.Cancel = true;
			}
		}

		protected void SetStatus(VideoNetworksStatus status)
		{
			Status = status;
			StatusChanged?.Invoke(status);
		}

		protected void ReadProgress(IDictionary<string, string> values)
		{
			Duration = ReadFloat(values, "duration", Duration);
			Seconds = ReadFloat(values, "seconds", Seconds);
			Percent = ReadFloat(values, "percent", Percent);
		}

		protected static float ReadFloat(IDictionary<string, string> values, string key, float fallback)
		{
			if (values.TryGetValue(key, out var text) &&
				float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
			{
				return value;
			}

			return fallback;
		}

		protected static IDictionary<string, string> ParseQuery(string query)
		{
			var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var separator = pair.IndexOf('=');
				var key = Uri.UnescapeDataString(separator < 0 ? pair : pair.Substring(0, separator));
				var value = separator < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(separator + 1));
				values[key] = value;
			}

			return values;
		}
	}
}
