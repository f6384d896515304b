// Stand-in for Xamarin.Forms: bindings with dotted paths, converters, string formats and modes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding() { }

        /// <summary>
        /// A null or blank path is stored as given in this stub, and Parts then reads it as an
        /// empty path that binds to the source itself. Xamarin.Forms throws ArgumentNullException
        /// for a null path and ArgumentException for an empty or whitespace one.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        /// <summary>
        /// Path and the other binding properties can be changed in this stub while an expression
        /// built from the binding is applied. Xamarin.Forms throws InvalidOperationException when
        /// an applied binding is changed.
        /// </summary>
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
    }

    // One applied binding: follows the path on the source, listens for changes along it, and writes back for two-way modes.
    internal sealed class BindingExpression
    {
        readonly BindingBase _binding;
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _listeners = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object _context;
        bool _applied;

        public BindingExpression(BindingBase binding, BindableObject target, BindableProperty property)
        {
            _binding = binding;
            _target = target;
            _property = property;
        }

        Binding B => _binding as Binding;
        BindingMode Mode => BindableObject.EffectiveMode(_binding, _property);
        object Source => B?.Source ?? _context;

        string[] Parts()
        {
            var path = (B?.Path ?? "").Trim();
            if (path == "" || path == Binding.SelfPath) return new string[0];
            var parts = new List<string>();
            foreach (var raw in path.Split('.'))
            {
                var p = raw.Trim();
                int i;
                while ((i = p.IndexOf('[')) >= 0)
                {
                    if (i > 0) parts.Add(p.Substring(0, i));
                    int j = p.IndexOf(']', i);
                    parts.Add(p.Substring(i, j - i + 1));
                    p = p.Substring(j + 1);
                }
                if (p.Length > 0) parts.Add(p);
            }
            return parts.ToArray();
        }

        public void Apply(object context)
        {
            Unapply();
            _context = context;
            _applied = true;
            if (Mode == BindingMode.OneWayToSource) { PushToSource(_target.GetValue(_property)); Listen(false); return; }
            Update(Mode != BindingMode.OneTime);
        }

        public void Unapply()
        {
            foreach (var (src, handler) in _listeners) src.PropertyChanged -= handler;
            _listeners.Clear();
            _applied = false;
        }

        void Update(bool listen)
        {
            foreach (var (src, handler) in _listeners) src.PropertyChanged -= handler;
            _listeners.Clear();
            object value = Source;
            bool ok = value != null || Parts().Length == 0;
            foreach (var part in Parts())
            {
                if (value == null) { ok = false; break; }
                if (listen) Subscribe(value, part);
                if (!TryGet(value, part, out value)) { ok = false; break; }
            }
            if (!ok && Source == null && B?.Source == null) value = null;
            else if (!ok) value = _binding.FallbackValue;
            if (value == null && _binding.TargetNullValue != null) value = _binding.TargetNullValue;
            if (B?.Converter != null) value = B.Converter.Convert(value, _property.ReturnType, B.ConverterParameter, CultureInfo.CurrentUICulture);
            if (_binding.StringFormat != null && value != null) value = string.Format(_binding.StringFormat, value);
            if (value == BindableProperty.UnsetValue) value = _property.DefaultValue;
            if (!ValueConversion.TryConvert(ref value, _property.ReturnType)) value = _property.DefaultValue;
            _target.SetValueCore(_property, value, ValueOrigin.Binding);
        }

        void Listen(bool lastToo)
        {
            object value = Source;
            var parts = Parts();
            for (int i = 0; i < parts.Length && value != null; i++)
            {
                if (i == parts.Length - 1 && !lastToo) break;
                Subscribe(value, parts[i]);
                if (!TryGet(value, parts[i], out value)) break;
            }
        }

        void Subscribe(object obj, string part)
        {
            if (!(obj is INotifyPropertyChanged npc)) return;
            var name = part.StartsWith("[") ? "Item" : part;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (!_applied) return;
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == "Item" && e.PropertyName.StartsWith("Item[")))
                {
                    if (Mode == BindingMode.OneWayToSource) { Unapply(); _applied = true; Listen(false); PushToSource(_target.GetValue(_property)); }
                    else Update(true);
                }
            };
            npc.PropertyChanged += handler;
            _listeners.Add((npc, handler));
        }

        public void PushToSource(object value)
        {
            if (!_applied) return;
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) return;
            var parts = Parts();
            if (parts.Length == 0) return;
            object obj = Source;
            for (int i = 0; i < parts.Length - 1 && obj != null; i++)
                if (!TryGet(obj, parts[i], out obj)) return;
            if (obj == null) return;
            var last = parts[parts.Length - 1];
            // A path that ends in an indexer such as [2] is never written back in this stub, so
            // TwoWay and OneWayToSource bindings to an indexed item do nothing. Xamarin.Forms sets
            // such a value through the indexer's setter.
            if (last.StartsWith("[")) return;
            var prop = FindProperty(obj.GetType(), last);
            if (prop == null || !prop.CanWrite) return;
            if (B?.Converter != null) value = B.Converter.ConvertBack(value, prop.PropertyType, B.ConverterParameter, CultureInfo.CurrentUICulture);
            if (!ValueConversion.TryConvert(ref value, prop.PropertyType)) return;
            if (Equals(prop.GetValue(obj), value)) return;
            prop.SetValue(obj, value);
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return type.GetInterfaces().SelectMany(i => i.GetProperties()).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
        }

        static bool TryGet(object obj, string part, out object value)
        {
            value = null;
            var type = obj.GetType();
            if (part.StartsWith("["))
            {
                var index = part.Substring(1, part.Length - 2).Trim();
                if (obj is System.Collections.IList list && int.TryParse(index, out var n)) { if (n < 0 || n >= list.Count) return false; value = list[n]; return true; }
                foreach (var indexer in type.GetProperties().Where(p => p.GetIndexParameters().Length == 1))
                {
                    var pt = indexer.GetIndexParameters()[0].ParameterType;
                    object key = index;
                    if (!ValueConversion.TryConvert(ref key, pt)) continue;
                    try { value = indexer.GetValue(obj, new[] { key }); return true; } catch (Exception) { return false; }
                }
                return false;
            }
            if (obj is BindableObject bo)
            {
                var field = type.GetField(part + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (field?.GetValue(null) is BindableProperty bp && FindProperty(type, part) == null) { value = bo.GetValue(bp); return true; }
            }
            var prop = FindProperty(type, part);
            if (prop == null) return false;
            value = prop.GetValue(obj);
            return true;
        }
    }
}
