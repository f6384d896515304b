// Stand-in for Xamarin.Forms.Platform.Android's platform: renderer lookup by export attributes, the renderer of each element, the page on screen, the app-compat activity.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        void SetElement(VisualElement element);
        void UpdateLayout();
    }

    // Finds the renderer type for an element or cell: the exported one for its type or nearest base type, else the built-in one.
    internal static class Registrar
    {
        static readonly Dictionary<Type, Type> s_builtIn = new Dictionary<Type, Type>
        {
            [typeof(VisualElement)] = typeof(DefaultRenderer),
            [typeof(Page)] = typeof(PageRenderer),
            [typeof(NavigationPage)] = typeof(NavigationPageRenderer),
            [typeof(TabbedPage)] = typeof(TabbedPageRenderer),
            [typeof(MasterDetailPage)] = typeof(MasterDetailPageRenderer),
            [typeof(Label)] = typeof(LabelRenderer),
            [typeof(Button)] = typeof(ButtonRenderer),
            [typeof(Entry)] = typeof(EntryRenderer),
            [typeof(Editor)] = typeof(EditorRenderer),
            [typeof(Image)] = typeof(ImageRenderer),
            [typeof(WebView)] = typeof(WebViewRenderer),
            [typeof(Frame)] = typeof(FrameRenderer),
            [typeof(TableView)] = typeof(TableViewRenderer),
            [typeof(ListView)] = typeof(ListViewRenderer),
            [typeof(TimePicker)] = typeof(TimePickerRenderer),
            [typeof(Cell)] = typeof(CellRenderer),
            [typeof(TextCell)] = typeof(TextCellRenderer),
            [typeof(ViewCell)] = typeof(ViewCellRenderer),
        };

        static Dictionary<Type, Type> s_exported;
        static int s_assemblyCount;

        static Dictionary<Type, Type> Exported
        {
            get
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                // Rescans whenever the number of loaded assemblies changes, so exports in
                // assemblies loaded later are found. Xamarin.Forms registers exports once, during
                // Forms.Init.
                if (s_exported != null && s_assemblyCount == assemblies.Length) return s_exported;
                var map = new Dictionary<Type, Type>();
                foreach (var asm in assemblies)
                {
                    if (asm.IsDynamic) continue;
                    IEnumerable<(Type target, Type handler)> found;
                    try
                    {
                        found = asm.GetCustomAttributes<ExportRendererAttribute>().Select(a => (a.ElementType, a.RendererType))
                            .Concat(asm.GetCustomAttributes<ExportCellAttribute>().Select(a => (a.ElementType, a.RendererType))).ToList();
                    }
                    catch (Exception) { continue; }
                    foreach (var (target, handler) in found) map[target] = handler;
                }
                s_assemblyCount = assemblies.Length;
                return s_exported = map;
            }
        }

        public static Type GetHandlerType(Type elementType)
        {
            var exported = Exported;
            for (var t = elementType; t != null; t = t.BaseType)
            {
                if (exported.TryGetValue(t, out var handler)) return handler;
                if (s_builtIn.TryGetValue(t, out handler)) return handler;
            }
            return null;
        }
    }

    public class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        readonly Context _context;
        readonly List<(Page page, IVisualElementRenderer renderer)> _shown = new List<(Page, IVisualElementRenderer)>();

        internal Platform(Context context)
        {
            _context = context;
            RootView = new global::Android.Widget.FrameLayout(context);
        }

        // The view that holds the page on screen and the modal pages above it.
        internal AViewGroup RootView { get; }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        // Makes the renderer the element's type calls for and gives it the element.
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.GetHandlerType(element.GetType()) ?? typeof(DefaultRenderer);
            var renderer = CreateHandler(type, context) as IVisualElementRenderer
                ?? throw new InvalidOperationException($"{type.FullName} is not a renderer for {element.GetType().FullName}");
            renderer.SetElement(element);
            return renderer;
        }

        internal static object CreateHandler(Type type, Context context)
        {
            var withContext = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null);
            if (withContext != null) return withContext.Invoke(new object[] { context });
            return Activator.CreateInstance(type, true);
        }

        internal void SetPage(Page page)
        {
            foreach (var (p, r) in _shown.ToList()) { RootView.RemoveView(r.View); r.Dispose(); }
            _shown.Clear();
            if (page != null) Show(page);
        }

        internal void PushModal(Page page) => Show(page);

        internal void PopModal(Page page)
        {
            var index = _shown.FindIndex(s => s.page == page);
            if (index < 0) return;
            var r = _shown[index].renderer;
            _shown.RemoveAt(index);
            RootView.RemoveView(r.View);
            r.Dispose();
        }

        void Show(Page page)
        {
            var renderer = GetRenderer(page) ?? CreateRendererWithContext(page, _context);
            _shown.Add((page, renderer));
            RootView.AddView(renderer.View, new AViewGroup.LayoutParams(AViewGroup.LayoutParams.MatchParent, AViewGroup.LayoutParams.MatchParent));
            var metrics = _context.Resources.DisplayMetrics;
            page.Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
            renderer.UpdateLayout();
        }
    }

    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application _application;
        Platform _platform;
        bool _paused;

        // Makes the app the current one, shows its main page (and the pages it shows later), and starts it.
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            if (_application != null)
            {
                _application.PropertyChanged -= OnApplicationPropertyChanged;
                _application.ModalPushed -= OnModalPushed;
                _application.ModalPopped -= OnModalPopped;
            }
            _application = application;
            Xamarin.Forms.Application.Current = application;

            _platform = new Platform(this);
            SetContentView(_platform.RootView);
            application.PropertyChanged += OnApplicationPropertyChanged;
            application.ModalPushed += OnModalPushed;
            application.ModalPopped += OnModalPopped;
            if (application.MainPage != null) _platform.SetPage(application.MainPage);

            application.SendStart();
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage)) _platform.SetPage(_application.MainPage);
        }

        void OnModalPushed(object sender, ModalPushedEventArgs e) => _platform.PushModal(e.Modal);

        void OnModalPopped(object sender, ModalPoppedEventArgs e) => _platform.PopModal(e.Modal);

        // The back key goes to the page on top; an unhandled one closes a modal page, else the activity.
        public override void OnBackPressed()
        {
            if (_application != null)
            {
                if (_application.SendBackButtonPressed()) return;
                var navigation = _application.MainPage?.Navigation;
                if (navigation != null && navigation.ModalStack.Count > 0)
                {
                    navigation.PopModalAsync();
                    return;
                }
            }
            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_paused) return;
            _paused = false;
            _application?.SendResume();
        }

        protected override void OnNewIntent(Intent intent) => base.OnNewIntent(intent);

        /// <summary>
        /// Only calls the base in this stub. Xamarin.Forms' FormsAppCompatActivity also hands the
        /// result to callbacks registered with ActivityResultCallbackRegistry.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) => base.OnActivityResult(requestCode, resultCode, data);
    }
}
