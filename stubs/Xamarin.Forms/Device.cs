// Stand-in for Xamarin.Forms: Device (platform Android, phone idiom, main-thread calls, real timers, named sizes) and Command.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        static readonly HashSet<Timer> s_timers = new HashSet<Timer>();

        public static string RuntimePlatform { get; set; } = Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
        public static IReadOnlyList<string> Flags { get; private set; } = new string[0];

        // The platform's main thread, when it runs one (its Forms.Init sets it); otherwise work runs where it is asked for.
        public static SynchronizationContext MainThread { get; set; }

        public static bool IsInvokeRequired => MainThread != null && SynchronizationContext.Current != MainThread;

        public static void SetFlags(IReadOnlyList<string> flags) => Flags = flags ?? new string[0];

        // Opening a link (web page, phone number, map) is handed to whoever shows the screen.
        public static event EventHandler<Uri> OpenUriRequested;

        public static void OpenUri(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            // No link is opened here: the stub only raises OpenUriRequested, while Xamarin.Forms
            // passes the link to the running platform to open.
            OpenUriRequested?.Invoke(null, uri);
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            // With no MainThread set, the action runs at once on the calling thread, before this
            // call returns; Xamarin.Forms instead queues it to the platform's UI thread.
            if (MainThread == null) action();
            else MainThread.Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var result = new TaskCompletionSource<T>();
            void run()
            {
                try { result.SetResult(func()); }
                catch (Exception ex) { result.SetException(ex); }
            }
            if (IsInvokeRequired) MainThread.Post(_ => run(), null);
            else run();
            return result.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync<Task>(funcTask).Unwrap();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();

        // Calls back every interval until the callback returns false.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                bool again;
                try { again = callback(); }
                catch (Exception) { again = false; }
                lock (s_timers)
                {
                    if (again && s_timers.Contains(timer)) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else { s_timers.Remove(timer); timer.Dispose(); }
                }
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (s_timers)
            {
                s_timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
        public static double GetNamedSize(NamedSize size, Type targetElementType) => GetNamedSize(size, targetElementType, false);

        // Android's sizes in scaled pixels.
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Returns fixed numbers that ignore targetElementType and useOldSizes, while
            // Xamarin.Forms asks the running platform's services for the size.
            switch (size.ToString())
            {
                case "Micro": return 10;
                case "Small": return 14;
                case "Medium": return 17;
                case "Large": return 22;
                case "Body": return 16;
                case "Header": return 96;
                case "Title": return 24;
                case "Subtitle": return 16;
                case "Caption": return 12;
                default: return 14;
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }

        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => { if (IsValid(o)) execute((T)o); })
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => { if (IsValid(o)) execute((T)o); }, o => IsValid(o) && canExecute((T)o))
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));
        }

        static bool IsValid(object o)
        {
            if (o == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            return o is T;
        }
    }
}
