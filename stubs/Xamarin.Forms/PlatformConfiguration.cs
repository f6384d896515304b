// Stand-in for Xamarin.Forms: platform specifics (On<T>()), kept as attached values on the element for the platform to read.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }

    public interface IConfigElement<out T> where T : Element
    {
        T Element { get; }
    }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> : IConfigElement<TElement>
        where TPlatform : IConfigPlatform where TElement : Element { }

    public interface IElementConfiguration<out TElement> where TElement : Element
    {
        IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
    }

    // One configuration object per platform for an element.
    public class PlatformConfigurationRegistry<TElement> : IElementConfiguration<TElement> where TElement : Element
    {
        readonly TElement _element;
        readonly Dictionary<Type, object> _platformSpecifics = new Dictionary<Type, object>();

        internal PlatformConfigurationRegistry(TElement element) { _element = element; }

        public IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform
        {
            if (!_platformSpecifics.TryGetValue(typeof(T), out var config))
                _platformSpecifics[typeof(T)] = config = new Configuration<T>(_element);
            return (IPlatformElementConfiguration<T, TElement>)config;
        }

        sealed class Configuration<TPlatform> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform
        {
            public Configuration(TElement element) { Element = element; }
            public TElement Element { get; }
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class Android : IConfigPlatform { }
    public sealed class iOS : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Xamarin.Forms.Page;

    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.Create("UseSafeArea", typeof(bool), typeof(Page), false);
        // Set by an iOS platform from the device's notch and bars; elsewhere there is nothing to keep clear of.
        public static readonly BindableProperty SafeAreaInsetsProperty = BindableProperty.Create("SafeAreaInsets", typeof(Thickness), typeof(Page), default(Thickness));

        public static bool GetUseSafeArea(BindableObject element) => (bool)element.GetValue(UseSafeAreaProperty);
        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
        public static bool UsingSafeArea(this IPlatformElementConfiguration<iOS, FormsElement> config) => GetUseSafeArea(config.Element);

        public static IPlatformElementConfiguration<iOS, FormsElement> SetUseSafeArea(this IPlatformElementConfiguration<iOS, FormsElement> config, bool value)
        {
            SetUseSafeArea(config.Element, value);
            return config;
        }

        public static Thickness GetSafeAreaInsets(BindableObject element) => (Thickness)element.GetValue(SafeAreaInsetsProperty);
        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOS, FormsElement> config) => GetSafeAreaInsets(config.Element);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    using FormsElement = Xamarin.Forms.ListView;

    public static class ListView
    {
        public static readonly BindableProperty IsFastScrollEnabledProperty = BindableProperty.Create("IsFastScrollEnabled", typeof(bool), typeof(ListView), false);

        public static bool GetIsFastScrollEnabled(BindableObject element) => (bool)element.GetValue(IsFastScrollEnabledProperty);
        public static void SetIsFastScrollEnabled(BindableObject element, bool value) => element.SetValue(IsFastScrollEnabledProperty, value);
        public static bool IsFastScrollEnabled(this IPlatformElementConfiguration<Android, FormsElement> config) => GetIsFastScrollEnabled(config.Element);

        public static IPlatformElementConfiguration<Android, FormsElement> SetIsFastScrollEnabled(this IPlatformElementConfiguration<Android, FormsElement> config, bool value)
        {
            SetIsFastScrollEnabled(config.Element, value);
            return config;
        }
    }
}
