// Stand-in for Mono.Android's Android.Widget: text, edit, button, image, list, time picker, seek bar, video and layout views.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => _text;
            set
            {
                value = value ?? "";
                // Setting the same text again raises no TextChanged here; Android's setText
                // notifies text watchers even then.
                if (_text == value) return;
                _text = value;
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(value));
            }
        }

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Gravity;
        /// <summary>
        /// The start color is a fixed black here; Android takes the default text color from the
        /// theme.
        /// </summary>
        public Android.Graphics.Color CurrentTextColor { get; private set; } = Android.Graphics.Color.Black;
        public string Hint { get; set; }

        public void SetTextColor(Android.Graphics.Color color) { CurrentTextColor = color; }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        // The keyboard's action key (done, go, next…) pressed while this view has the input.
        public void OnEditorAction(int actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(actionCode));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(int actionId) { ActionId = actionId; }
            public int ActionId { get; }
            public bool Handled { get; set; } = true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; Clickable = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; Focusable = true; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }

            public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public LinearLayout(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13,
        CenterHorizontal = 14, CenterVertical = 15
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            readonly int[] _rules = new int[16];

            public LayoutParams(int width, int height) : base(width, height) { }

            public void AddRule(LayoutRules verb) => _rules[(int)verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[(int)verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules[(int)verb] = 0;
            public int[] GetRules() => (int[])_rules.Clone();
        }
    }

    // A scrolling list of rows, each a child view; rows are separated by the divider.
    public class ListView : ViewGroup
    {
        /// <summary>
        /// Rows are added with AddView here; Android's AdapterView throws
        /// UnsupportedOperationException for addView and takes its rows from an adapter.
        /// </summary>
        public ListView(Context context) : base(context) { }

        public Drawable Divider { get; set; } = new ColorDrawable(new Android.Graphics.Color(0x1f000000));
        public int DividerHeight { get; set; } = 1;

        // Stacks the shown rows top to bottom, each as tall as its layout asks and as wide as the list, the divider between.
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int y = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var row = GetChildAt(i);
                if (row.Visibility == ViewStates.Gone) continue;
                // WrapContent (-2) and MatchParent (-1) are negative, so such a row gets just its
                // MinimumHeight, e.g. 0; Android measures the row instead.
                int height = Math.Max(row.LayoutParameters?.Height ?? 0, row.MinimumHeight);
                row.Layout(0, y, r - l, y + height);
                y += height + DividerHeight;
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        // A tap on the row at this position.
        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(ListView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public ListView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        public interface IOnTimeChangedListener : Android.Runtime.IJavaObject
        {
            void OnTimeChanged(TimePicker view, int hourOfDay, int minute);
        }

        int _hour = DateTime.Now.Hour, _minute = DateTime.Now.Minute;
        IOnTimeChangedListener _listener;

        // The picker shows a button that switches its clock to typed input (the system's "toggle_mode").
        public TimePicker(Context context) : base(context)
        {
            var toggle = new ImageView(context) { Id = Android.Content.Res.Resources.System.GetIdentifier("toggle_mode", "id", "android"), Clickable = true };
            AddView(toggle);
        }

        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) { Is24HourView = is24HourView?.Value ?? false; }

        public void SetOnTimeChangedListener(IOnTimeChangedListener onTimeChangedListener) { _listener = onTimeChangedListener; }

        // Setting the time (as the user's dial does) tells the listener.
        public int Hour
        {
            get => _hour;
            set { if (value < 0 || value > 23) throw new ArgumentOutOfRangeException(nameof(value)); if (_hour == value) return; _hour = value; _listener?.OnTimeChanged(this, _hour, _minute); }
        }

        public int Minute
        {
            get => _minute;
            set { if (value < 0 || value > 59) throw new ArgumentOutOfRangeException(nameof(value)); if (_minute == value) return; _minute = value; _listener?.OnTimeChanged(this, _hour, _minute); }
        }
    }

    // A bar whose thumb the user drags: a touch sets the progress from where it falls along the bar, and the listener hears
    // the drag start, each change and the drag end.
    public class SeekBar : View
    {
        public interface IOnSeekBarChangeListener : Android.Runtime.IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        int _progress;
        IOnSeekBarChangeListener _listener;

        public SeekBar(Context context) : base(context) { Clickable = true; Focusable = true; }

        /// <summary>
        /// Lowering Max leaves Progress above it here; Android's setMax clamps the progress to the
        /// new max.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get => _progress;
            set => SetProgress(value, false);
        }

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) { _listener = l; }

        void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(Max, value));
            if (_progress == value) return;
            _progress = value;
            _listener?.OnProgressChanged(this, value, fromUser);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled) return false;
            if (e.Action == MotionEventActions.Down) _listener?.OnStartTrackingTouch(this);
            // Progress is x over the whole width, with padding ignored; Android uses the width
            // minus left and right padding. Here, x 50 on a 200 px bar with Max 100 gives 25.
            if (Width > 0) SetProgress((int)Math.Round(e.GetX() / Width * Max), true);
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) _listener?.OnStopTrackingTouch(this);
            return true;
        }
    }

    public class MediaController : FrameLayout
    {
        public interface IMediaPlayerControl : Android.Runtime.IJavaObject
        {
            void Start();
            void Pause();
            int Duration { get; }
            int CurrentPosition { get; }
            void SeekTo(int pos);
            bool IsPlaying { get; }
        }

        public MediaController(Context context) : base(context) { }

        public IMediaPlayerControl Player { get; private set; }

        public void SetMediaPlayer(IMediaPlayerControl player) { Player = player; }
    }

    // Plays a video through its own media player: Start before the video is prepared plays it once it is.
    public class VideoView : View, MediaController.IMediaPlayerControl
    {
        MediaPlayer _player;
        MediaPlayer.IOnPreparedListener _preparedListener;
        bool _startWhenPrepared;

        public VideoView(Context context) : base(context) { }

        public MediaController MediaController { get; private set; }
        public string VideoSource { get; private set; }

        public void SetMediaController(MediaController controller) { MediaController = controller; controller?.SetMediaPlayer(this); }

        public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener listener) { _preparedListener = listener; }

        public void SetVideoURI(Android.Net.Uri uri) => Open(uri.ToString(), p => p.SetDataSource(Context, uri));

        public void SetVideoPath(string path) => Open(path, p => p.SetDataSource(path));

        void Open(string source, Action<MediaPlayer> setSource)
        {
            StopPlayback();
            VideoSource = source;
            _player = new MediaPlayer();
            var player = _player;
            player.Prepared += (s, e) =>
            {
                if (player != _player) return;
                _preparedListener?.OnPrepared(player);
                if (_startWhenPrepared) player.Start();
            };
            try
            {
                setSource(player);
                player.PrepareAsync();
            }
            catch (Java.IO.IOException) { player.SignalError(MediaPlayer.MediaErrorIo); }
        }

        public void Start()
        {
            _startWhenPrepared = true;
            if (_player != null && _player.IsPrepared) _player.Start();
        }

        public void Pause()
        {
            _startWhenPrepared = false;
            if (_player != null && _player.IsPlaying) _player.Pause();
        }

        public void StopPlayback()
        {
            _startWhenPrepared = false;
            if (_player == null) return;
            if (_player.IsPrepared) _player.Stop();
            _player.Release();
            _player = null;
        }

        public void SeekTo(int msec) { if (_player != null && _player.IsPrepared) _player.SeekTo(msec); }

        public bool IsPlaying => _player != null && _player.IsPlaying;
        public int Duration => _player != null && _player.IsPrepared ? _player.Duration : -1;
        public int CurrentPosition => _player != null && _player.IsPrepared ? _player.CurrentPosition : 0;
    }
}
