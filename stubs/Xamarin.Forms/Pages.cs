// Stand-in for Xamarin.Forms: pages, navigation page with a real stack, tabbed and master-detail pages, toolbar items, alerts handed to the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement, IElementConfiguration<Page>
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness),
            propertyChanged: (b, o, n) => ((Page)b).UpdateChildrenLayout());

        // Alerts and action sheets are handed to whoever shows the screen; it answers them through SetResult.
        public static event EventHandler<AlertArguments> AlertRequested;
        public static event EventHandler<ActionSheetArguments> ActionSheetRequested;
        public static event EventHandler<PromptArguments> PromptRequested;
        static readonly List<object> s_openDialogs = new List<object>();

        readonly ObservableCollection<ToolbarItem> _toolbarItems = new ObservableCollection<ToolbarItem>();
        PlatformConfigurationRegistry<Page> _platformConfiguration;
        bool _hasAppeared;

        public Page()
        {
            _toolbarItems.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (ToolbarItem t in e.OldItems) if (t.Parent == this) t.Parent = null;
                if (e.NewItems != null) foreach (ToolbarItem t in e.NewItems) t.Parent = this;
            };
        }

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform
            => (_platformConfiguration ?? (_platformConfiguration = new PlatformConfigurationRegistry<Page>(this))).On<T>();

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public FileImageSource Icon { get => IconImageSource as FileImageSource; set => IconImageSource = value; }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public string BackgroundImage { get => (BackgroundImageSource as FileImageSource)?.File; set => BackgroundImageSource = value; }
        /// <summary>
        /// Setting IsBusy only stores the value in this stub. In Xamarin.Forms, a change also
        /// switches the platform's busy indicator on or off for a page that has appeared.
        /// </summary>
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<ToolbarItem> ToolbarItems => _toolbarItems;

        // Dialogs asked for and not answered yet (AlertArguments / ActionSheetArguments), oldest first.
        public static IReadOnlyList<object> OpenDialogs { get { lock (s_openDialogs) return s_openDialogs.ToList(); } }

        internal static void CloseDialog(object args) { lock (s_openDialogs) s_openDialogs.Remove(args); }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        public bool HasAppeared => _hasAppeared;

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (string.IsNullOrEmpty(cancel)) throw new ArgumentNullException(nameof(cancel));
            var args = new AlertArguments(title, message, accept, cancel);
            lock (s_openDialogs) s_openDialogs.Add(args);
            // Xamarin.Forms shows a native dialog here, but this stub only raises the static event
            // and keeps the arguments in OpenDialogs. DisplayActionSheet and DisplayPromptAsync
            // below do the same. With no handler attached, the returned task stays pending until
            // something calls SetResult on the arguments.
            AlertRequested?.Invoke(this, args);
            return args.Result.Task;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var args = new ActionSheetArguments(title, cancel, destruction, buttons);
            lock (s_openDialogs) s_openDialogs.Add(args);
            ActionSheetRequested?.Invoke(this, args);
            return args.Result.Task;
        }

        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
            int maxLength = -1, Keyboard keyboard = default(Keyboard), string initialValue = "")
        {
            var args = new PromptArguments(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue);
            lock (s_openDialogs) s_openDialogs.Add(args);
            PromptRequested?.Invoke(this, args);
            return args.Result.Task;
        }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        // Back button: a page shown modally is closed; a container asks its current page first.
        protected virtual bool OnBackButtonPressed()
        {
            var app = Parent as Application;
            if (app == null || this == app.MainPage || !app.ModalStackInternal.Contains(this)) return false;
            app.PopModal(this);
            return true;
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public void SendAppearing()
        {
            if (_hasAppeared) return;
            _hasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            FindApplication()?.SendPageAppearing(this);
            foreach (var child in PagesShown()) child.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!_hasAppeared) return;
            foreach (var child in PagesShown()) child.SendDisappearing();
            _hasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
            FindApplication()?.SendPageDisappearing(this);
        }

        // The child pages on screen while this page is.
        internal virtual IEnumerable<Page> PagesShown() => Enumerable.Empty<Page>();

        internal Application FindApplication()
        {
            for (Element e = this; e != null; e = e.Parent) if (e is Application a) return a;
            return null;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateChildrenLayout();
        }

        protected void UpdateChildrenLayout()
        {
            if (Width <= 0 || Height <= 0) return;
            var p = Padding;
            LayoutChildren(p.Left, p.Top, Math.Max(0, Width - p.HorizontalThickness), Math.Max(0, Height - p.VerticalThickness));
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var child in LogicalChildren.OfType<VisualElement>())
            {
                if (child is Page page) page.Layout(new Rectangle(x, y, width, height));
                else Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(child, new Rectangle(x, y, width, height));
            }
        }

        internal override void OnChildMeasureInvalidated(VisualElement child) => UpdateChildrenLayout();

        public void ForceLayout() => UpdateChildrenLayout();
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((ContentPage)b).OnContentChanged((View)o, (View)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        void OnContentChanged(View oldValue, View newValue)
        {
            RemoveLogicalChild(oldValue);
            AddLogicalChild(newValue);
            UpdateChildrenLayout();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page ?? throw new ArgumentNullException(nameof(page)); }
        public Page Page { get; }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (b, o, n) => { if (n is View v && b is Element e) v.Parent = e; });
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
        public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;
        static readonly BindablePropertyKey RootPagePropertyKey = BindableProperty.CreateReadOnly(nameof(RootPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty RootPageProperty = RootPagePropertyKey.BindableProperty;

        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);
        public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
        public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);
        public static Color GetIconColor(BindableObject bindable) => (Color)bindable.GetValue(IconColorProperty);
        public static void SetIconColor(BindableObject bindable, Color value) => bindable.SetValue(IconColorProperty, value);

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage() { }

        public NavigationPage(Page root)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            Insert(0, root);
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public Page RootPage => (Page)GetValue(RootPageProperty);

        public IReadOnlyList<Page> Pages => _stack.ToList();
        public int StackDepth => _stack.Count;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        internal override IEnumerable<Page> PagesShown() => CurrentPage == null ? Enumerable.Empty<Page>() : new[] { CurrentPage };

        void Insert(int index, Page page)
        {
            if (_stack.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack");
            if (page.Parent is NavigationPage other && other != this) throw new InvalidOperationException("Page is already in another navigation stack");
            _stack.Insert(index, page);
            AddLogicalChild(page);
            UpdatePages();
        }

        void Remove(Page page)
        {
            _stack.Remove(page);
            RemoveLogicalChild(page);
            UpdatePages();
        }

        void UpdatePages()
        {
            SetValue(CurrentPagePropertyKey, _stack.LastOrDefault());
            SetValue(RootPagePropertyKey, _stack.FirstOrDefault());
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The animated flag is ignored, and the returned task is already complete once the stack,
        /// CurrentPage and the Pushed event are updated. PopAsync and PopToRootAsync below behave
        /// the same way. In Xamarin.Forms these tasks complete only after the platform's transition
        /// has finished.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var previous = CurrentPage;
            Insert(_stack.Count, page);
            if (HasAppeared) { previous?.SendDisappearing(); page.SendAppearing(); }
            if (Width > 0 && Height > 0) page.Layout(new Rectangle(0, 0, Width, Height));
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            if (_stack.Count <= 1) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            bool shown = HasAppeared;
            if (shown) page.SendDisappearing();
            Remove(page);
            if (shown) CurrentPage?.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            if (_stack.Count <= 1) return Task.CompletedTask;
            bool shown = HasAppeared;
            if (shown) CurrentPage.SendDisappearing();
            foreach (var page in _stack.Skip(1).Reverse().ToList()) Remove(page);
            if (shown) CurrentPage?.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
            return Task.CompletedTask;
        }

        internal void InsertPageBefore(Page page, Page before)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            int index = _stack.IndexOf(before);
            if (index < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            Insert(index, page);
        }

        internal void RemovePage(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (!_stack.Contains(page)) throw new ArgumentException("Page to remove must be contained on this Navigation Page", nameof(page));
            if (page == CurrentPage && _stack.Count > 1) { PopAsync(false); return; }
            if (page == RootPage && _stack.Count == 1) throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            Remove(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (_stack.Count > 1) { PopAsync(); return true; }
            return base.OnBackButtonPressed();
        }

        protected override void LayoutChildren(double x, double y, double width, double height) => CurrentPage?.Layout(new Rectangle(x, y, width, height));
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();
        T _current;

        protected MultiPage()
        {
            _children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (T p in e.OldItems) RemoveLogicalChild(p);
                if (e.NewItems != null) { int i = e.NewStartingIndex; foreach (T p in e.NewItems) InsertLogicalChild(i < 0 ? LogicalChildren.Count : i++, p); }
                if (_current == null || !_children.Contains(_current)) CurrentPage = _children.FirstOrDefault();
            };
        }

        public IList<T> Children => _children;

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (_current == value) return;
                var previous = _current;
                OnPropertyChanging();
                _current = value;
                if (HasAppeared) { previous?.SendDisappearing(); value?.SendAppearing(); }
                OnPropertyChanged();
                OnCurrentPageChanged();
            }
        }

        public event EventHandler CurrentPageChanged;
        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);

        internal override IEnumerable<Page> PagesShown() => _current == null ? Enumerable.Empty<Page>() : new Page[] { _current };

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var p in _children) p.Layout(new Rectangle(x, y, width, height));
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    public enum MasterBehavior { Default, Popover, Split, SplitOnLandscape, SplitOnPortrait }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(MasterDetailPage), true);
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((MasterDetailPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create(nameof(MasterBehavior), typeof(MasterBehavior), typeof(MasterDetailPage), MasterBehavior.Default);

        Page _master, _detail;

        public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public MasterBehavior MasterBehavior { get => (MasterBehavior)GetValue(MasterBehaviorProperty); set => SetValue(MasterBehaviorProperty, value); }

        public event EventHandler IsPresentedChanged;

        public Page Master
        {
            get => _master;
            set
            {
                // This stub accepts a null Master after a page was set, and a page that already
                // has a parent. Xamarin.Forms throws in both cases; only the Title check matches
                // it.
                if (value != null && value.Title == null) throw new InvalidOperationException("Title property must be set on Master page");
                if (_master == value) return;
                OnPropertyChanging();
                RemoveLogicalChild(_master);
                _master = value;
                AddLogicalChild(value);
                UpdateChildrenLayout();
                OnPropertyChanged();
            }
        }

        public Page Detail
        {
            get => _detail;
            set
            {
                // This stub accepts a null Detail after a page was set, and a page that already
                // has a parent. Xamarin.Forms throws in both cases.
                if (_detail == value) return;
                var previous = _detail;
                OnPropertyChanging();
                if (HasAppeared) previous?.SendDisappearing();
                RemoveLogicalChild(previous);
                _detail = value;
                AddLogicalChild(value);
                UpdateChildrenLayout();
                if (HasAppeared) value?.SendAppearing();
                OnPropertyChanged();
            }
        }

        internal override IEnumerable<Page> PagesShown() => _detail == null ? Enumerable.Empty<Page>() : new[] { _detail };

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && MasterBehavior != MasterBehavior.Split) { IsPresented = false; return true; }
            if (_detail != null && _detail.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }

    public enum ToolbarItemOrder { Default, Primary, Secondary }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public static readonly BindableProperty IsDestructiveProperty = BindableProperty.Create(nameof(IsDestructive), typeof(bool), typeof(MenuItem), false);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public FileImageSource Icon { get => IconImageSource as FileImageSource; set => IconImageSource = value; }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        public event EventHandler Clicked;

        protected virtual void OnClicked() => Clicked?.Invoke(this, EventArgs.Empty);

        // Called by the platform when the item is chosen.
        public void Activate()
        {
            if (!IsEnabled) return;
            if (Command != null && !Command.CanExecute(CommandParameter)) return;
            Command?.Execute(CommandParameter);
            OnClicked();
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem() { }

        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            if (activated == null) throw new ArgumentNullException(nameof(activated));
            Text = name;
            IconImageSource = icon;
            Clicked += (s, e) => activated();
            Order = order;
            Priority = priority;
        }

        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }
}

