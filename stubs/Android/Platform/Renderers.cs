// Stand-in for Xamarin.Forms.Platform.Android's renderers and effects: each Forms element gets a native view that follows it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AColor = Android.Graphics.Color;
using ATextView = Android.Widget.TextView;
using AEditText = Android.Widget.EditText;
using AButton = Android.Widget.Button;
using AImageView = Android.Widget.ImageView;
using AListView = Android.Widget.ListView;
using ALinearLayout = Android.Widget.LinearLayout;
using ATimePicker = Android.Widget.TimePicker;
using AWebView = Android.Webkit.WebView;
using AViewStates = Android.Views.ViewStates;

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            self.IsDefault ? AColor.Transparent : new AColor((int)Math.Round(self.R * 255), (int)Math.Round(self.G * 255), (int)Math.Round(self.B * 255), (int)Math.Round(self.A * 255));

        public static AColor ToAndroid(this Color self, Color defaultColor) => self.IsDefault ? defaultColor.ToAndroid() : self.ToAndroid();
    }

    public static class ViewExtensions
    {
        public static void SetBackground(this AView view, Drawable drawable) { view.Background = drawable; }

        public static void RemoveFromParent(this AView view) { view?.Parent?.RemoveView(view); }
    }

    // The renderer of an element: a native view group that follows the element's visibility, colour, size and place,
    // holds the renderers of the element's child elements, attaches its effects, and hands property changes on.
    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        readonly Dictionary<VisualElement, IVisualElementRenderer> _children = new Dictionary<VisualElement, IVisualElementRenderer>();
        readonly List<Effect> _attached = new List<Effect>();
        bool _disposed;

        protected VisualElementRenderer(Context context) : base(context) { }

        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        public event EventHandler<PropertyChangedEventArgs> ElementPropertyChanged;

        // The view effects and ViewInitialized see as the element's control.
        protected virtual AView ControlUsedForEffects => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            if (element != null && !(element is TElement)) throw new ArgumentException($"{GetType().Name} renders {typeof(TElement).Name}, not {element.GetType().Name}");
            SetElement((TElement)element);
        }

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                Unhook(old);
                if (Platform.GetRenderer(old) == this) Platform.SetRenderer(old, null);
            }
            Element = element;
            if (element != null)
            {
                Platform.SetRenderer(element, this);
                element.PropertyChanged += OnElementPropertyChangedCore;
                element.ChildAdded += OnChildrenChanged;
                element.ChildRemoved += OnChildrenChanged;
                if (element.Effects is INotifyCollectionChanged fx) fx.CollectionChanged += OnEffectsChanged;
            }

            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(old, element));

            if (element == null) return;
            UpdateBackgroundColor();
            UpdateVisibility();
            Enabled = element.IsEnabled;
            ContentDescription = element.AutomationId;
            SyncChildren();
            AttachEffects();
            UpdateLayout();
            Forms.SendViewInitialized(element, ControlUsedForEffects);
        }

        void Unhook(TElement old)
        {
            old.PropertyChanged -= OnElementPropertyChangedCore;
            old.ChildAdded -= OnChildrenChanged;
            old.ChildRemoved -= OnChildrenChanged;
            if (old.Effects is INotifyCollectionChanged fx) fx.CollectionChanged -= OnEffectsChanged;
            foreach (var effect in _attached.ToList()) effect.SendDetached();
            _attached.Clear();
            foreach (var child in _children.Values.ToList()) { RemoveView(child.View); child.Dispose(); }
            _children.Clear();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        void OnElementPropertyChangedCore(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
            ElementPropertyChanged?.Invoke(this, e);
            foreach (var effect in _attached.ToList()) effect.SendOnElementPropertyChanged(e);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName) UpdateBackgroundColor();
            else if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName) UpdateVisibility();
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName) Enabled = Element.IsEnabled;
            else if (e.PropertyName == Xamarin.Forms.Element.AutomationIdProperty.PropertyName) ContentDescription = Element.AutomationId;
            else if (e.PropertyName == VisualElement.XProperty.PropertyName || e.PropertyName == VisualElement.YProperty.PropertyName
                  || e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName) UpdateLayout();
            if (ShouldResyncChildren(e.PropertyName)) SyncChildren();
        }

        protected virtual void UpdateBackgroundColor()
        {
            if (!Element.BackgroundColor.IsDefault) SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }

        void UpdateVisibility() => Visibility = Element.IsVisible ? AViewStates.Visible : AViewStates.Invisible;

        // Places the native view where the element's bounds say, in pixels of the screen's density.
        public virtual void UpdateLayout()
        {
            if (Element == null || Element.Width < 0 || Element.Height < 0) return;
            var d = Resources.DisplayMetrics.Density;
            var b = Element.Bounds;
            Layout((int)Math.Round(b.X * d), (int)Math.Round(b.Y * d), (int)Math.Round((b.X + b.Width) * d), (int)Math.Round((b.Y + b.Height) * d));
        }

        // The child elements shown inside this one, in order.
        protected virtual IEnumerable<VisualElement> ChildrenToRender() => Element.LogicalChildren.OfType<VisualElement>();

        protected virtual bool ShouldResyncChildren(string propertyName) => false;

        void OnChildrenChanged(object sender, ElementEventArgs e) => SyncChildren();

        protected void SyncChildren()
        {
            if (Element == null) return;
            var wanted = ChildrenToRender().Where(c => c != null).ToList();
            foreach (var gone in _children.Keys.Except(wanted).ToList())
            {
                var r = _children[gone];
                _children.Remove(gone);
                RemoveView(r.View);
                r.Dispose();
            }
            foreach (var child in wanted)
            {
                if (!_children.TryGetValue(child, out var r))
                {
                    r = Platform.GetRenderer(child);
                    if (r != null) r.View.RemoveFromParent();
                    else r = Platform.CreateRendererWithContext(child, Context);
                    _children[child] = r;
                    AddView(r.View);
                }
            }
            // keep the native order the same as the elements'
            int index = ChildCount - wanted.Count;
            foreach (var child in wanted)
            {
                var view = _children[child].View;
                if (IndexOfChild(view) != index) { RemoveView(view); AddView(view, index); }
                index++;
            }
        }

        void OnEffectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (Effect fx in e.OldItems) _attached.Remove(fx);
            AttachEffects();
        }

        void AttachEffects()
        {
            foreach (var effect in Element.Effects.ToList())
            {
                if (_attached.Contains(effect)) continue;
                var platformEffect = (effect as RoutingEffect)?.Inner ?? effect;
                if (platformEffect is PlatformEffect<AViewGroup, AView> pe)
                {
                    pe.Container = this;
                    pe.Control = ControlUsedForEffects;
                }
                effect.SendAttached();
                _attached.Add(effect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                var element = Element;
                if (element != null)
                {
                    Unhook(element);
                    if (Platform.GetRenderer(element) == this) Platform.SetRenderer(element, null);
                }
            }
            base.Dispose(disposing);
        }
    }

    // The renderer of any element without one of its own: a group holding its children.
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context) { }
    }

    // A renderer whose element is shown by one native control that fills it.
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }

        protected override AView ControlUsedForEffects => (AView)Control ?? this;

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null)
            {
                control.RemoveFromParent();
                AddView(control, 0);
                control.Layout(0, 0, Width, Height);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Control?.Layout(0, 0, r - l, b - t);
        }
    }

    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
    }

    // Shows the page on top of the navigation stack.
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        protected override IEnumerable<VisualElement> ChildrenToRender() => Element.CurrentPage == null ? Enumerable.Empty<VisualElement>() : new[] { Element.CurrentPage };

        protected override bool ShouldResyncChildren(string propertyName) => propertyName == NavigationPage.CurrentPageProperty.PropertyName;
    }

    // Shows the selected tab's page.
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedPageRenderer(Context context) : base(context) { }

        protected override IEnumerable<VisualElement> ChildrenToRender() => Element.CurrentPage == null ? Enumerable.Empty<VisualElement>() : new[] { Element.CurrentPage };

        protected override bool ShouldResyncChildren(string propertyName) => propertyName == nameof(TabbedPage.CurrentPage);
    }

    // Shows the detail page, and the master (menu) page over it while it is presented.
    public class MasterDetailPageRenderer : VisualElementRenderer<MasterDetailPage>
    {
        public MasterDetailPageRenderer(Context context) : base(context) { }

        protected override IEnumerable<VisualElement> ChildrenToRender()
        {
            if (Element.Detail != null) yield return Element.Detail;
            if (Element.Master != null && Element.IsPresented) yield return Element.Master;
        }

        protected override bool ShouldResyncChildren(string propertyName) =>
            propertyName == MasterDetailPage.IsPresentedProperty.PropertyName || propertyName == nameof(MasterDetailPage.Detail) || propertyName == nameof(MasterDetailPage.Master);
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new ATextView(Context));
            Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName) Control.Text = Element.Text;
        }
    }

    // A native button; its clicks are the Forms button's clicks.
    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                SetNativeControl(new AButton(Context));
                Control.Click += (s, a) => Element?.SendClicked();
            }
            Control.Text = e.NewElement.Text;
            Control.Enabled = e.NewElement.IsEnabled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName) Control.Text = Element.Text;
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName) Control.Enabled = Element.IsEnabled;
        }
    }

    // A native text field: what is typed becomes the entry's text, the keyboard's action key completes it.
    public class EntryRenderer : ViewRenderer<Entry, AEditText>
    {
        bool _updating;

        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                SetNativeControl(new AEditText(Context));
                Control.TextChanged += (s, a) => { if (!_updating && Element != null) Element.Text = a.Text; };
                Control.EditorAction += (s, a) => Element?.SendCompleted();
            }
            UpdateText();
            Control.Hint = e.NewElement.Placeholder;
        }

        void UpdateText()
        {
            _updating = true;
            try { Control.Text = Element.Text; }
            finally { _updating = false; }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName && Control.Text != (Element.Text ?? "")) UpdateText();
            else if (e.PropertyName == Entry.PlaceholderProperty.PropertyName) Control.Hint = Element.Placeholder;
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, AEditText>
    {
        bool _updating;

        public EditorRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                SetNativeControl(new AEditText(Context));
                Control.TextChanged += (s, a) => { if (!_updating && Element != null) Element.Text = a.Text; };
            }
            _updating = true;
            try { Control.Text = e.NewElement.Text; } finally { _updating = false; }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Editor.TextProperty.PropertyName && Control.Text != (Element.Text ?? ""))
            {
                _updating = true;
                try { Control.Text = Element.Text; } finally { _updating = false; }
            }
        }
    }

    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new AImageView(Context));
        }
    }

    // A native web view that loads the Forms web view's source and follows its back / forward / reload requests.
    public class WebViewRenderer : ViewRenderer<WebView, AWebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.GoBackRequested -= OnGoBack;
                e.OldElement.GoForwardRequested -= OnGoForward;
                e.OldElement.ReloadRequested -= OnReload;
            }
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new AWebView(Context));
            e.NewElement.GoBackRequested += OnGoBack;
            e.NewElement.GoForwardRequested += OnGoForward;
            e.NewElement.ReloadRequested += OnReload;
            Load();
        }

        void OnGoBack(object sender, EventArgs e) { Control.GoBack(); UpdateCanGo(); }
        void OnGoForward(object sender, EventArgs e) { Control.GoForward(); UpdateCanGo(); }
        void OnReload(object sender, EventArgs e) => Control.Reload();

        void UpdateCanGo()
        {
            Element.CanGoBack = Control.CanGoBack();
            Element.CanGoForward = Control.CanGoForward();
        }

        // Loads the source, telling the element before (a cancel stops it) and after, as the page's client does.
        void Load()
        {
            var address = (Element.Source as UrlWebViewSource)?.Url ?? (Element.Source is HtmlWebViewSource page && page.Html != null ? page.BaseUrl ?? "about:blank" : null);
            if (address == null) return;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, Element.Source, address);
            Element.SendNavigating(navigating);
            if (navigating.Cancel) return;
            if (Element.Source is UrlWebViewSource url) Control.LoadUrl(url.Url);
            else if (Element.Source is HtmlWebViewSource html) Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
            UpdateCanGo();
            Element.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, Element.Source, address, WebNavigationResult.Success));
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName) Load();
        }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context) { }
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, ATimePicker>
    {
        public TimePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new ATimePicker(Context));
        }
    }

    // The rows of a list or table: one native view per cell, made by the cell's renderer; a tap on a row taps its cell.
    public abstract class CellsRenderer<TView> : ViewRenderer<TView, AListView> where TView : View
    {
        readonly List<Cell> _rows = new List<Cell>();

        protected CellsRenderer(Context context) : base(context) { }

        protected abstract IReadOnlyList<Cell> Cells { get; }

        protected abstract void OnRowTapped(int position, Cell cell);

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                SetNativeControl(new AListView(Context));
                Control.ItemClick += (s, a) => { if (a.Position >= 0 && a.Position < _rows.Count) OnRowTapped(a.Position, _rows[a.Position]); };
            }
            SyncRows();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            SyncRows();
        }

        protected void SyncRows()
        {
            var cells = Cells?.ToList() ?? new List<Cell>();
            if (cells.SequenceEqual(_rows)) return;
            Control.RemoveAllViews();
            _rows.Clear();
            foreach (var cell in cells)
            {
                var renderer = CellRenderer.For(cell);
                var row = renderer.GetCell(cell, null, Control, Context);
                row.Click += (s, a) => Control.PerformItemClick(row, Control.IndexOfChild(row), Control.IndexOfChild(row));
                Control.AddView(row, new AViewGroup.LayoutParams(AViewGroup.LayoutParams.MatchParent, (int)Math.Round(cell.RenderHeight * Resources.DisplayMetrics.Density)));
                _rows.Add(cell);
            }
            Control.Layout(Control.Left, Control.Top, Control.Right, Control.Bottom);
        }
    }

    public class TableViewRenderer : CellsRenderer<TableView>
    {
        public TableViewRenderer(Context context) : base(context) { }

        protected override IReadOnlyList<Cell> Cells => Element.Cells;

        protected override void OnRowTapped(int position, Cell cell) => cell.SendTapped();

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e) => base.OnElementChanged(e);

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) => base.OnElementPropertyChanged(sender, e);
    }

    public class ListViewRenderer : CellsRenderer<ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }

        protected override IReadOnlyList<Cell> Cells => Element.TemplatedItems;

        protected override void OnRowTapped(int position, Cell cell) => Element.NotifyRowTapped(position, cell);
    }

    // Makes the native row of a cell (the renderer found for the cell's type) and keeps it on the cell.
    public class CellRenderer
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(CellRenderer), typeof(Cell), null);

        internal static CellRenderer For(Cell cell)
        {
            var existing = (CellRenderer)cell.GetValue(RendererProperty);
            if (existing != null) return existing;
            var type = Registrar.GetHandlerType(cell.GetType()) ?? typeof(CellRenderer);
            var renderer = (CellRenderer)Platform.CreateHandler(type, null);
            cell.SetValue(RendererProperty, renderer);
            return renderer;
        }

        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var view = GetCellCore(item, convertView, parent, context);
            view.Enabled = item.IsEnabled;
            return view;
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context) =>
            convertView ?? new ALinearLayout(context) { Clickable = true };
    }

    // A row with the cell's text and detail lines.
    public class TextCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var cell = (TextCell)item;
            var row = new ALinearLayout(context) { Orientation = global::Android.Widget.Orientation.Vertical, Clickable = true };
            var text = new ATextView(context) { Text = cell.Text };
            var detail = new ATextView(context) { Text = cell.Detail };
            row.AddView(text);
            row.AddView(detail);
            cell.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == TextCell.TextProperty.PropertyName) text.Text = cell.Text;
                else if (e.PropertyName == TextCell.DetailProperty.PropertyName) detail.Text = cell.Detail;
            };
            return row;
        }
    }

    // A row holding the renderer of the cell's view.
    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var cell = (ViewCell)item;
            var row = new Row(context, cell) { Clickable = true };
            if (cell.View != null)
            {
                var renderer = Platform.GetRenderer(cell.View) ?? Platform.CreateRendererWithContext(cell.View, context);
                renderer.View.RemoveFromParent();
                row.AddView(renderer.View);
            }
            return row;
        }

        // A row that lays the cell's view out in its own size.
        sealed class Row : ALinearLayout
        {
            readonly ViewCell _cell;

            public Row(Context context, ViewCell cell) : base(context) { _cell = cell; }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                var density = Resources.DisplayMetrics.Density;
                if (_cell.View != null) global::Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(_cell.View, new Rectangle(0, 0, (r - l) / density, (b - t) / density));
            }
        }
    }
}
