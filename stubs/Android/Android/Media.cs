// Stand-in for Mono.Android's Android.Media: a media player with Android's states that plays its source in real time.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Media
{
    // States follow Android's diagram: Idle → Initialized (data source) → Prepared → Started ⇄ Paused → PlaybackCompleted,
    // Stop from any prepared state, Prepare again from Stopped. Setting a source or preparing in the wrong state throws;
    // starting, pausing or stopping in the wrong state moves the player to Error and reports it.
    // A source's length comes from the media store's duration column, or from an audio file's own header; other sources play without a known end.
    public class MediaPlayer : Java.Lang.Object
    {
        public const int MediaErrorUnknown = 1;
        public const int MediaErrorIo = -1004;
        const int InvalidOperation = -38;

        public interface IOnPreparedListener : Android.Runtime.IJavaObject
        {
            void OnPrepared(MediaPlayer mp);
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(MediaPlayer mp, int what, int extra) { Mp = mp; What = what; Extra = extra; }
            public MediaPlayer Mp { get; }
            public int What { get; }
            public int Extra { get; }
            public bool Handled { get; set; }
        }

        enum State { Idle, Initialized, Preparing, Prepared, Started, Paused, Stopped, PlaybackCompleted, Error, End }

        readonly object _lock = new object();
        /// <summary>
        /// Nothing is decoded or heard: the position is this stopwatch's running time added to
        /// _positionAtStart, and the end comes from a timer over the known length, where Android's
        /// player reads the source and outputs its sound.
        /// </summary>
        readonly Stopwatch _clock = new Stopwatch();
        State _state = State.Idle;
        int _duration = -1;
        int _positionAtStart;
        Timer _endTimer;

        public string DataSource { get; private set; }
        public bool Looping { get; set; }
        public float LeftVolume { get; private set; } = 1;
        public float RightVolume { get; private set; } = 1;

        // The device's speaker: each player that starts playing, with its source.
        public static event EventHandler<MediaPlayer> PlaybackStarted;

        public event EventHandler Prepared;
        public event EventHandler Completion;
        public event EventHandler<ErrorEventArgs> Error;

        internal bool IsPrepared { get { lock (_lock) return _state == State.Prepared || _state == State.Started || _state == State.Paused || _state == State.PlaybackCompleted; } }

        public bool IsPlaying { get { lock (_lock) return _state == State.Started; } }

        /// <summary>
        /// In Idle, Initialized, Preparing, Error or End this gives 0 and leaves the state
        /// unchanged; Android moves a player in Idle, Initialized or Error to the Error state when
        /// asked for its duration.
        /// </summary>
        public int Duration { get { lock (_lock) return IsPrepared || _state == State.Stopped ? _duration : 0; } }

        public int CurrentPosition
        {
            get
            {
                lock (_lock)
                {
                    int position = _positionAtStart + (int)_clock.ElapsedMilliseconds;
                    return _duration >= 0 ? Math.Min(position, _duration) : position;
                }
            }
        }

        // A content:// address must name a row of the device's content (its "duration" column gives the length);
        // a file must exist; a web address is taken as a stream.
        public void SetDataSource(Context context, Android.Net.Uri uri)
        {
            if (uri.Scheme == "content")
            {
                var rows = (context?.ContentResolver ?? ContentResolver.Device).FindRows(uri);
                if (rows == null || rows.Count != 1) throw new Java.IO.IOException("setDataSource failed.: status=0x80000000");
                SetSource(uri.ToString(), rows[0].TryGetValue("duration", out var d) && d != null ? Convert.ToInt32(d) : -1);
            }
            else if (uri.Scheme == "file") SetDataSource(uri.Path);
            else SetSource(uri.ToString(), -1);
        }

        public void SetDataSource(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (path.StartsWith("/") && !System.IO.File.Exists(path)) throw new Java.IO.IOException("setDataSource failed.");
            SetSource(path, path.StartsWith("/") ? MediaScannerConnection.DurationOf(path) : -1);
        }

        public Task SetDataSourceAsync(Context context, Android.Net.Uri uri) => Task.Run(() => SetDataSource(context, uri));

        void SetSource(string source, int duration)
        {
            lock (_lock)
            {
                if (_state != State.Idle) throw new Java.Lang.IllegalStateException();
                DataSource = source;
                _duration = duration;
                _state = State.Initialized;
            }
        }

        /// <summary>
        /// The source is never opened or read here, so preparing cannot fail; Android's prepare
        /// reads the media and can throw an IOException.
        /// </summary>
        public void Prepare()
        {
            lock (_lock)
            {
                if (_state != State.Initialized && _state != State.Stopped) throw new Java.Lang.IllegalStateException();
                _state = State.Prepared;
                _positionAtStart = 0;
                _clock.Reset();
            }
        }

        // Prepares on a worker thread and then raises Prepared.
        public void PrepareAsync()
        {
            lock (_lock)
            {
                if (_state != State.Initialized && _state != State.Stopped) throw new Java.Lang.IllegalStateException();
                _state = State.Preparing;
            }
            Task.Run(() =>
            {
                lock (_lock)
                {
                    if (_state != State.Preparing) return;
                    _state = State.Prepared;
                    _positionAtStart = 0;
                    _clock.Reset();
                }
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Prepared?.Invoke(this, EventArgs.Empty));
            });
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_state == State.Started) return;
                if (_state != State.Prepared && _state != State.Paused && _state != State.PlaybackCompleted) { FailLocked(); return; }
                if (_state == State.PlaybackCompleted) _positionAtStart = 0;
                _state = State.Started;
                _clock.Restart();
                ScheduleEndLocked();
            }
            PlaybackStarted?.Invoke(null, this);
        }

        public void Pause()
        {
            lock (_lock)
            {
                if (_state == State.Paused) return;
                if (_state != State.Started && _state != State.PlaybackCompleted) { FailLocked(); return; }
                FreezeLocked();
                _state = State.Paused;
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_state == State.Stopped) return;
                if (!(_state == State.Prepared || _state == State.Started || _state == State.Paused || _state == State.PlaybackCompleted)) { FailLocked(); return; }
                FreezeLocked();
                _state = State.Stopped;
            }
        }

        public void SeekTo(int msec)
        {
            lock (_lock)
            {
                if (!(_state == State.Prepared || _state == State.Started || _state == State.Paused || _state == State.PlaybackCompleted)) { FailLocked(); return; }
                _positionAtStart = Math.Max(0, _duration >= 0 ? Math.Min(msec, _duration) : msec);
                if (_state == State.Started) { _clock.Restart(); ScheduleEndLocked(); } else _clock.Reset();
            }
        }

        public void SetVolume(float leftVolume, float rightVolume) { LeftVolume = leftVolume; RightVolume = rightVolume; }

        public void Reset()
        {
            lock (_lock)
            {
                FreezeLocked();
                _state = State.Idle;
                DataSource = null;
                _duration = -1;
                _positionAtStart = 0;
            }
        }

        public void Release()
        {
            lock (_lock)
            {
                FreezeLocked();
                _state = State.End;
            }
        }

        // A failure of the source while preparing or playing (e.g. it cannot be read).
        internal void SignalError(int what)
        {
            lock (_lock) { FreezeLocked(); _state = State.Error; }
            RaiseError(what, 0);
        }

        /// <summary>
        /// Every call in a wrong state moves the player to Error and reports it, even on a new
        /// player that is still Idle; Android leaves an Idle player that was never reset in its
        /// state and reports nothing.
        /// </summary>
        void FailLocked()
        {
            FreezeLocked();
            _state = State.Error;
            Task.Run(() => RaiseError(InvalidOperation, 0));
        }

        void RaiseError(int what, int extra)
        {
            var args = new ErrorEventArgs(this, what, extra);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                Error?.Invoke(this, args);
                if (!args.Handled) Completion?.Invoke(this, EventArgs.Empty);
            });
        }

        void FreezeLocked()
        {
            if (_clock.IsRunning) { _positionAtStart = CurrentPosition; _clock.Reset(); }
            _endTimer?.Dispose();
            _endTimer = null;
        }

        void ScheduleEndLocked()
        {
            _endTimer?.Dispose();
            _endTimer = null;
            if (_duration < 0) return;
            var remaining = Math.Max(0, _duration - _positionAtStart);
            _endTimer = new Timer(_ => OnEnd(), null, remaining, Timeout.Infinite);
        }

        void OnEnd()
        {
            lock (_lock)
            {
                if (_state != State.Started) return;
                if (Looping)
                {
                    _positionAtStart = 0;
                    _clock.Restart();
                    ScheduleEndLocked();
                    return;
                }
                _clock.Reset();
                _positionAtStart = _duration;
                _state = State.PlaybackCompleted;
                _endTimer?.Dispose();
                _endTimer = null;
            }
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Completion?.Invoke(this, EventArgs.Empty));
        }
    }
}