namespace Xamarin.Forms.Internals
{
    public class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel) { Title = title; Message = message; Accept = accept; Cancel = cancel; }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();

        // The host answers: true for Accept, false for Cancel.
        public void SetResult(bool result)
        {
            Page.CloseDialog(this);
            Result.TrySetResult(result);
        }
    }

    public class ActionSheetArguments
    {
        public ActionSheetArguments(string title, string cancel, string destruction, IEnumerable<string> buttons)
        {
            Title = title;
            Cancel = cancel;
            Destruction = destruction;
            Buttons = buttons?.Where(b => b != null).ToList() ?? new List<string>();
        }
        public string Title { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public IEnumerable<string> Buttons { get; }
        public TaskCompletionSource<string> Result { get; } = new TaskCompletionSource<string>();

        // The host answers with the text of the chosen button (or the cancel text).
        public void SetResult(string result)
        {
            Page.CloseDialog(this);
            Result.TrySetResult(result);
        }
    }

    public class PromptArguments
    {
        public PromptArguments(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1,
            Keyboard keyboard = default(Keyboard), string initialValue = "")
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Placeholder = placeholder;
            InitialValue = initialValue;
            MaxLength = maxLength;
            Keyboard = keyboard ?? Keyboard.Default;
        }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Placeholder { get; }
        public string InitialValue { get; }
        public int MaxLength { get; }
        public Keyboard Keyboard { get; }
        public TaskCompletionSource<string> Result { get; } = new TaskCompletionSource<string>();

        // The host answers with the text typed (or null when cancelled).
        public void SetResult(string text)
        {
            Page.CloseDialog(this);
            Result.TrySetResult(text);
        }
    }
}
