// Stand-in for Mono.Android's Android.OS: bundles of saved state and extras, the main thread's looper and its handler.
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);
        public ICollection<string> KeySet() => _values.Keys;
        public int Size() => _values.Count;
        public bool IsEmpty => _values.Count == 0;

        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public void PutInt(string key, int value) => _values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public void PutBoolean(string key, bool value) => _values[key] = value;
        public bool GetBoolean(string key, bool defaultValue = false) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public void PutAll(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();
    }
}

namespace Android.OS
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;

    // The main thread: one thread running the work posted to it in order, as the phone's UI thread does.
    public sealed class Looper
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;

        Looper()
        {
            Context = new LooperContext(this);
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Looper MainLooper { get; private set; }

        public SynchronizationContext Context { get; }

        // What the posted work threw; on a phone each would have stopped the app.
        public ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        // True when nothing is waiting and nothing has run for the given time.
        public bool IsIdleFor(TimeSpan quiet) => _queue.Count == 0 && DateTime.UtcNow - _lastWork >= quiet;

        DateTime _lastWork = DateTime.UtcNow;

        public static Looper PrepareMainLooper()
        {
            MainLooper?.Quit();
            return MainLooper = new Looper();
        }

        // Work posted after the thread stopped is dropped, as it is when the app is gone.
        public void Post(Action action)
        {
            try { _queue.Add(action); }
            catch (InvalidOperationException) { }
        }

        // Runs the work on the main thread and gives its result (awaiting what it returns, if a task).
        public Task<T> Run<T>(Func<T> work)
        {
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { result.SetResult(work()); }
                catch (Exception ex) { result.SetException(ex); }
            });
            return result.Task;
        }

        public void Quit()
        {
            _queue.CompleteAdding();
            if (Xamarin.Forms.Device.MainThread == Context) Xamarin.Forms.Device.MainThread = null;
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception ex) { Errors.Enqueue(ex); }
                _lastWork = DateTime.UtcNow;
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperContext(Looper looper) { _looper = looper; }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread) d(state);
                else _looper.Run(() => { d(state); return true; }).Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Android.OS
{
    using System;
    using System.Threading.Tasks;

    // Posts work to the main thread's looper after a delay.
    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper = Looper.MainLooper;

        public bool PostDelayed(Action action, long delayMillis)
        {
            var looper = _looper;
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(t => looper?.Post(action));
            return looper != null;
        }
    }
}