namespace Android.Media
{
    // Adds audio files to the device's media store, as Android's media scanner does: title, artist, album and length from the file's tags.
    public static class MediaScannerConnection
    {
        public interface IOnScanCompletedListener : Android.Runtime.IJavaObject
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        /// <summary>
        /// The scan runs on the calling thread, and the callback is made before this returns;
        /// Android scans in the background and calls back later. The given MIME types are ignored
        /// and each file is added to the audio table with TagLib's own type.
        /// </summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            var store = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
            foreach (var path in paths)
            {
                var full = System.IO.Path.GetFullPath(path);
                var known = context.ContentResolver.Query(store, new[] { "_id" }, "_data = ?", new[] { full }, null);
                Android.Net.Uri uri;
                if (known.MoveToFirst()) uri = Android.Net.Uri.WithAppendedPath(store, known.GetString(0));
                else
                {
                    var values = new ContentValues();
                    using (var file = TagLib.File.Create(full))
                    {
                        values.Put("_data", full);
                        values.Put("_display_name", System.IO.Path.GetFileName(full));
                        values.Put("title", string.IsNullOrEmpty(file.Tag.Title) ? System.IO.Path.GetFileNameWithoutExtension(full) : file.Tag.Title);
                        values.Put("artist", file.Tag.FirstPerformer ?? "<unknown>");
                        values.Put("album", file.Tag.Album ?? "");
                        values.Put("mime_type", file.MimeType);
                        values.Put("duration", (int)file.Properties.Duration.TotalMilliseconds);
                        values.Put("is_music", true);
                    }
                    uri = context.ContentResolver.Insert(store, values);
                }
                callback?.OnScanCompleted(full, uri);
            }
        }

        // An audio file's length in milliseconds, or -1 when its format is not known.
        internal static int DurationOf(string path)
        {
            try
            {
                using (var file = TagLib.File.Create(path)) return (int)file.Properties.Duration.TotalMilliseconds;
            }
            catch (TagLib.UnsupportedFormatException) { return -1; }
            catch (TagLib.CorruptFileException) { return -1; }
        }
    }
}
