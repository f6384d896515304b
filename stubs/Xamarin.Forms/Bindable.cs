// Stand-in for Xamarin.Forms: headless bindable objects and bindable properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

        public static readonly object UnsetValue = new object();

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; }
        internal bool IsAttached { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isReadOnly, bool isAttached)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
            if (returnType == null) throw new ArgumentNullException(nameof(returnType));
            if (defaultBindingMode == BindingMode.Default) defaultBindingMode = BindingMode.OneWay;
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultBindingMode = defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsReadOnly = isReadOnly;
            IsAttached = isAttached;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !TryConvert(ref defaultValue))
                throw new ArgumentException($"Default value did not match return type for property {propertyName}", nameof(defaultValue));
            DefaultValue = defaultValue;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true);

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));

        public static BindablePropertyKey CreateAttachedReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, true));

        internal bool TryConvert(ref object value) => ValueConversion.TryConvert(ref value, ReturnType);

        public override string ToString() => $"{DeclaringType?.Name}.{PropertyName}";
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property) { BindableProperty = property; }
        public BindableProperty BindableProperty { get; }
    }

    // Converts values the way bindable properties accept them: assignable, implicit operators, enums, primitives.
    internal static class ValueConversion
    {
        public static bool TryConvert(ref object value, Type type)
        {
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) return true;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var source = value.GetType();
            var op = FindImplicit(source, source, target) ?? FindImplicit(target, source, target);
            if (op != null) { value = op.Invoke(null, new[] { value }); return true; }
            try
            {
                // Xamarin.Forms has no enum case in its conversion, so a string or number set on
                // an enum property is rejected there but parsed or cast here; Enum.Parse ignores
                // case, and a name it cannot parse throws into the catch below and gives false.
                if (target.IsEnum)
                {
                    if (value is string s) { value = Enum.Parse(target, s, true); return true; }
                    if (value is IConvertible) { value = Enum.ToObject(target, value); return true; }
                    return false;
                }
                if (value is string text && target.GetCustomAttribute<TypeConverterAttribute>() is TypeConverterAttribute tca
                    && Type.GetType(tca.ConverterTypeName) is Type converterType && Activator.CreateInstance(converterType) is TypeConverter converter)
                {
                    value = converter.ConvertFromInvariantString(text);
                    return value != null && target.IsInstanceOfType(value);
                }
                // Any value becomes its invariant text here, so an int set on a string property is
                // stored as "5"; Xamarin.Forms does not convert to string this way.
                if (target == typeof(string)) { value = Convert.ToString(value, CultureInfo.InvariantCulture); return true; }
                // Looser than Xamarin.Forms, which changes primitives only along a fixed table of
                // widening pairs such as int to long; here any IConvertible, a double or the
                // string "12" included, goes to any primitive, so 2.7 set on an int property is
                // stored rounded as 3, and a value Convert cannot change throws into the catch
                // below and gives false.
                if ((target.IsPrimitive || target == typeof(decimal)) && value is IConvertible)
                {
                    value = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        static MethodInfo FindImplicit(Type on, Type from, Type to)
            => on.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
    }

    internal enum ValueOrigin { Manual, Binding, Style, Inherited, Dynamic }

    internal sealed class BindableContext
    {
        public object Value;
        public bool IsSet;
        public bool DefaultCreated;
        public ValueOrigin Origin;
        public BindingBase Binding;
        public BindingExpression Expression;
        public bool IsBeingSet;
        public Queue<(object Value, ValueOrigin Origin)> DelayedSetters;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.OnBindingContextPropertyChanged());

        readonly Dictionary<BindableProperty, BindableContext> _contexts = new Dictionary<BindableProperty, BindableContext>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        internal BindableContext GetContext(BindableProperty property, bool create)
        {
            lock (_contexts)
            {
                if (!_contexts.TryGetValue(property, out var ctx) && create)
                    _contexts[property] = ctx = new BindableContext();
                return ctx;
            }
        }

        internal List<KeyValuePair<BindableProperty, BindableContext>> Contexts()
        {
            lock (_contexts) return _contexts.ToList();
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            var ctx = GetContext(property, false);
            if (ctx != null && (ctx.IsSet || ctx.DefaultCreated)) return ctx.Value;
            if (property.DefaultValueCreator == null) return property.DefaultValue;
            ctx = GetContext(property, true);
            ctx.Value = property.DefaultValueCreator(this);
            ctx.DefaultCreated = true;
            return ctx.Value;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetValueCore(property, value, ValueOrigin.Manual);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null) throw new ArgumentNullException(nameof(propertyKey));
            SetValueCore(propertyKey.BindableProperty, value, ValueOrigin.Manual);
        }

        internal void SetValueCore(BindableProperty property, object value, ValueOrigin origin)
        {
            // A value that cannot be converted is dropped with no trace and no change events;
            // Xamarin.Forms drops it too but writes a warning to its log.
            if (!property.TryConvert(ref value)) return;
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);

            var ctx = GetContext(property, true);
            if (origin == ValueOrigin.Style && ctx.IsSet && ctx.Origin != ValueOrigin.Style) return;
            if (origin == ValueOrigin.Manual)
            {
                var mode = ctx.Binding == null ? BindingMode.Default : EffectiveMode(ctx.Binding, property);
                if (ctx.Binding != null && (mode == BindingMode.OneWay || mode == BindingMode.OneTime)) RemoveBinding(property);
                ClearDynamicResource(property);
            }

            // As Xamarin.Forms does: a value set from a change callback of the same property waits until the current set is done.
            if (ctx.IsBeingSet)
            {
                (ctx.DelayedSetters ??= new Queue<(object, ValueOrigin)>()).Enqueue((value, origin));
                return;
            }
            ctx.IsBeingSet = true;
            try
            {
                SetValueActual(property, ctx, value, origin);
                while (ctx.DelayedSetters?.Count > 0)
                {
                    var delayed = ctx.DelayedSetters.Dequeue();
                    SetValueActual(property, ctx, delayed.Value, delayed.Origin);
                }
            }
            finally
            {
                ctx.DelayedSetters = null;
                ctx.IsBeingSet = false;
            }
        }

        void SetValueActual(BindableProperty property, BindableContext ctx, object value, ValueOrigin origin)
        {
            var old = GetValue(property);
            bool same = Equals(old, value);
            if (!same)
            {
                property.PropertyChanging?.Invoke(this, old, value);
                OnPropertyChanging(property.PropertyName);
            }
            ctx.Value = value;
            ctx.IsSet = true;
            ctx.Origin = origin;
            if (!same)
            {
                if (origin != ValueOrigin.Binding) ctx.Expression?.PushToSource(value);
                OnPropertyChanged(property.PropertyName);
                property.PropertyChanged?.Invoke(this, old, value);
            }
        }

        public void ClearValue(BindableProperty property)
        {
            // With a null property this dereferences it and throws NullReferenceException, where
            // Xamarin.Forms checks first and throws ArgumentNullException.
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            ClearValueCore(property, false);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValueCore(propertyKey.BindableProperty, false);

        internal void ClearValueCore(BindableProperty property, bool onlyStyle)
        {
            var ctx = GetContext(property, false);
            if (ctx == null || !ctx.IsSet) return;
            if (onlyStyle && ctx.Origin != ValueOrigin.Style) return;
            var old = ctx.Value;
            ctx.IsSet = false;
            ctx.DefaultCreated = false;
            var now = GetValue(property);
            if (Equals(old, now)) return;
            property.PropertyChanging?.Invoke(this, old, now);
            OnPropertyChanging(property.PropertyName);
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, now);
        }

        public bool IsSet(BindableProperty targetProperty)
        {
            var ctx = GetContext(targetProperty, false);
            return ctx != null && ctx.IsSet;
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var ctx = GetContext(targetProperty, true);
            ctx.Binding = binding;
            ctx.Expression = new BindingExpression(binding, this, targetProperty);
            ctx.Expression.Apply(BindingSourceContext(targetProperty));
        }

        public void RemoveBinding(BindableProperty property)
        {
            var ctx = GetContext(property, false);
            if (ctx?.Binding == null) return;
            ctx.Expression?.Unapply();
            ctx.Expression = null;
            ctx.Binding = null;
        }

        internal BindingBase GetBinding(BindableProperty property) => GetContext(property, false)?.Binding;

        internal static BindingMode EffectiveMode(BindingBase binding, BindableProperty property)
            => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        // A binding on BindingContext itself reads from the inherited context, every other one from BindingContext.
        object _inheritedContext;
        object BindingSourceContext(BindableProperty property) => property == BindingContextProperty ? _inheritedContext : BindingContext;

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null) return;
            bindable._inheritedContext = value;
            var ctx = bindable.GetContext(BindingContextProperty, false);
            if (ctx?.Expression != null) { ctx.Expression.Apply(value); return; }
            if (ctx != null && ctx.IsSet && ctx.Origin == ValueOrigin.Manual) return;
            bindable.SetValueCore(BindingContextProperty, value, ValueOrigin.Inherited);
        }

        protected void ApplyBindings()
        {
            foreach (var kv in Contexts())
                if (kv.Value.Expression != null && kv.Key != BindingContextProperty) kv.Value.Expression.Apply(BindingContext);
        }

        void OnBindingContextPropertyChanged()
        {
            ApplyBindings();
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() { }

        internal virtual void ClearDynamicResource(BindableProperty property) { }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public void UnapplyBindings()
        {
            foreach (var kv in Contexts()) kv.Value.Expression?.Unapply();
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }
}
