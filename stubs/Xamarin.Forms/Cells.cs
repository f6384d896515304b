// Stand-in for Xamarin.Forms: cells, data templates, and ListView / TableView building their cells from templates and sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        internal ElementTemplate() { }

        internal ElementTemplate(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            LoadTemplate = () => Activator.CreateInstance(type);
        }

        internal ElementTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }

        public Func<object> LoadTemplate { get; set; }

        public virtual object CreateContent()
        {
            if (LoadTemplate == null) throw new InvalidOperationException("LoadTemplate should not be null");
            if (this is DataTemplateSelector) throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return LoadTemplate();
        }
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }

        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        /// <summary>
        /// Neither SetBinding nor SetValue checks its arguments in this stub, so a null property
        /// becomes a dictionary key error or a stored null binding. Xamarin.Forms throws
        /// ArgumentNullException for a null property or a null binding.
        /// </summary>
        public void SetBinding(BindableProperty property, BindingBase binding) { Values.Remove(property); Bindings[property] = binding; }
        public void SetValue(BindableProperty property, object value) { Bindings.Remove(property); Values[property] = value; }

        public override object CreateContent()
        {
            var content = base.CreateContent();
            if (content is BindableObject bo)
            {
                foreach (var kv in Values) bo.SetValue(kv.Key, kv.Value);
                foreach (var kv in Bindings) bo.SetBinding(kv.Key, kv.Value);
            }
            return content;
        }
    }

    public static class TemplateExtensions
    {
        public static void SetBinding(this DataTemplate self, BindableProperty targetProperty, string path)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            self.SetBinding(targetProperty, new Binding(path));
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);

        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var template = OnSelectTemplate(item, container);
            if (template is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return template;
        }
    }

    public abstract class Cell : Element
    {
        public const int DefaultCellHeight = 40;

        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        double _height = -1;
        ObservableCollection<MenuItem> _contextActions;

        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        public double Height
        {
            get => _height;
            set
            {
                if (_height == value) return;
                OnPropertyChanging();
                _height = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A positive Height always wins here, and a missing or non-positive RowHeight falls back
        /// to 40, so a cell with Height -1 in a ListView with RowHeight -1 gives 40. In
        /// Xamarin.Forms a cell's own Height counts only when the parent ListView or TableView has
        /// HasUnevenRows set, and otherwise the parent's RowHeight is returned as it is, even when
        /// that is -1.
        /// </summary>
        public double RenderHeight => Height > 0 ? Height : (Parent is ListView lv && lv.RowHeight > 0 ? lv.RowHeight : Parent is TableView tv && tv.RowHeight > 0 ? tv.RowHeight : DefaultCellHeight);

        public IList<MenuItem> ContextActions
        {
            get
            {
                if (_contextActions != null) return _contextActions;
                _contextActions = new ObservableCollection<MenuItem>();
                _contextActions.CollectionChanged += (s, e) =>
                {
                    if (e.NewItems != null) foreach (MenuItem m in e.NewItems) { m.Parent = this; SetInheritedBindingContext(m, BindingContext); }
                };
                return _contextActions;
            }
        }

        public bool HasContextActions => _contextActions != null && _contextActions.Count > 0 && IsEnabled;

        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler ForceUpdateSizeRequested;

        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);

        // Called by the platform (or its ListView / TableView) when the row is tapped, shown or hidden.
        public void SendTapped() { if (IsEnabled) OnTapped(); }
        public void SendAppearing() => OnAppearing();
        public void SendDisappearing() => OnDisappearing();

        /// <summary>
        /// This stub raises the event on every call. In Xamarin.Forms the request is made only when
        /// the parent ListView has HasUnevenRows set, and repeated calls are merged until the
        /// platform handles them.
        /// </summary>
        public void ForceUpdateSize() => ForceUpdateSizeRequested?.Invoke(this, EventArgs.Empty);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (_contextActions != null) foreach (var m in _contextActions) SetInheritedBindingContext(m, BindingContext);
        }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (_view == value) return;
                OnPropertyChanging();
                RemoveLogicalChild(_view);
                _view = value;
                AddLogicalChild(value);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), default(string));
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), default(string));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell), Color.Default);
        /// <summary>
        /// Setting Command in this stub leaves IsEnabled alone. In Xamarin.Forms, TextCell sets
        /// IsEnabled from Command.CanExecute(CommandParameter) and updates it on the command's
        /// CanExecuteChanged event.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell), default(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell), default(object));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnTapped()
        {
            base.OnTapped();
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }
    }

    public class SwitchCell : Cell
    {
        public static readonly BindableProperty OnProperty = BindableProperty.Create(nameof(On), typeof(bool), typeof(SwitchCell), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SwitchCell)b).OnChanged?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SwitchCell), default(string));
        public static readonly BindableProperty OnColorProperty = BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(SwitchCell), Color.Default);

        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }

        public event EventHandler<ToggledEventArgs> OnChanged;
    }

    public class EntryCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryCell), null, BindingMode.TwoWay);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(EntryCell), null);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryCell), null);
        public static readonly BindableProperty LabelColorProperty = BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(EntryCell), Color.Default);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryCell), Keyboard.Default);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(EntryCell), TextAlignment.Start);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }

        public event EventHandler Completed;

        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ScrollToRequestedEventArgs : EventArgs
    {
        internal ScrollToRequestedEventArgs(object item, ScrollToPosition position, bool animated) { Item = item; Position = position; ShouldAnimate = animated; }
        public object Item { get; }
        public ScrollToPosition Position { get; }
        public bool ShouldAnimate { get; }
    }

    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ListViewSelectionMode { None, Single }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).RebuildItems());

        internal ItemsView() { }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            RebuildItems();
        }

        /// <summary>
        /// Any change to an observable ItemsSource rebuilds every cell in this stub. Cells for
        /// unchanged items are replaced, and SendDisappearing and SendAppearing run for all rows.
        /// Xamarin.Forms updates its templated items only for the changed range.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RebuildItems();

        internal abstract void RebuildItems();
    }

    // ListView: one cell per item of ItemsSource, made from ItemTemplate (or a selector) with the item as its BindingContext.
    public class ListView : ItemsView<Cell>, IElementConfiguration<ListView>
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).OnHeaderOrFooterChanged(o, n));
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).OnHeaderOrFooterChanged(o, n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false,
            propertyChanged: (b, o, n) => ((ListView)b).RebuildItems());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).RebuildItems());
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);

        readonly List<Cell> _cells = new List<Cell>();
        readonly List<(object Group, object Item, int Index, Cell Cell)> _rows = new List<(object, object, int, Cell)>();
        BindingBase _groupDisplayBinding;
        PlatformConfigurationRegistry<ListView> _platformConfiguration;

        public ListView() { }
        public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

        public IPlatformElementConfiguration<T, ListView> On<T>() where T : IConfigPlatform
            => (_platformConfiguration ?? (_platformConfiguration = new PlatformConfigurationRegistry<ListView>(this))).On<T>();

        /// <summary>
        /// The caching strategy is only stored in this stub, and RebuildItems makes a new cell for
        /// every item whatever its value. Xamarin.Forms reuses cells under the recycle strategies.
        /// </summary>
        public ListViewCachingStrategy CachingStrategy { get; }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }

        public BindingBase GroupDisplayBinding
        {
            get => _groupDisplayBinding;
            set { _groupDisplayBinding = value; RebuildItems(); }
        }

        // The short name of each group for the platform's index of groups.
        public BindingBase GroupShortNameBinding { get; set; }

        // The cells currently built for the items (and group headers), in order.
        public IReadOnlyList<Cell> TemplatedItems => _cells;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ScrollToRequestedEventArgs> ScrollToRequested;

        public void ScrollTo(object item, ScrollToPosition position, bool animated)
            => ScrollToRequested?.Invoke(this, new ScrollToRequestedEventArgs(item, position, animated));

        /// <summary>
        /// This stub ignores the group and does not check grouping. Xamarin.Forms throws
        /// InvalidOperationException from this overload when IsGroupingEnabled is false.
        /// </summary>
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) => ScrollTo(item, position, animated);

        void OnHeaderOrFooterChanged(object oldValue, object newValue)
        {
            if (oldValue is Element o) RemoveLogicalChild(o);
            if (newValue is Element n) AddLogicalChild(n);
        }

        Cell MakeCell(DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, this);
            object content = template?.CreateContent();
            Cell cell = content as Cell;
            if (cell == null && content is View view) cell = new ViewCell { View = view };
            if (cell == null) cell = new TextCell { Text = item?.ToString() };
            cell.BindingContext = item;
            return cell;
        }

        internal override void RebuildItems()
        {
            foreach (var cell in _cells.ToList()) { cell.SendDisappearing(); RemoveLogicalChild(cell); }
            _cells.Clear();
            _rows.Clear();
            var source = ItemsSource;
            if (source == null) return;
            int index = 0;
            if (IsGroupingEnabled)
            {
                foreach (var group in source.Cast<object>().ToList())
                {
                    Cell header = GroupHeaderTemplate != null ? MakeCell(GroupHeaderTemplate, group)
                        : _groupDisplayBinding != null ? GroupHeaderText(group) : null;
                    if (header != null) Add(header, group, group, -1);
                    int inGroup = 0;
                    if (group is IEnumerable items)
                        foreach (var item in items.Cast<object>().ToList()) Add(MakeCell(ItemTemplate, item), group, item, inGroup++);
                }
            }
            else
            {
                foreach (var item in source.Cast<object>().ToList()) Add(MakeCell(ItemTemplate, item), null, item, index++);
            }
        }

        Cell GroupHeaderText(object group)
        {
            var cell = new TextCell();
            cell.SetBinding(TextCell.TextProperty, _groupDisplayBinding);
            cell.BindingContext = group;
            return cell;
        }

        void Add(Cell cell, object group, object item, int index)
        {
            _cells.Add(cell);
            _rows.Add((group, item, index, cell));
            AddLogicalChild(cell);
            cell.SendAppearing();
        }

        void OnSelectedItemChanged(object item)
        {
            int index = _rows.FindIndex(r => r.Index >= 0 && Equals(r.Item, item));
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index < 0 ? -1 : _rows[index].Index));
        }

        // Called by the platform when the row at this position of TemplatedItems is tapped.
        public void NotifyRowTapped(int index, Cell cell = null)
        {
            if (index < 0 || index >= _rows.Count) return;
            var row = _rows[index];
            if (row.Index < 0) return;
            (cell ?? row.Cell).SendTapped();
            if (SelectionMode != ListViewSelectionMode.None)
            {
                if (Equals(SelectedItem, row.Item)) ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(row.Item, row.Index));
                else SelectedItem = row.Item;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(row.Group, row.Item, row.Index));
        }

        public void NotifyRowTapped(Cell cell)
        {
            int index = _cells.IndexOf(cell);
            if (index >= 0) NotifyRowTapped(index, cell);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            double h = 0;
            foreach (var c in _cells) h += c.RenderHeight;
            var size = new Size(double.IsInfinity(widthConstraint) ? 0 : widthConstraint, h);
            return new SizeRequest(size, new Size(40, 40));
        }
    }

    public enum TableIntent { Menu, Settings, Form, Data }

    public abstract class TableSectionBase : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TableSectionBase), null);
        protected TableSectionBase() { }
        protected TableSectionBase(string title) { Title = title; }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }

    public abstract class TableSectionBase<T> : TableSectionBase, IList<T>, INotifyCollectionChanged where T : BindableObject
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();

        protected TableSectionBase() { _children.CollectionChanged += OnChildrenChanged; }
        protected TableSectionBase(string title) : base(title) { _children.CollectionChanged += OnChildrenChanged; }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null) foreach (T item in e.NewItems) SetInheritedBindingContext(item, BindingContext);
            CollectionChanged?.Invoke(this, e);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var c in _children) SetInheritedBindingContext(c, BindingContext);
        }

        public void Add(T item) => _children.Add(item);
        public void Add(IEnumerable<T> items) { foreach (var i in items) _children.Add(i); }
        public void Clear() => _children.Clear();
        public bool Contains(T item) => _children.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _children.CopyTo(array, arrayIndex);
        public int Count => _children.Count;
        bool ICollection<T>.IsReadOnly => false;
        public bool Remove(T item) => _children.Remove(item);
        public IEnumerator<T> GetEnumerator() => _children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int IndexOf(T item) => _children.IndexOf(item);
        public void Insert(int index, T item) => _children.Insert(index, item);
        public T this[int index] { get => _children[index]; set => _children[index] = value; }
        public void RemoveAt(int index) => _children.RemoveAt(index);
    }

    public sealed class TableSection : TableSectionBase<Cell>
    {
        public TableSection() { }
        public TableSection(string title) : base(title) { }
    }

    public sealed class TableRoot : TableSectionBase<TableSection>
    {
        public TableRoot() { }
        public TableRoot(string title) : base(title) { }
    }

    // TableView: its cells are those of the sections of Root, kept as its logical children.
    [ContentProperty(nameof(Root))]
    public class TableView : View
    {
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(TableView), -1);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(TableView), false);

        TableRoot _root;
        readonly List<Cell> _cells = new List<Cell>();

        public TableView() : this(null) { }

        public TableView(TableRoot root)
        {
            Root = root ?? new TableRoot();
        }

        public TableIntent Intent { get; set; } = TableIntent.Data;
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }

        public TableRoot Root
        {
            get => _root;
            set
            {
                if (_root != null)
                {
                    _root.CollectionChanged -= OnRootChanged;
                    foreach (var s in _root) s.CollectionChanged -= OnSectionChanged;
                }
                _root = value;
                if (_root != null)
                {
                    _root.CollectionChanged += OnRootChanged;
                    foreach (var s in _root) s.CollectionChanged += OnSectionChanged;
                    SetInheritedBindingContext(_root, BindingContext);
                }
                OnPropertyChanged();
                Rebuild();
            }
        }

        public IReadOnlyList<Cell> Cells => _cells;

        void OnRootChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (TableSection s in e.OldItems) s.CollectionChanged -= OnSectionChanged;
            if (e.NewItems != null) foreach (TableSection s in e.NewItems) s.CollectionChanged += OnSectionChanged;
            Rebuild();
        }

        void OnSectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            var now = _root?.SelectMany(s => s).ToList() ?? new List<Cell>();
            foreach (var c in _cells.Except(now).ToList()) RemoveLogicalChild(c);
            foreach (var c in now.Except(_cells).ToList()) AddLogicalChild(c);
            _cells.Clear();
            _cells.AddRange(now);
            InvalidateMeasure();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (_root != null) SetInheritedBindingContext(_root, BindingContext);
        }

        // Called by the platform when a cell of the table is tapped.
        public void NotifyRowTapped(Cell cell) => cell?.SendTapped();

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            double h = _cells.Sum(c => c.RenderHeight);
            var size = new Size(double.IsInfinity(widthConstraint) ? 0 : widthConstraint, h);
            return new SizeRequest(size, new Size(40, 40));
        }
    }
}
