// Stand-in for Xamarin.Forms: styles, setters and resource dictionaries, applied by implicit type, StyleClass and Style.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public const string StyleClassPrefix = "Xamarin.Forms.StyleClass.";

        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public bool ApplyToDerivedTypes { get; set; }
        /// <summary>
        /// BasedOn is an unchecked auto-property in this stub, so any style is accepted.
        /// Xamarin.Forms throws ArgumentException when the base style's TargetType is not
        /// assignable from this style's TargetType.
        /// </summary>
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<Behavior> Behaviors { get; } = new List<Behavior>();

        internal bool CanBeAppliedTo(Type targetType)
        {
            if (TargetType == targetType) return true;
            if (!ApplyToDerivedTypes) return false;
            return TargetType.IsAssignableFrom(targetType);
        }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();

        public ResourceDictionary()
        {
            _merged.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (ResourceDictionary d in e.OldItems) d.ValuesChanged -= OnMergedChanged;
                if (e.NewItems != null) foreach (ResourceDictionary d in e.NewItems) d.ValuesChanged += OnMergedChanged;
                Changed();
            };
        }

        internal event EventHandler ValuesChanged;

        void OnMergedChanged(object sender, EventArgs e) => Changed();
        void Changed() => ValuesChanged?.Invoke(this, EventArgs.Empty);

        public ICollection<ResourceDictionary> MergedDictionaries => _merged;
        /// <summary>
        /// Source is a plain property in this stub: setting it loads nothing and never throws. In
        /// Xamarin.Forms, setting Source from code throws InvalidOperationException, because Source
        /// can only be set from XAML.
        /// </summary>
        public Uri Source { get; set; }

        public void Add(string key, object value)
        {
            if (_inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            _inner.Add(key, value);
            Changed();
        }

        public void Add(Style style)
        {
            if (string.IsNullOrEmpty(style.Class)) { Add(style.TargetType.FullName, style); return; }
            var key = Style.StyleClassPrefix + style.Class;
            if (!_inner.TryGetValue(key, out var existing) || !(existing is IList<Style> classes)) classes = new List<Style>();
            classes.Add(style);
            this[key] = classes;
        }

        public void Add(ResourceDictionary mergedResourceDictionary) => _merged.Add(mergedResourceDictionary);

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out var value)) return value;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set
            {
                _inner[index] = value;
                Changed();
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            if (_inner.TryGetValue(key, out value)) return true;
            foreach (var d in _merged.Reverse()) if (d != null && d.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public bool ContainsKey(string key) => _inner.ContainsKey(key);

        public bool Remove(string key)
        {
            if (!_inner.Remove(key)) return false;
            Changed();
            return true;
        }

        public void Clear()
        {
            _inner.Clear();
            Changed();
        }

        public ICollection<string> Keys => _inner.Keys;
        public ICollection<object> Values => _inner.Values;
        public int Count => _inner.Count;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        /// <summary>
        /// This stub removes the entry by its key alone, whatever value it holds. Xamarin.Forms,
        /// like the ICollection contract, removes the entry only when both its key and its value
        /// match.
        /// </summary>
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // Applies to an element, in order, its implicit style (by type), its class styles (by StyleClass) and its own Style.
    // Values from styles give way to values set directly or by bindings; properties no longer styled return to their defaults.
    internal static class StyleEngine
    {
        static readonly ConditionalWeakTable<BindableObject, HashSet<BindableProperty>> s_styled = new ConditionalWeakTable<BindableObject, HashSet<BindableProperty>>();

        public static void Apply(NavigableElement element)
        {
            var type = element.GetType();
            Style implicitStyle = null;
            for (var t = type; t != null && typeof(NavigableElement).IsAssignableFrom(t); t = t.BaseType)
            {
                if (element.TryGetResource(t.FullName, out var v) && v is Style s && s.TargetType.IsAssignableFrom(type) && (t == type || s.ApplyToDerivedTypes))
                {
                    implicitStyle = s;
                    break;
                }
            }
            var classStyles = new List<Style>();
            foreach (var cls in element.StyleClass ?? Enumerable.Empty<string>())
            {
                if (cls == null || !element.TryGetResource(Style.StyleClassPrefix + cls, out var v) || !(v is IList<Style> list)) continue;
                var s = list.FirstOrDefault(x => x.CanBeAppliedTo(type));
                if (s != null) classStyles.Add(s);
            }
            Apply(element, implicitStyle, classStyles, element.Style);
        }

        public static void Apply(BindableObject target, Style implicitStyle, IList<Style> classStyles, Style style)
        {
            var chain = new List<Style>();
            AddChain(target, implicitStyle, chain);
            if (classStyles != null) foreach (var s in classStyles) AddChain(target, s, chain);
            AddChain(target, style, chain);

            var applied = new HashSet<BindableProperty>();
            foreach (var s in chain)
            {
                foreach (var setter in s.Setters.ToList())
                {
                    if (setter?.Property == null) continue;
                    if (setter.Value is BindingBase binding)
                    {
                        if (target.GetBinding(setter.Property) == null || applied.Contains(setter.Property)) target.SetBinding(setter.Property, binding);
                    }
                    else target.SetValueCore(setter.Property, setter.Value, ValueOrigin.Style);
                    applied.Add(setter.Property);
                }
            }

            var previous = s_styled.GetValue(target, _ => new HashSet<BindableProperty>());
            foreach (var p in previous.Except(applied).ToList()) target.ClearValueCore(p, true);
            previous.Clear();
            previous.UnionWith(applied);
        }

        static void AddChain(BindableObject target, Style style, List<Style> chain)
        {
            if (style == null) return;
            var based = style.BasedOn;
            if (based == null && style.BaseResourceKey != null && target is Element e && e.TryGetResource(style.BaseResourceKey, out var v)) based = v as Style;
            if (based != null && based != style && !chain.Contains(based)) AddChain(target, based, chain);
            chain.Add(style);
        }
    }
}
