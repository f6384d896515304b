// Stand-in for Xamarin.Forms.Platform.Android's Forms class and Xamarin.Forms' renderer export attributes.
using System;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    // Names the renderer the platform uses for a Forms element type (and its subclasses without their own).
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        // As in Xamarin.Forms, the first argument is the element type and the second its renderer.
        public ExportRendererAttribute(Type handler, Type target) { ElementType = handler; RendererType = target; }
        public Type ElementType { get; }
        public Type RendererType { get; }
    }

    // Names the renderer the platform uses for a cell type.
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : Attribute
    {
        // As in Xamarin.Forms, the first argument is the element type and the second its renderer.
        public ExportCellAttribute(Type handler, Type target) { ElementType = handler; RendererType = target; }
        public Type ElementType { get; }
        public Type RendererType { get; }
    }

    public class ViewInitializedEventArgs : EventArgs
    {
        public ViewInitializedEventArgs(VisualElement view, Android.Views.View nativeView) { View = view; NativeView = nativeView; }
        public VisualElement View { get; }
        public Android.Views.View NativeView { get; }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        // The activity Forms was initialised with.
        public static Context Context { get; private set; }

        // Raised when a renderer has made the native view of an element.
        public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity ?? throw new ArgumentNullException(nameof(activity));
            Device.RuntimePlatform = Device.Android;
            Device.MainThread = Looper.MainLooper?.Context;
            IsInitialized = true;
        }

        internal static void SendViewInitialized(VisualElement element, Android.Views.View nativeView) =>
            ViewInitialized?.Invoke(element, new ViewInitializedEventArgs(element, nativeView));
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    using global::Android.App;

    // Connects Forms' app links to the activity that receives them.
    public static class AndroidAppLinks
    {
        public static bool IsInitialized { get; private set; }
        public static Activity Activity { get; private set; }

        public static void Init(Activity activity)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            IsInitialized = true;
        }
    }
}
