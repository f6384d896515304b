/*
 * Wraps files, folders and embedded resources for the app. As a container singleton, a CachePath
 * set once is the value every user of it reads.
 */
using System;
using System.IO;
using Xamarin.Essentials;

namespace App.Platform.Utils
{
	[Ioc.Provides(typeof(IFileUtils), Singleton = true)]
	public class FileUtils : IFileUtils
	{
		public string CachePath { get; set; } = FileSystem.CacheDirectory;

		public string PersonalFolderPath => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public void CreateDirectory(string path)
		{
			Directory.CreateDirectory(path);
		}

		public StreamWriter GetStreamWriter(string path)
		{
			return new StreamWriter(path, false);
		}

		public byte[] GetResource(string name)
		{
			using (var stream = ResourceHelper.LoadStreamFromResource(name))
			{
				// A resource that cannot be found gives null rather than an empty array.
				if (stream == null)
				{
					return null;
				}

				using (var memory = new MemoryStream())
				{
					stream.CopyTo(memory);
					return memory.ToArray();
				}
			}
		}
	}
}
