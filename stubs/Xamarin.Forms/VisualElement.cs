// Stand-in for Xamarin.Forms: navigable and visual elements, views (size, bounds, focus, styles, behaviors, gestures).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public bool IsFocused { get; }
        public VisualElement VisualElement { get; }
    }

    [Flags]
    public enum MeasureFlags { None = 0, IncludeMargins = 1 }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).RefreshStyles());

        INavigation _navigation;
        IList<string> _styleClass;

        public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));

        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public IList<string> StyleClass
        {
            get => _styleClass;
            set
            {
                _styleClass = value;
                OnPropertyChanged();
                RefreshStyles();
            }
        }

        internal void RefreshStyles() => StyleEngine.Apply(this);

        internal override void OnResourcesRefreshed() => RefreshStyles();
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        static readonly BindablePropertyKey XPropertyKey = BindableProperty.CreateReadOnly(nameof(X), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty XProperty = XPropertyKey.BindableProperty;
        static readonly BindablePropertyKey YPropertyKey = BindableProperty.CreateReadOnly(nameof(Y), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty YProperty = YPropertyKey.BindableProperty;
        static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationXProperty = BindableProperty.Create(nameof(RotationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationYProperty = BindableProperty.Create(nameof(RotationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleXProperty = BindableProperty.Create(nameof(ScaleX), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleYProperty = BindableProperty.Create(nameof(ScaleY), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true,
            propertyChanged: (b, o, n) => ((VisualElement)b).InvalidateMeasure());
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d,
            propertyChanged: (b, o, n) => ((VisualElement)b).InvalidateMeasure());
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d,
            propertyChanged: (b, o, n) => ((VisualElement)b).InvalidateMeasure());
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d,
            propertyChanged: (b, o, n) => ((VisualElement)b).InvalidateMeasure());
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d,
            propertyChanged: (b, o, n) => ((VisualElement)b).InvalidateMeasure());
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);

        static VisualElement s_focused;
        ResourceDictionary _resources;
        ObservableCollection<Behavior> _behaviors;
        int _batched;

        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double X => (double)GetValue(XProperty);
        public double Y => (double)GetValue(YProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }

        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null) Resources = new ResourceDictionary();
                return _resources;
            }
            set
            {
                if (_resources == value) return;
                if (_resources != null) _resources.ValuesChanged -= OnOwnResourcesChanged;
                _resources = value;
                if (_resources != null) _resources.ValuesChanged += OnOwnResourcesChanged;
                OnPropertyChanged();
                RefreshResources();
            }
        }

        internal override ResourceDictionary OwnResources => _resources;

        void OnOwnResourcesChanged(object sender, EventArgs e) => RefreshResources();

        public IList<Behavior> Behaviors
        {
            get
            {
                if (_behaviors != null) return _behaviors;
                _behaviors = new ObservableCollection<Behavior>();
                _behaviors.CollectionChanged += (s, e) =>
                {
                    if (e.OldItems != null) foreach (Behavior b in e.OldItems) b.DetachFrom(this);
                    if (e.NewItems != null) foreach (Behavior b in e.NewItems) b.AttachTo(this);
                };
                return _behaviors;
            }
        }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler MeasureInvalidated;
        public event EventHandler SizeChanged;
        public event EventHandler ChildrenReordered;

        public bool Batched => _batched > 0;

        public void BatchBegin() => _batched++;

        public void BatchCommit()
        {
            _batched = Math.Max(0, _batched - 1);
            if (_batched == 0 && _measureInvalidatedInBatch) { _measureInvalidatedInBatch = false; InvalidateMeasure(); }
        }

        bool _measureInvalidatedInBatch;

        /// <summary>
        /// Xamarin.Forms asks the platform renderer for focus and returns its answer, which is
        /// false when no renderer handles it. This stub grants focus itself: it sets IsFocused,
        /// unfocuses the element held in s_focused (one focused element for the whole process) and
        /// raises Focused. It refuses only elements that are disabled, or hidden and not a date or
        /// time picker.
        /// </summary>
        public bool Focus()
        {
            // a hidden date or time picker still opens the platform's dialog, as Android's renderers do
            if (!IsEnabled || !IsVisible && !(this is DatePicker || this is TimePicker)) return false;
            if (IsFocused) return true;
            var previous = s_focused;
            s_focused = this;
            previous?.Unfocus();
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        /// <summary>
        /// Like Focus, this clears IsFocused and raises Unfocused directly, without asking the
        /// platform renderer.
        /// </summary>
        public void Unfocus()
        {
            if (!IsFocused) return;
            if (s_focused == this) s_focused = null;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        protected internal void OnChildrenReordered() => ChildrenReordered?.Invoke(this, EventArgs.Empty);

        // Places the element: sets X, Y, Width, Height and reports a new size to OnSizeAllocated / SizeChanged.
        public void Layout(Rectangle bounds)
        {
            bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
            BatchBegin();
            SetValue(XPropertyKey, bounds.X);
            SetValue(YPropertyKey, bounds.Y);
            SetValue(WidthPropertyKey, bounds.Width);
            SetValue(HeightPropertyKey, bounds.Height);
            BatchCommit();
            if (sizeChanged)
            {
                OnSizeAllocated(bounds.Width, bounds.Height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
            else OnBoundsMoved();
        }

        internal virtual void OnBoundsMoved() { }

        protected virtual void OnSizeAllocated(double width, double height) { }

        public SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None)
        {
            bool margins = (flags & MeasureFlags.IncludeMargins) != 0 && this is View;
            var margin = margins ? ((View)this).Margin : default(Thickness);
            if (margins)
            {
                widthConstraint = Math.Max(0, widthConstraint - margin.HorizontalThickness);
                heightConstraint = Math.Max(0, heightConstraint - margin.VerticalThickness);
            }
            if (!IsVisible) return new SizeRequest(new Size(0, 0));
            var result = OnMeasure(widthConstraint, heightConstraint);
            double w = WidthRequest >= 0 ? WidthRequest : result.Request.Width;
            double h = HeightRequest >= 0 ? HeightRequest : result.Request.Height;
            double mw = MinimumWidthRequest >= 0 ? MinimumWidthRequest : (WidthRequest >= 0 ? w : result.Minimum.Width);
            double mh = MinimumHeightRequest >= 0 ? MinimumHeightRequest : (HeightRequest >= 0 ? h : result.Minimum.Height);
            if (margins) { w += margin.HorizontalThickness; h += margin.VerticalThickness; mw += margin.HorizontalThickness; mh += margin.VerticalThickness; }
            return new SizeRequest(new Size(w, h), new Size(Math.Min(mw, w), Math.Min(mh, h)));
        }

        /// <summary>
        /// Xamarin.Forms measures through the platform's native size. Here the size comes from
        /// NativeSize, which is zero unless a subclass overrides it, and the request and the
        /// minimum are the same size.
        /// </summary>
        protected virtual SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var size = NativeSize(widthConstraint, heightConstraint);
            return new SizeRequest(size, size);
        }

        // Without a renderer, leaves size themselves from their content (text) where they have any.
        internal virtual Size NativeSize(double widthConstraint, double heightConstraint) => new Size(0, 0);

        /// <summary>
        /// This only estimates text: each character is 0.55 of the font size wide, each line is 1.2
        /// of it high, and a font size of zero or less counts as 14. Null or empty text gives just
        /// the padding, plus one line height when the padding is not zero. Example: "abcd" at size
        /// 10 with no constraint is 4 × 5.5 = 22 wide and one line of 12 high. With a width
        /// constraint of 11 it needs ceil(22 / 11) = 2 rows, giving 11 by 24.
        /// </summary>
        internal static Size TextSize(string text, double fontSize, double widthConstraint, double padding = 0)
        {
            if (fontSize <= 0) fontSize = 14;
            if (string.IsNullOrEmpty(text)) return new Size(padding * 2, padding == 0 ? 0 : fontSize * 1.2 + padding * 2);
            var lines = text.Split('\n');
            double charWidth = fontSize * 0.55, lineHeight = fontSize * 1.2;
            double width = lines.Max(l => l.Length) * charWidth;
            int count = 0;
            double max = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? double.PositiveInfinity : Math.Max(charWidth, widthConstraint - padding * 2);
            foreach (var l in lines) count += Math.Max(1, (int)Math.Ceiling(l.Length * charWidth / max));
            return new Size(Math.Min(width, max) + padding * 2, count * lineHeight + padding * 2);
        }

        protected virtual void InvalidateMeasure()
        {
            if (Batched) { _measureInvalidatedInBatch = true; return; }
            MeasureInvalidated?.Invoke(this, EventArgs.Empty);
        }

        internal void InvalidateMeasureInternal() => InvalidateMeasure();

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is VisualElement ve) ve.MeasureInvalidated += OnChildMeasureInvalidatedHandler;
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (child is VisualElement ve) ve.MeasureInvalidated -= OnChildMeasureInvalidatedHandler;
            base.OnChildRemoved(child, oldLogicalIndex);
        }

        void OnChildMeasureInvalidatedHandler(object sender, EventArgs e) => OnChildMeasureInvalidated((VisualElement)sender);

        internal virtual void OnChildMeasureInvalidated(VisualElement child) => InvalidateMeasure();
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness),
            propertyChanged: (b, o, n) => ((View)b).InvalidateMeasure());
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill,
            propertyChanged: (b, o, n) => ((View)b).InvalidateMeasure());
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill,
            propertyChanged: (b, o, n) => ((View)b).InvalidateMeasure());

        readonly ObservableCollection<IGestureRecognizer> _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        public View()
        {
            _gestureRecognizers.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (var g in e.OldItems.OfType<Element>()) if (g.Parent == this) g.Parent = null;
                if (e.NewItems != null) foreach (var g in e.NewItems.OfType<Element>()) g.Parent = this;
            };
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers;

        protected override void OnBindingContextChanged()
        {
            foreach (var g in _gestureRecognizers.OfType<BindableObject>()) SetInheritedBindingContext(g, BindingContext);
            base.OnBindingContextChanged();
        }
    }
}
