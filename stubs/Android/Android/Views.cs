// Stand-in for Mono.Android's Android.Views: the native view tree (views, groups, bounds, visibility, touches, gestures) and the layout inflater.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17,
        FillVertical = 112, FillHorizontal = 7, Fill = 119, Start = 8388611, End = 8388613
    }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512,
        LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096
    }

    [Flags]
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float _x, _y;

        MotionEvent() { }

        public MotionEventActions Action { get; private set; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }

        public float GetX() => _x;
        public float GetY() => _y;

        /// <summary>
        /// metaState is ignored, so the event keeps no meta state; Android stores it and returns it
        /// from getMetaState.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, _x = x, _y = y, RawX = x, RawY = y };

        public static MotionEvent Obtain(MotionEvent other)
            => new MotionEvent { DownTime = other.DownTime, EventTime = other.EventTime, Action = other.Action, _x = other._x, _y = other._y, RawX = other.RawX, RawY = other.RawY };

        // Moves the event into another view's coordinates.
        public void OffsetLocation(float deltaX, float deltaY) { _x += deltaX; _y += deltaY; }

        /// <summary>
        /// Does nothing here; Android returns the event to its pool, after which the caller must
        /// not use it.
        /// </summary>
        public void Recycle() { }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        // The outline follows the view's background.
        public static readonly ViewOutlineProvider Background = new Named("background");
        public static readonly ViewOutlineProvider Bounds = new Named("bounds");

        sealed class Named : ViewOutlineProvider
        {
            readonly string _name;
            public Named(string name) { _name = name; }
            public override string ToString() => _name;
        }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        ViewStates _visibility = ViewStates.Visible;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Resources Resources => Context?.Resources ?? Resources.System;

        public int Id { get; set; } = NoId;
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewStates Visibility
        {
            get => _visibility;
            set => _visibility = value;
        }

        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public string ContentDescription { get; set; }
        public Drawable Background { get; set; }
        public float Alpha { get; set; } = 1;
        public bool ClipToOutline { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; } = ViewOutlineProvider.Background;
        public StatusBarVisibility SystemUiVisibility { get; set; }

        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; }
        public void SetMinimumWidth(int minWidth) { MinimumWidth = minWidth; }

        // Bounds in the parent's pixels, set by Layout.
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        public virtual View FindViewById(int id) => id == Id && id != NoId ? this : null;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        // Clicks: listeners of Click run when the view is clicked (a tap, or PerformClick).
        public event EventHandler Click;

        public bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool IsShown
        {
            get
            {
                // Once every view in the chain is visible, a view with no parent counts as shown
                // here; Android's isShown gives false for a view that is not attached to a window.
                for (View v = this; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
                return true;
            }
        }

        public interface IOnTouchListener : Android.Runtime.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        IOnTouchListener _touchListener;

        // A listener that sees each touch first; when it takes one, the view's own handling does not run.
        public void SetOnTouchListener(IOnTouchListener l) { _touchListener = l; }

        // A touch delivered to this view (coordinates in its own pixels).
        public virtual bool DispatchTouchEvent(MotionEvent e) => Enabled && (_touchListener?.OnTouch(this, e) == true || OnTouchEvent(e));

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // A disabled view gives false here; Android's onTouchEvent still consumes touches on a
            // disabled clickable view, only without clicking.
            if (!Enabled || !(Clickable || Click != null)) return false;
            if (e.Action == MotionEventActions.Up && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() <= Math.Max(Width, 0) && e.GetY() <= Math.Max(Height, 0))
                PerformClick();
            return true;
        }
    }

    public interface IViewParent { }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();
        View _touchTarget;

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters);
        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params ?? child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Any index past the end appends here; Android throws IndexOutOfBoundsException for an
            // index above the child count.
            if (index < 0 || index > _children.Count) index = _children.Count;
            _children.Insert(index, child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (view != null && _children.Remove(view)) { view.Parent = null; if (_touchTarget == view) _touchTarget = null; }
        }

        public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public void RemoveAllViews()
        {
            foreach (var child in _children.ToList()) RemoveView(child);
        }

        public override View FindViewById(int id)
        {
            var self = base.FindViewById(id);
            if (self != null) return self;
            foreach (var child in _children) { var found = child.FindViewById(id); if (found != null) return found; }
            return null;
        }

        // Asked before a touch goes to the children: true keeps it here.
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        // Routes a touch as Android does: the group may intercept it, else the topmost shown child under it takes the gesture.
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // A disabled group drops the touch here; Android still routes touches to the children
            // of a disabled ViewGroup.
            if (!Enabled) return false;
            if (e.Action == MotionEventActions.Down) _touchTarget = null;
            // When the group takes over a gesture, Android first sends Cancel to the child that
            // held it; here that child hears nothing more.
            if (OnInterceptTouchEvent(e)) { _touchTarget = null; return base.DispatchTouchEvent(e); }

            if (e.Action == MotionEventActions.Down)
            {
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    var child = _children[i];
                    if (child.Visibility != ViewStates.Visible || e.GetX() < child.Left || e.GetX() >= child.Right || e.GetY() < child.Top || e.GetY() >= child.Bottom) continue;
                    if (DispatchToChild(child, e)) { _touchTarget = child; return true; }
                }
            }
            else if (_touchTarget != null)
            {
                var target = _touchTarget;
                if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) _touchTarget = null;
                return DispatchToChild(target, e);
            }
            return base.DispatchTouchEvent(e);
        }

        static bool DispatchToChild(View child, MotionEvent e)
        {
            var local = MotionEvent.Obtain(e);
            local.OffsetLocation(-child.Left, -child.Top);
            return child.DispatchTouchEvent(local);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    // Tells taps, long presses, scrolls and flings apart in a stream of touches, as Android's detector does.
    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : Android.Runtime.IJavaObject
        {
            bool OnDown(MotionEvent e);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnLongPress(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        public interface IOnDoubleTapListener : Android.Runtime.IJavaObject
        {
            bool OnSingleTapConfirmed(MotionEvent e);
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
        }

        const int DoubleTapTimeoutMs = 300;
        const int LongPressTimeoutMs = 500;

        readonly IOnGestureListener _listener;
        readonly IOnDoubleTapListener _doubleTapListener;
        readonly float _touchSlop, _minFlingVelocity;

        MotionEvent _down, _last, _previousUp;
        bool _moved, _pendingConfirm;
        int _gesture;

        public GestureDetector(IOnGestureListener listener) : this(null, listener) { }

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
            _doubleTapListener = listener as IOnDoubleTapListener;
            var density = (context?.Resources ?? Resources.System).DisplayMetrics.Density;
            _touchSlop = 8 * density;
            _minFlingVelocity = 50 * density;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                {
                    bool handled = false;
                    // Unlike Android, nothing here checks how far apart the two taps are, and
                    // OnDoubleTapEvent is never called.
                    if (_pendingConfirm && _previousUp != null && e.EventTime - _previousUp.EventTime <= DoubleTapTimeoutMs && _doubleTapListener != null)
                    {
                        _pendingConfirm = false;
                        handled |= _doubleTapListener.OnDoubleTap(_down);
                    }
                    _down = MotionEvent.Obtain(e);
                    _last = _down;
                    _moved = false;
                    int gesture = ++_gesture;
                    handled |= _listener.OnDown(e);
                    // The long press fires from a thread-pool continuation here, not on the main
                    // thread as Android's handler does. OnShowPress is never called, and an Up
                    // after a long press still reports OnSingleTapUp.
                    Task.Delay(LongPressTimeoutMs).ContinueWith(t => { if (gesture == _gesture && !_moved && _down != null) _listener.OnLongPress(_down); });
                    return handled;
                }
                case MotionEventActions.Move:
                {
                    if (_down == null) return false;
                    float dx = _last.GetX() - e.GetX(), dy = _last.GetY() - e.GetY();
                    if (!_moved && Math.Abs(e.GetX() - _down.GetX()) < _touchSlop && Math.Abs(e.GetY() - _down.GetY()) < _touchSlop) return false;
                    _moved = true;
                    _last = MotionEvent.Obtain(e);
                    return _listener.OnScroll(_down, e, dx, dy);
                }
                case MotionEventActions.Up:
                {
                    if (_down == null) return false;
                    var down = _down;
                    _down = null;
                    _gesture++;
                    if (!_moved && (Math.Abs(e.GetX() - down.GetX()) >= _touchSlop || Math.Abs(e.GetY() - down.GetY()) >= _touchSlop)) _moved = true;
                    if (_moved)
                    {
                        // Velocity comes only from the last Move to the Up, in pixels per second,
                        // not from Android's VelocityTracker over recent samples: 30 px in 10 ms
                        // gives 3000.
                        var since = Math.Max(1, e.EventTime - _last.EventTime);
                        float vx = (e.GetX() - _last.GetX()) * 1000f / since, vy = (e.GetY() - _last.GetY()) * 1000f / since;
                        if (Math.Abs(vx) > _minFlingVelocity || Math.Abs(vy) > _minFlingVelocity) return _listener.OnFling(down, e, vx, vy);
                        return false;
                    }
                    bool handled = _listener.OnSingleTapUp(e);
                    if (_doubleTapListener != null)
                    {
                        _previousUp = MotionEvent.Obtain(e);
                        _pendingConfirm = true;
                        var up = _previousUp;
                        Task.Delay(DoubleTapTimeoutMs).ContinueWith(t =>
                        {
                            if (!_pendingConfirm || _previousUp != up) return;
                            _pendingConfirm = false;
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _doubleTapListener.OnSingleTapConfirmed(down));
                        });
                    }
                    return handled;
                }
                default:
                    _down = null;
                    _gesture++;
                    return false;
            }
        }
    }

    // Makes views from the app's layout resources, as the device does from the packed layout XML: the layout's name comes from
    // the id in the Resource classes, its XML from the assembly packing it as "Resources/layout/<name>.xml"; each element
    // becomes the widget of its name, with its id (looked up by name in Resource.Id), size and attributes, and its children.
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly System.Xml.Linq.XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceName("Layout", resource) ?? throw new Java.Lang.RuntimeException($"Resource ID #0x{resource:x} is not a layout");
            var xml = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .Select(a => a.GetManifestResourceStream($"Resources/layout/{name}.xml")).FirstOrDefault(s => s != null)
                ?? throw new Java.Lang.RuntimeException($"The layout {name} is not packed in the app");
            System.Xml.Linq.XElement element;
            using (xml) element = System.Xml.Linq.XDocument.Load(xml).Root;
            var view = Create(element);
            // With attachToRoot this returns the inflated view, whereas Android returns root. A
            // root with attachToRoot false is ignored here, while Android uses it to build the
            // view's layout params.
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }

        View Create(System.Xml.Linq.XElement element)
        {
            var typeName = element.Name.LocalName;
            var type = new[] { typeName, "Android.Widget." + typeName, "Android.Views." + typeName, "Android.Webkit." + typeName }
                .Select(n => typeof(View).Assembly.GetType(n) ?? Type.GetType(n)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                ?? throw new Java.Lang.RuntimeException($"Error inflating class {typeName}");
            var view = (View)Activator.CreateInstance(type, Context);
            string Attr(string n) => (string)element.Attribute(AndroidNs + n);
            var id = Attr("id");
            if (id != null) view.Id = ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            // Every view gets plain ViewGroup.LayoutParams here, not the parent's own type as
            // Android's generateLayoutParams gives. Only id, sizes, orientation, text and max are
            // read.
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(Attr("layout_width")), Size(Attr("layout_height")));
            if (view is Android.Widget.LinearLayout linear && Attr("orientation") == "vertical") linear.Orientation = Android.Widget.Orientation.Vertical;
            if (view is Android.Widget.TextView text && Attr("text") != null) text.Text = Attr("text");
            if (view is Android.Widget.SeekBar seek && Attr("max") != null) seek.Max = int.Parse(Attr("max"));
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(child));
            return view;
        }

        int Size(string value)
        {
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var number = float.Parse(value.TrimEnd('d', 'p', 'x', 's'), System.Globalization.CultureInfo.InvariantCulture);
            // Android scales sp by the font's scaled density, but here sp is scaled by Density
            // like dp: 10sp at density 2 gives 20.
            return value.EndsWith("px") ? (int)number : (int)Math.Round(number * Context.Resources.DisplayMetrics.Density);
        }

        // The resource classes of the app and its libraries: the nested classes (Id, Layout…) of each Resource class.
        static IEnumerable<System.Reflection.FieldInfo> ResourceFields(string kind) => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .Where(t => t.DeclaringType?.Name == "Resource" && t.Name == kind)
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)).Where(f => f.FieldType == typeof(int))
            .OrderBy(f => f.IsLiteral ? 0 : 1);

        static string ResourceName(string kind, int id) => ResourceFields(kind).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;

        static int ResourceId(string kind, string name) =>
            (int?)ResourceFields(kind).FirstOrDefault(f => f.Name == name)?.GetValue(null) ?? throw new Java.Lang.RuntimeException($"No id named {name}");
    }

    // The window of an activity; its decor view holds the activity's content.
    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }

        public View DecorView { get; }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }
        public string Text { get; }
    }
}
