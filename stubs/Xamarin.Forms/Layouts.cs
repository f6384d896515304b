// Stand-in for Xamarin.Forms: layouts that hold their children and constraints and place them in their bounds.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface ILayoutController
    {
        IReadOnlyList<Element> Children { get; }
    }

    public abstract class Layout : View, ILayoutController
    {
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness),
            propertyChanged: (b, o, n) => ((Layout)b).InvalidateLayout(), defaultValueCreator: b => ((Layout)b).PaddingDefault);

        internal virtual Thickness PaddingDefault => default(Thickness);

        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        IReadOnlyList<Element> ILayoutController.Children => LogicalChildren;

        public event EventHandler LayoutChanged;

        public void ForceLayout() => UpdateChildrenLayout();

        public void LowerChild(View view) => MoveChild(view, 0);
        public void RaiseChild(View view) => MoveChild(view, LogicalChildren.Count - 1);

        internal virtual void MoveChild(View view, int index)
        {
            if (!LogicalChildren.Contains(view)) return;
            MoveLogicalChild(view, index);
            OnChildrenReordered();
            UpdateChildrenLayout();
        }

        protected abstract void LayoutChildren(double x, double y, double width, double height);

        protected void UpdateChildrenLayout()
        {
            if (Width <= 0 || Height <= 0) return;
            var p = Padding;
            LayoutChildren(p.Left, p.Top, Math.Max(0, Width - p.HorizontalThickness), Math.Max(0, Height - p.VerticalThickness));
            // In this stub, LayoutChanged fires after every layout pass that reaches this point.
            // Xamarin.Forms raises it only when the pass changed the bounds of at least one child.
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateChildrenLayout();
        }

        internal override void OnBoundsMoved() => UpdateChildrenLayout();

        protected virtual void InvalidateLayout()
        {
            InvalidateMeasure();
            UpdateChildrenLayout();
        }

        protected virtual bool ShouldInvalidateOnChildAdded(View child) => true;
        protected virtual bool ShouldInvalidateOnChildRemoved(View child) => true;

        internal override void OnChildMeasureInvalidated(VisualElement child)
        {
            if (Batched) return;
            InvalidateLayout();
        }

        internal void ChildInserted(View child)
        {
            if (ShouldInvalidateOnChildAdded(child)) InvalidateLayout();
        }

        internal void ChildRemovedFromLayout(View child)
        {
            if (ShouldInvalidateOnChildRemoved(child)) InvalidateLayout();
        }

        public static void LayoutChildIntoBoundingRegion(VisualElement child, Rectangle region)
        {
            if (!(child is View view)) { child.Layout(region); return; }
            var m = view.Margin;
            double rx = region.X + m.Left, ry = region.Y + m.Top;
            double rw = Math.Max(0, region.Width - m.HorizontalThickness), rh = Math.Max(0, region.Height - m.VerticalThickness);
            var ho = view.HorizontalOptions;
            var vo = view.VerticalOptions;
            Size req = (ho.Alignment == LayoutAlignment.Fill && vo.Alignment == LayoutAlignment.Fill) ? new Size(rw, rh) : view.Measure(rw, rh).Request;
            double w = ho.Alignment == LayoutAlignment.Fill ? rw : Math.Min(req.Width, rw);
            double h = vo.Alignment == LayoutAlignment.Fill ? rh : Math.Min(req.Height, rh);
            double x = Align(ho.Alignment, rx, rw, w), y = Align(vo.Alignment, ry, rh, h);
            child.Layout(new Rectangle(x, y, w, h));
        }

        static double Align(LayoutAlignment a, double start, double available, double size)
        {
            switch (a)
            {
                case LayoutAlignment.Center: return start + (available - size) / 2;
                case LayoutAlignment.End: return start + available - size;
                default: return start;
            }
        }

        internal IEnumerable<View> VisibleViews => LogicalChildren.OfType<View>().Where(v => v.IsVisible);

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var p = Padding;
            double w = 0, h = 0;
            foreach (var v in VisibleViews)
            {
                var r = v.Measure(widthConstraint - p.HorizontalThickness, heightConstraint - p.VerticalThickness, MeasureFlags.IncludeMargins).Request;
                w = Math.Max(w, r.Width);
                h = Math.Max(h, r.Height);
            }
            var size = new Size(w + p.HorizontalThickness, h + p.VerticalThickness);
            return new SizeRequest(size, size);
        }
    }

    // The Children list of a layout: adding sets the child's Parent and raises ChildAdded / DescendantAdded.
    public class LayoutChildren<T> : Collection<T> where T : View
    {
        internal readonly Layout Owner;
        internal LayoutChildren(Layout owner) { Owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            Owner.InsertLogicalChild(index, item);
            Owner.ChildInserted(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            Owner.RemoveLogicalChild(item);
            Owner.ChildRemovedFromLayout(item);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }

        internal void Move(T item, int index)
        {
            if (!Remove2(item)) return;
            base.InsertItem(Math.Min(index, Count), item);
        }

        bool Remove2(T item)
        {
            int i = IndexOf(item);
            if (i < 0) return false;
            base.RemoveItem(i);
            return true;
        }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        LayoutChildren<T> _children;

        public IList<T> Children => ChildList;

        internal LayoutChildren<T> ChildList => _children ?? (_children = CreateChildren());

        internal virtual LayoutChildren<T> CreateChildren() => new LayoutChildren<T>(this);

        internal override void MoveChild(View view, int index)
        {
            if (view is T t) ChildList.Move(t, index);
            base.MoveChild(view, index);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is T t) OnAdded(t);
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);
            if (child is T t) OnRemoved(t);
        }

        protected virtual void OnAdded(T view) { }
        protected virtual void OnRemoved(T view) { }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var v in VisibleViews) LayoutChildIntoBoundingRegion(v, new Rectangle(x, y, width, height));
        }
    }

    [ContentProperty(nameof(Children))]
    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical,
            propertyChanged: (b, o, n) => ((StackLayout)b).InvalidateLayout());
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d,
            propertyChanged: (b, o, n) => ((StackLayout)b).InvalidateLayout());

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

        bool Vertical => Orientation == StackOrientation.Vertical;

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var p = Padding;
            double along = 0, across = 0;
            int n = 0;
            foreach (var v in VisibleViews)
            {
                var r = v.Measure(Vertical ? widthConstraint - p.HorizontalThickness : double.PositiveInfinity,
                    Vertical ? double.PositiveInfinity : heightConstraint - p.VerticalThickness, MeasureFlags.IncludeMargins).Request;
                along += Vertical ? r.Height : r.Width;
                across = Math.Max(across, Vertical ? r.Width : r.Height);
                n++;
            }
            along += Math.Max(0, n - 1) * Spacing;
            var size = Vertical ? new Size(across + p.HorizontalThickness, along + p.VerticalThickness) : new Size(along + p.HorizontalThickness, across + p.VerticalThickness);
            return new SizeRequest(size, size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var views = VisibleViews.ToList();
            if (views.Count == 0) return;
            var sizes = views.Select(v =>
            {
                var r = v.Measure(Vertical ? width : double.PositiveInfinity, Vertical ? double.PositiveInfinity : height, MeasureFlags.IncludeMargins).Request;
                return Vertical ? r.Height : r.Width;
            }).ToList();
            double total = sizes.Sum() + (views.Count - 1) * Spacing;
            double available = Vertical ? height : width;
            var expanders = views.Where(v => (Vertical ? v.VerticalOptions : v.HorizontalOptions).Expands).ToList();
            double extra = expanders.Count > 0 && available > total ? (available - total) / expanders.Count : 0;
            double pos = Vertical ? y : x;
            for (int i = 0; i < views.Count; i++)
            {
                double size = sizes[i] + (expanders.Contains(views[i]) ? extra : 0);
                var region = Vertical ? new Rectangle(x, pos, width, size) : new Rectangle(pos, y, size, height);
                LayoutChildIntoBoundingRegion(views[i], region);
                pos += size + Spacing;
            }
        }
    }

    public interface IDefinition
    {
        event EventHandler SizeChanged;
    }

    public sealed class RowDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((RowDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
        public event EventHandler SizeChanged;
    }

    public sealed class ColumnDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((ColumnDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public event EventHandler SizeChanged;
    }

    public class DefinitionCollection<T> : ObservableCollection<T> where T : IDefinition
    {
        internal event EventHandler ItemSizeChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.SizeChanged += OnItemSizeChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].SizeChanged -= OnItemSizeChanged;
            base.RemoveItem(index);
        }

        void OnItemSizeChanged(object sender, EventArgs e) => ItemSizeChanged?.Invoke(this, e);
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0,
            validateValue: (b, v) => (int)v >= 0, propertyChanged: OnCellChanged);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1,
            validateValue: (b, v) => (int)v >= 1, propertyChanged: OnCellChanged);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0,
            validateValue: (b, v) => (int)v >= 0, propertyChanged: OnCellChanged);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1,
            validateValue: (b, v) => (int)v >= 1, propertyChanged: OnCellChanged);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d,
            propertyChanged: (b, o, n) => ((Grid)b).InvalidateLayout());
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d,
            propertyChanged: (b, o, n) => ((Grid)b).InvalidateLayout());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            propertyChanged: (b, o, n) => ((Grid)b).OnDefinitionsChanged(o, n), defaultValueCreator: b => ((Grid)b).Hook(new ColumnDefinitionCollection()));
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            propertyChanged: (b, o, n) => ((Grid)b).OnDefinitionsChanged(o, n), defaultValueCreator: b => ((Grid)b).Hook(new RowDefinitionCollection()));

        static void OnCellChanged(BindableObject b, object o, object n) => ((b as Element)?.Parent as Grid)?.InvalidateLayout();

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(IEnumerable<View> views);
            void AddHorizontal(View view);
            void AddVertical(IEnumerable<View> views);
            void AddVertical(View view);
        }

        public new IGridList<View> Children => (IGridList<View>)ChildList;

        internal override LayoutChildren<View> CreateChildren() => new GridChildren(this);

        object Hook(object collection)
        {
            OnDefinitionsChanged(null, collection);
            return collection;
        }

        void OnDefinitionsChanged(object oldValue, object newValue)
        {
            if (oldValue is DefinitionCollection<RowDefinition> or) { or.ItemSizeChanged -= OnDefinitionChanged; or.CollectionChanged -= OnDefinitionChanged; }
            if (oldValue is DefinitionCollection<ColumnDefinition> oc) { oc.ItemSizeChanged -= OnDefinitionChanged; oc.CollectionChanged -= OnDefinitionChanged; }
            if (newValue is DefinitionCollection<RowDefinition> nr) { nr.ItemSizeChanged += OnDefinitionChanged; nr.CollectionChanged += OnDefinitionChanged; }
            if (newValue is DefinitionCollection<ColumnDefinition> nc) { nc.ItemSizeChanged += OnDefinitionChanged; nc.CollectionChanged += OnDefinitionChanged; }
            if (oldValue != null) InvalidateLayout();
        }

        void OnDefinitionChanged(object sender, EventArgs e) => InvalidateLayout();

        sealed class GridChildren : LayoutChildren<View>, IGridList<View>
        {
            public GridChildren(Grid grid) : base(grid) { }
            Grid G => (Grid)Owner;

            public void Add(View view, int left, int top)
            {
                if (left < 0) throw new ArgumentOutOfRangeException(nameof(left));
                if (top < 0) throw new ArgumentOutOfRangeException(nameof(top));
                Add(view, left, left + 1, top, top + 1);
            }

            public void Add(View view, int left, int right, int top, int bottom)
            {
                if (right <= left) throw new ArgumentOutOfRangeException(nameof(right));
                if (bottom <= top) throw new ArgumentOutOfRangeException(nameof(bottom));
                SetRow(view, top);
                SetRowSpan(view, bottom - top);
                SetColumn(view, left);
                SetColumnSpan(view, right - left);
                Add(view);
            }

            public void AddHorizontal(IEnumerable<View> views) { foreach (var v in views.ToList()) AddHorizontal(v); }
            public void AddVertical(IEnumerable<View> views) { foreach (var v in views.ToList()) AddVertical(v); }

            public void AddHorizontal(View view)
            {
                int rows = Math.Max(1, this.Select(v => GetRow(v) + GetRowSpan(v)).DefaultIfEmpty(1).Max());
                int col = this.Select(v => GetColumn(v) + GetColumnSpan(v)).DefaultIfEmpty(0).Max();
                Add(view, col, col + 1, 0, rows);
            }

            public void AddVertical(View view)
            {
                int cols = Math.Max(1, this.Select(v => GetColumn(v) + GetColumnSpan(v)).DefaultIfEmpty(1).Max());
                int row = this.Select(v => GetRow(v) + GetRowSpan(v)).DefaultIfEmpty(0).Max();
                Add(view, 0, cols, row, row + 1);
            }
        }

        // Sizes rows or columns: absolute ones as given, auto ones from their children, stars share what is left.
        double[] Solve(bool rows, double available, bool measuring)
        {
            var views = VisibleViews.ToList();
            var defs = rows ? RowDefinitions.Select(d => d.Height).ToList() : ColumnDefinitions.Select(d => d.Width).ToList();
            int needed = views.Select(v => rows ? GetRow(v) + GetRowSpan(v) : GetColumn(v) + GetColumnSpan(v)).DefaultIfEmpty(1).Max();
            while (defs.Count < Math.Max(1, needed)) defs.Add(new GridLength(1, GridUnitType.Star));
            double spacing = rows ? RowSpacing : ColumnSpacing;
            var sizes = new double[defs.Count];
            double fixedTotal = spacing * (defs.Count - 1);
            for (int i = 0; i < defs.Count; i++)
            {
                if (defs[i].IsAbsolute) sizes[i] = defs[i].Value;
                else if (defs[i].IsAuto || (measuring && defs[i].IsStar) || double.IsInfinity(available))
                {
                    foreach (var v in views.Where(v => (rows ? GetRow(v) : GetColumn(v)) == i && (rows ? GetRowSpan(v) : GetColumnSpan(v)) == 1))
                    {
                        var r = v.Measure(rows ? double.PositiveInfinity : available, rows ? available : double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                        sizes[i] = Math.Max(sizes[i], rows ? r.Height : r.Width);
                    }
                }
                if (!defs[i].IsStar || measuring || double.IsInfinity(available)) fixedTotal += sizes[i];
            }
            if (!measuring && !double.IsInfinity(available))
            {
                double stars = defs.Where(d => d.IsStar).Sum(d => d.Value);
                double left = Math.Max(0, available - fixedTotal);
                for (int i = 0; i < defs.Count; i++) if (defs[i].IsStar && stars > 0) sizes[i] = left * defs[i].Value / stars;
            }
            return sizes;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var p = Padding;
            var cols = Solve(false, widthConstraint - p.HorizontalThickness, true);
            var rows = Solve(true, heightConstraint - p.VerticalThickness, true);
            var size = new Size(cols.Sum() + ColumnSpacing * (cols.Length - 1) + p.HorizontalThickness, rows.Sum() + RowSpacing * (rows.Length - 1) + p.VerticalThickness);
            return new SizeRequest(size, size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var cols = Solve(false, width, false);
            var rows = Solve(true, height, false);
            foreach (var v in VisibleViews)
            {
                int c = Math.Min(GetColumn(v), cols.Length - 1), r = Math.Min(GetRow(v), rows.Length - 1);
                int cs = Math.Min(GetColumnSpan(v), cols.Length - c), rs = Math.Min(GetRowSpan(v), rows.Length - r);
                double cx = x + cols.Take(c).Sum() + ColumnSpacing * c, ry = y + rows.Take(r).Sum() + RowSpacing * r;
                double w = cols.Skip(c).Take(cs).Sum() + ColumnSpacing * (cs - 1), h = rows.Skip(r).Take(rs).Sum() + RowSpacing * (rs - 1);
                LayoutChildIntoBoundingRegion(v, new Rectangle(cx, ry, w, h));
            }
        }
    }

    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        XProportional = 1 << 0,
        YProportional = 1 << 1,
        WidthProportional = 1 << 2,
        HeightProportional = 1 << 3,
        PositionProportional = XProportional | YProportional,
        SizeProportional = WidthProportional | HeightProportional,
        All = ~0
    }

    public class AbsoluteLayout : Layout<View>
    {
        public const double AutoSize = -1;

        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None,
            propertyChanged: OnChildLayoutChanged);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize),
            propertyChanged: OnChildLayoutChanged);

        static void OnChildLayoutChanged(BindableObject b, object o, object n) => ((b as Element)?.Parent as AbsoluteLayout)?.InvalidateLayout();

        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);

        public interface IAbsoluteList<T> : IList<T> where T : View
        {
            void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
            void Add(View view, Point position);
        }

        public new IAbsoluteList<View> Children => (IAbsoluteList<View>)ChildList;

        internal override LayoutChildren<View> CreateChildren() => new AbsoluteChildren(this);

        sealed class AbsoluteChildren : LayoutChildren<View>, IAbsoluteList<View>
        {
            public AbsoluteChildren(AbsoluteLayout owner) : base(owner) { }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }

            public void Add(View view, Point position)
            {
                SetLayoutBounds(view, new Rectangle(position.X, position.Y, AutoSize, AutoSize));
                Add(view);
            }
        }

        Rectangle ComputeBounds(View child, double width, double height)
        {
            var b = GetLayoutBounds(child);
            var f = GetLayoutFlags(child);
            bool wp = (f & AbsoluteLayoutFlags.WidthProportional) != 0, hp = (f & AbsoluteLayoutFlags.HeightProportional) != 0;
            double w = wp ? width * b.Width : b.Width, h = hp ? height * b.Height : b.Height;
            if (b.Width == AutoSize || b.Height == AutoSize)
            {
                var r = child.Measure(width, height, MeasureFlags.IncludeMargins).Request;
                if (b.Width == AutoSize) w = r.Width;
                if (b.Height == AutoSize) h = r.Height;
            }
            double x = (f & AbsoluteLayoutFlags.XProportional) != 0 ? (width - w) * b.X : b.X;
            double y = (f & AbsoluteLayoutFlags.YProportional) != 0 ? (height - h) * b.Y : b.Y;
            return new Rectangle(x, y, w, h);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            double w = 0, h = 0;
            foreach (var v in VisibleViews)
            {
                var r = ComputeBounds(v, double.IsInfinity(widthConstraint) ? 0 : widthConstraint, double.IsInfinity(heightConstraint) ? 0 : heightConstraint);
                w = Math.Max(w, r.X + r.Width);
                h = Math.Max(h, r.Y + r.Height);
            }
            var p = Padding;
            var size = new Size(w + p.HorizontalThickness, h + p.VerticalThickness);
            return new SizeRequest(size, size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var v in VisibleViews)
            {
                var r = ComputeBounds(v, width, height);
                LayoutChildIntoBoundingRegion(v, new Rectangle(x + r.X, y + r.Y, r.Width, r.Height));
            }
        }
    }

    public sealed class Constraint
    {
        Func<RelativeLayout, double> _measure;
        internal IEnumerable<View> RelativeTo { get; private set; } = Enumerable.Empty<View>();

        Constraint() { }

        public static Constraint Constant(double size) => new Constraint { _measure = p => size };
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint { _measure = measure };
        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure)
            => new Constraint { _measure = p => measure(p, view), RelativeTo = new[] { view } };
        /// <summary>
        /// The expression is only compiled here, so RelativeTo stays empty and any views read
        /// inside it are not recorded as dependencies. Xamarin.Forms also searches the expression
        /// for the views it references and stores them in RelativeTo.
        /// </summary>
        public static Constraint FromExpression(Expression<Func<double>> expression)
        {
            var compiled = expression.Compile();
            return new Constraint { _measure = p => compiled() };
        }

        internal double Compute(RelativeLayout parent) => _measure(parent);
    }

    public sealed class BoundsConstraint
    {
        Func<Rectangle> _measure;

        BoundsConstraint() { }

        internal IEnumerable<View> RelativeTo { get; private set; } = Enumerable.Empty<View>();

        public static BoundsConstraint FromExpression(Expression<Func<Rectangle>> expression, IEnumerable<View> parents = null)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            return new BoundsConstraint { _measure = expression.Compile(), RelativeTo = parents?.ToList() ?? Enumerable.Empty<View>() };
        }

        internal Rectangle Compute() => _measure();
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null, propertyChanged: OnConstraintChanged);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null, propertyChanged: OnConstraintChanged);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null, propertyChanged: OnConstraintChanged);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null, propertyChanged: OnConstraintChanged);
        public static readonly BindableProperty BoundsConstraintProperty = BindableProperty.CreateAttached("BoundsConstraint", typeof(BoundsConstraint), typeof(RelativeLayout), null, propertyChanged: OnConstraintChanged);

        static void OnConstraintChanged(BindableObject b, object o, object n) => ((b as Element)?.Parent as RelativeLayout)?.InvalidateLayout();

        public static Constraint GetXConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(XConstraintProperty);
        public static void SetXConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(XConstraintProperty, value);
        public static Constraint GetYConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(YConstraintProperty);
        public static void SetYConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(YConstraintProperty, value);
        public static Constraint GetWidthConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(WidthConstraintProperty);
        public static void SetWidthConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(WidthConstraintProperty, value);
        public static Constraint GetHeightConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(HeightConstraintProperty);
        public static void SetHeightConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(HeightConstraintProperty, value);
        public static BoundsConstraint GetBoundsConstraint(BindableObject bindable) => (BoundsConstraint)bindable.GetValue(BoundsConstraintProperty);
        public static void SetBoundsConstraint(BindableObject bindable, BoundsConstraint value) => bindable.SetValue(BoundsConstraintProperty, value);

        public interface IRelativeList<T> : IList<T> where T : View
        {
            void Add(T view, Expression<Func<Rectangle>> bounds);
            void Add(T view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null);
            void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
        }

        public new IRelativeList<View> Children => (IRelativeList<View>)ChildList;

        internal override LayoutChildren<View> CreateChildren() => new RelativeChildren(this);

        sealed class RelativeChildren : LayoutChildren<View>, IRelativeList<View>
        {
            public RelativeChildren(RelativeLayout owner) : base(owner) { }

            public void Add(View view, Expression<Func<Rectangle>> bounds)
            {
                if (bounds == null) throw new ArgumentNullException(nameof(bounds));
                // No parent views are passed, so the resulting BoundsConstraint has an empty
                // RelativeTo. Xamarin.Forms gathers the views referenced by the bounds expression.
                SetBoundsConstraint(view, BoundsConstraint.FromExpression(bounds));
                base.Add(view);
            }

            public void Add(View view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null)
                => Add(view, x == null ? null : Constraint.FromExpression(x), y == null ? null : Constraint.FromExpression(y),
                    width == null ? null : Constraint.FromExpression(width), height == null ? null : Constraint.FromExpression(height));

            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
            {
                SetXConstraint(view, xConstraint);
                SetYConstraint(view, yConstraint);
                SetWidthConstraint(view, widthConstraint);
                SetHeightConstraint(view, heightConstraint);
                base.Add(view);
            }
        }

        Rectangle Solve(View v)
        {
            var bounds = GetBoundsConstraint(v);
            if (bounds != null) return bounds.Compute();
            double x = GetXConstraint(v)?.Compute(this) ?? 0, y = GetYConstraint(v)?.Compute(this) ?? 0;
            var wc = GetWidthConstraint(v);
            var hc = GetHeightConstraint(v);
            Size req = wc == null || hc == null ? v.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request : new Size(0, 0);
            return new Rectangle(x, y, wc?.Compute(this) ?? req.Width, hc?.Compute(this) ?? req.Height);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            double w = 0, h = 0;
            foreach (var v in VisibleViews)
            {
                var r = Solve(v);
                w = Math.Max(w, r.X + r.Width);
                h = Math.Max(h, r.Y + r.Height);
            }
            var size = new Size(w, h);
            return new SizeRequest(size, size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // Children are solved and placed in collection order, and the computed rectangle goes
            // straight to Layout. Xamarin.Forms orders children by their constraint dependencies
            // before solving them.
            foreach (var v in VisibleViews) v.Layout(Solve(v));
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => ((ContentView)b).OnContentChanged((View)o, (View)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        void OnContentChanged(View oldValue, View newValue)
        {
            RemoveLogicalChild(oldValue);
            AddLogicalChild(newValue);
            InvalidateLayout();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var content = Content;
            if (content != null && content.IsVisible) LayoutChildIntoBoundingRegion(content, new Rectangle(x, y, width, height));
        }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1.0f,
            validateValue: (b, v) => (float)v == -1f || (float)v >= 0f);

        internal override Thickness PaddingDefault => new Thickness(20);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public enum ScrollToPosition { MakeVisible, Start, Center, End }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical,
            propertyChanged: (b, o, n) => ((ScrollView)b).InvalidateLayout());
        static readonly BindablePropertyKey ScrollXPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollX), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollXProperty = ScrollXPropertyKey.BindableProperty;
        static readonly BindablePropertyKey ScrollYPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollY), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollYProperty = ScrollYPropertyKey.BindableProperty;
        static readonly BindablePropertyKey ContentSizePropertyKey = BindableProperty.CreateReadOnly(nameof(ContentSize), typeof(Size), typeof(ScrollView), default(Size));
        public static readonly BindableProperty ContentSizeProperty = ContentSizePropertyKey.BindableProperty;

        View _content;

        public View Content
        {
            get => _content;
            set
            {
                if (_content == value) return;
                OnPropertyChanging();
                RemoveLogicalChild(_content);
                _content = value;
                AddLogicalChild(value);
                OnPropertyChanged();
                InvalidateLayout();
            }
        }

        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double ScrollX => (double)GetValue(ScrollXProperty);
        public double ScrollY => (double)GetValue(ScrollYProperty);
        public Size ContentSize => (Size)GetValue(ContentSizeProperty);

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// The animated flag is ignored: the position is stored at once and an already completed
        /// task is returned. In Xamarin.Forms the request goes to the platform renderer, and the
        /// task completes only after the scroll has happened.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            SetScrolledPosition(x, y);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The position argument is ignored. The target is the element's X and Y summed with those
        /// of its ancestors up to this view; a vertical view keeps its ScrollX and a horizontal one
        /// keeps its ScrollY. An element that is not a VisualElement changes nothing. Xamarin.Forms
        /// instead places the element according to position and lets the platform perform the
        /// scroll.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            if (element is VisualElement ve)
            {
                double x = 0, y = 0;
                for (Element e = ve; e != null && e != this; e = e.Parent)
                    if (e is VisualElement v) { x += v.X; y += v.Y; }
                SetScrolledPosition(Orientation == ScrollOrientation.Vertical ? ScrollX : x, Orientation == ScrollOrientation.Horizontal ? ScrollY : y);
            }
            return Task.CompletedTask;
        }

        // Called by the platform (or ScrollToAsync) when the scroll position changes.
        public void SetScrolledPosition(double x, double y)
        {
            if (ScrollX == x && ScrollY == y) return;
            SetValue(ScrollXPropertyKey, x);
            SetValue(ScrollYPropertyKey, y);
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var content = _content;
            if (content == null) return;
            var o = Orientation;
            var r = content.Measure(o == ScrollOrientation.Vertical ? width : double.PositiveInfinity, o == ScrollOrientation.Horizontal ? height : double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
            double w = o == ScrollOrientation.Vertical ? width : Math.Max(width, r.Width);
            double h = o == ScrollOrientation.Horizontal ? height : Math.Max(height, r.Height);
            LayoutChildIntoBoundingRegion(content, new Rectangle(x, y, w, h));
            SetValue(ContentSizePropertyKey, new Size(w, h));
        }
    }
}
