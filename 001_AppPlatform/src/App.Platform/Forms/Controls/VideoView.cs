using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A native video player. Its renderer hands in the player as <see cref="Playback"/> and calls
	/// <see cref="NotifyPlayerReady"/>; until then a detached playback keeps the requested source and
	/// settings, and passes them on to the renderer's player once it arrives.
	/// </summary>
	public class VideoView : View
	{
		public interface IPlayback
		{
			event Action Loading;
			event Action Playing;
			event Action Error;

			void Play(string url);
			void PlayResource(string resourceName, Assembly assembly);
			void PlayFile(string path);
			void Pause();
			void Resume();
			void Stop();

			float Volume { get; set; }
			bool Loop { get; set; }
			bool Muted { get; set; }
			double CurrentTime { get; }
			double Duration { get; }
		}

		public static readonly BindableProperty ShowControlsProperty =
			BindableProperty.Create(nameof(ShowControls), typeof(bool), typeof(VideoView), false);

		public static readonly BindableProperty PlayFullscreenProperty =
			BindableProperty.Create(nameof(PlayFullscreen), typeof(bool), typeof(VideoView), false);

		protected IPlayback playback;

		public event Action PlayerReady;
		public event Action Loading;
		public event Action Playing;
		public event Action Error;

		public VideoView()
		{
			Playback = new DetachedPlayback();
		}

		public bool ShowControls
		{
			get { return (bool)GetValue(ShowControlsProperty); }
			set { SetValue(ShowControlsProperty, value); }
		}

		/// <summary>Plays videos on a fullscreen player rather than inside the view.</summary>
		public bool PlayFullscreen
		{
			get { return (bool)GetValue(PlayFullscreenProperty); }
			set { SetValue(PlayFullscreenProperty, value); }
		}

		public bool IsPlayerReady { get; protected set; }

		/// <summary>
		/// The player. Setting it carries volume, loop and mute over from the previous one, and starts
		/// on it the video the previous one was asked to play.
		/// </summary>
		public IPlayback Playback
		{
			get { return playback; }
			set
			{
				if (value == null || value == playback)
				{
					return;
				}

				var previous = playback;

				if (previous != null)
				{
					previous.Loading -= OnLoading;
					previous.Playing -= OnPlaying;
					previous.Error -= OnError;

					value.Volume = previous.Volume;
					value.Loop = previous.Loop;
					value.Muted = previous.Muted;
				}

				playback = value;
				playback.Loading += OnLoading;
				playback.Playing += OnPlaying;
				playback.Error += OnError;

				if (previous is DetachedPlayback detached)
				{
					detached.HandOver(playback);
				}
			}
		}

		/// <summary>Called by the renderer once its player can take commands.</summary>
		public void NotifyPlayerReady()
		{
			IsPlayerReady = true;
			PlayerReady?.Invoke();
		}

		public Task PlayAsync(string url)
		{
			return OnMainThread(() => Playback.Play(url));
		}

		public Task PlayFileAsync(string path)
		{
			return OnMainThread(() => Playback.PlayFile(path));
		}

		public Task PlayResourceAsync(string resourceName, Assembly assembly)
		{
			return OnMainThread(() => Playback.PlayResource(resourceName, assembly));
		}

		public Task PauseAsync()
		{
			return OnMainThread(() => Playback.Pause());
		}

		public Task ResumeAsync()
		{
			return OnMainThread(() => Playback.Resume());
		}

		public Task StopAsync()
		{
			return OnMainThread(() => Playback.Stop());
		}

		protected Task OnMainThread(Action action)
		{
			if (!Device.IsInvokeRequired)
			{
				action();
				return Task.CompletedTask;
			}

			var completion = new TaskCompletionSource<bool>();
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					action();
					completion.SetResult(true);
				}
				catch (Exception exception)
				{
					completion.SetException(exception);
				}
			});

			return completion.Task;
		}

		protected void OnLoading()
		{
			Loading?.Invoke();
		}

		protected void OnPlaying()
		{
			Playing?.Invoke();
		}

		protected void OnError()
		{
			Error?.Invoke();
		}

		/// <summary>
		/// The playback used before the renderer's player arrives: it remembers what it was asked to play
		/// and whether it plays, without producing picture or sound.
		/// </summary>
		protected class DetachedPlayback : IPlayback
		{
			protected enum SourceKind
			{
				None,
				Url,
				File,
				Resource
			}

			protected SourceKind kind = SourceKind.None;
			protected string source;
			protected Assembly resourceAssembly;
			protected bool playing;

			public event Action Loading;
			public event Action Playing;
			public event Action Error;

			public float Volume { get; set; } = 1;
			public bool Loop { get; set; }
			public bool Muted { get; set; }
			public double CurrentTime => 0;
			public double Duration => 0;

			public void Play(string url)
			{
				Start(SourceKind.Url, url, null);
			}

			public void PlayResource(string resourceName, Assembly assembly)
			{
				Start(SourceKind.Resource, resourceName, assembly);
			}

			public void PlayFile(string path)
			{
				Start(SourceKind.File, path, null);
			}

			public void Pause()
			{
				playing = false;
			}

			public void Resume()
			{
				if (kind != SourceKind.None)
				{
					playing = true;
				}
			}

			public void Stop()
			{
				playing = false;
				kind = SourceKind.None;
				source = null;
				resourceAssembly = null;
			}

			/// <summary>Starts on <paramref name="player"/> the video this playback was playing.</summary>
			public void HandOver(IPlayback player)
			{
				if (!playing)
				{
					return;
				}

				switch (kind)
				{
					case SourceKind.Url:
						player.Play(source);
						break;
					case SourceKind.File:
						player.PlayFile(source);
						break;
					case SourceKind.Resource:
						player.PlayResource(source, resourceAssembly);
						break;
				}
			}

			protected void Start(SourceKind newKind, string newSource, Assembly assembly)
			{
				if (string.IsNullOrEmpty(newSource))
				{
					Error?.Invoke();
					return;
				}

				kind = newKind;
				source = newSource;
				resourceAssembly = assembly;
				Loading?.Invoke();
				playing = true;
				Playing?.Invoke();
			}
		}
	}
}
