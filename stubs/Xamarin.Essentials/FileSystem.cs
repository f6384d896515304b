// Stand-in for Xamarin.Essentials: the app's data and cache folders, under the user's data folder.
using System;
using System.IO;

namespace Xamarin.Essentials
{
	public static class FileSystem
	{
		static string Folder(string name)
		{
			var root = Environment.GetEnvironmentVariable("APP_DATA_DIR");
			if (string.IsNullOrEmpty(root))
				root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Member.TORBETOR");
			var path = Path.Combine(root, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string AppDataDirectory => Folder("files");

		public static string CacheDirectory => Folder("cache");
	}
}
