// Stand-in for Plugin.Media (+Abstractions): the gallery and the camera are the host's; it answers each request with a file,
// which is copied into the app's folders (a taken photo scaled down to the size asked for) or with nothing when the user cancels.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Plugin.Media.Abstractions
{
	// Taken photos are scaled to a quarter, half, three quarters or all of the camera's size.
	public enum PhotoSize { Small, Medium, Large, Full }

	public class StoreCameraMediaOptions
	{
		public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
	}

	public class StoreVideoOptions : StoreCameraMediaOptions
	{
	}

	public sealed class MediaFile : IDisposable
	{
		bool disposed;

		public MediaFile(string path)
		{
			Path = path ?? throw new ArgumentNullException(nameof(path));
		}

		public string Path { get; }

		public Stream GetStream()
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(MediaFile));
			return File.OpenRead(Path);
		}

		public void Dispose() => disposed = true;
	}

	public interface IMedia
	{
		Task<MediaFile> PickPhotoAsync();

		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

		Task<MediaFile> PickVideoAsync();

		Task<MediaFile> TakeVideoAsync(StoreVideoOptions options);
	}

	public enum MediaAction { PickPhoto, TakePhoto, PickVideo, TakeVideo }

	public sealed class MediaRequest
	{
		public MediaRequest(MediaAction action, StoreCameraMediaOptions options)
		{
			Action = action;
			Options = options;
		}

		public MediaAction Action { get; }

		public StoreCameraMediaOptions Options { get; }

		public override string ToString() => Options == null ? Action.ToString() : $"{Action} ({Options.PhotoSize})";
	}
}

namespace Plugin.Media
{
	using Plugin.Media.Abstractions;

	public static class CrossMedia
	{
		public static IMedia Current { get; set; } = new MediaImplementation();
	}

	public class MediaImplementation : IMedia
	{
		// Every request the app has made, in order, for the host to show.
		public ConcurrentQueue<MediaRequest> Requests { get; } = new ConcurrentQueue<MediaRequest>();

		public event EventHandler<MediaRequest> Requested;

		// The user's answer: the path of the file picked or taken, or null for cancel (what happens until the host answers otherwise).
		public Func<MediaRequest, Task<string>> Answer { get; set; } = request => Task.FromResult<string>(null);

		public Task<MediaFile> PickPhotoAsync() => HandleAsync(new MediaRequest(MediaAction.PickPhoto, null));

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
			HandleAsync(new MediaRequest(MediaAction.TakePhoto, options ?? throw new ArgumentNullException(nameof(options))));

		public Task<MediaFile> PickVideoAsync() => HandleAsync(new MediaRequest(MediaAction.PickVideo, null));

		public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) =>
			HandleAsync(new MediaRequest(MediaAction.TakeVideo, options ?? throw new ArgumentNullException(nameof(options))));

		async Task<MediaFile> HandleAsync(MediaRequest request)
		{
			Requests.Enqueue(request);
			Requested?.Invoke(this, request);

			var source = await (Answer?.Invoke(request) ?? Task.FromResult<string>(null));
			if (string.IsNullOrEmpty(source))
				return null;
			if (!File.Exists(source))
				throw new FileNotFoundException("The picked file does not exist.", source);

			var taken = request.Action == MediaAction.TakePhoto || request.Action == MediaAction.TakeVideo;
			var folder = Path.Combine(taken ? Xamarin.Essentials.FileSystem.AppDataDirectory : Xamarin.Essentials.FileSystem.CacheDirectory,
				request.Action == MediaAction.PickVideo || request.Action == MediaAction.TakeVideo ? "Movies" : "Pictures");
			Directory.CreateDirectory(folder);
			var target = UniquePath(folder, Path.GetFileName(source));

			if (request.Action == MediaAction.TakePhoto && request.Options.PhotoSize != PhotoSize.Full && Scale(source, target, request.Options.PhotoSize))
				return new MediaFile(target);

			File.Copy(source, target);
			return new MediaFile(target);
		}

		static string UniquePath(string folder, string name)
		{
			var path = Path.Combine(folder, name);
			var stem = Path.GetFileNameWithoutExtension(name);
			var extension = Path.GetExtension(name);
			for (var i = 1; File.Exists(path); i++)
				path = Path.Combine(folder, $"{stem}_{i}{extension}");
			return path;
		}

		// Writes the photo scaled to the size; false when the file is not a picture SkiaSharp reads.
		static bool Scale(string source, string target, PhotoSize size)
		{
			using (var bitmap = SKBitmap.Decode(source))
			{
				if (bitmap == null)
					return false;
				var factor = size == PhotoSize.Small ? .25 : size == PhotoSize.Medium ? .5 : .75;
				var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * factor)), Math.Max(1, (int)(bitmap.Height * factor)));
				using (var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear)))
				using (var image = SKImage.FromBitmap(scaled))
				using (var data = image.Encode(Path.GetExtension(target).Equals(".png", StringComparison.OrdinalIgnoreCase) ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 92))
				using (var file = File.Create(target))
					data.SaveTo(file);
			}
			return true;
		}
	}
}
