// Stand-in for Mono.Android's Java.IO: files of the device (paths on this machine) and I/O errors.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        static readonly List<string> s_deleteOnExit = new List<string>();

        static File()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                lock (s_deleteOnExit)
                    foreach (var path in s_deleteOnExit)
                        try { System.IO.File.Delete(path); } catch (System.Exception) { }
            };
        }

        public File(string path) { AbsolutePath = Path.GetFullPath(path); }

        public string AbsolutePath { get; }
        public string Name => Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);

        // Creates an empty file with a fresh name in the temporary folder, as Java does.
        public static File CreateTempFile(string prefix, string suffix)
        {
            if (prefix == null || prefix.Length < 3) throw new ArgumentException("Prefix string too short");
            suffix = suffix ?? ".tmp";
            string path;
            do path = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N").Substring(0, 19) + suffix);
            while (System.IO.File.Exists(path));
            using (System.IO.File.Create(path)) { }
            return new File(path);
        }

        public void DeleteOnExit()
        {
            lock (s_deleteOnExit) s_deleteOnExit.Add(AbsolutePath);
        }

        // Readable by everyone (ownerOnly false) or only by the owner.
        public bool SetReadable(bool readable, bool ownerOnly)
        {
            if (!Exists() || OperatingSystem.IsWindows()) return Exists();
            var mode = System.IO.File.GetUnixFileMode(AbsolutePath);
            var bits = ownerOnly ? UnixFileMode.UserRead : UnixFileMode.UserRead | UnixFileMode.GroupRead | UnixFileMode.OtherRead;
            System.IO.File.SetUnixFileMode(AbsolutePath, readable ? mode | bits : mode & ~bits);
            return true;
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(AbsolutePath)) return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public override string ToString() => AbsolutePath;
    }
}
