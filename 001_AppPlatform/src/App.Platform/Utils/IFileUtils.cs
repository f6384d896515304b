using System.IO;

namespace App.Platform.Utils
{
	/// <summary>
	/// The device's file system as the application uses it.
	/// </summary>
	public interface IFileUtils
	{
		/// <summary>
		/// The folder downloaded files are kept in; the platform sets it at start.
		/// </summary>
		string CachePath { get; set; }

		/// <summary>
		/// The user's personal folder, where earlier versions kept their data.
		/// </summary>
		string PersonalFolderPath { get; }

		bool FileExists(string path);

		void CreateDirectory(string path);

		/// <summary>
		/// A writer that replaces the file's content.
		/// </summary>
		StreamWriter GetStreamWriter(string path);

		/// <summary>
		/// The bytes of a resource embedded in the app or base assembly, or null when there is none.
		/// </summary>
		byte[] GetResource(string name);
	}
}
