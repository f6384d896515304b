// Stand-in for Xamarin.Forms: the element tree (parents, logical children, descendants, resources, dynamic resources).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element ?? throw new ArgumentNullException(nameof(element)); }
        public Element Element { get; }
    }

    public interface IElementController
    {
        IReadOnlyList<Element> LogicalChildren { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }

    public abstract class Element : BindableObject, IElementController
    {
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);
        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element), null);

        readonly List<Element> _logicalChildren = new List<Element>();
        readonly Dictionary<BindableProperty, string> _dynamicResources = new Dictionary<BindableProperty, string>();
        Element _parent;
        string _styleId;
        ObservableCollection<Effect> _effects;

        public Guid Id { get; } = Guid.NewGuid();

        public string StyleId
        {
            get => _styleId;
            set
            {
                if (_styleId == value) return;
                OnPropertyChanging();
                _styleId = value;
                OnPropertyChanged();
            }
        }

        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        /// <summary>
        /// This setter accepts any number of assignments. Xamarin.Forms throws an
        /// InvalidOperationException when AutomationId is assigned while it already holds a
        /// non-null value.
        /// </summary>
        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;
        public event EventHandler<ElementEventArgs> DescendantAdded;
        public event EventHandler<ElementEventArgs> DescendantRemoved;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                OnPropertyChanging();
                _parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                RefreshResources();
                OnParentSet();
                OnPropertyChanged();
            }
        }

        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        public IList<Effect> Effects
        {
            get
            {
                if (_effects != null) return _effects;
                _effects = new ObservableCollection<Effect>();
                _effects.CollectionChanged += (s, e) =>
                {
                    if (e.OldItems != null) foreach (Effect fx in e.OldItems) { fx.SendDetached(); fx.Element = null; }
                    if (e.NewItems != null) foreach (Effect fx in e.NewItems) fx.Element = this;
                };
                return _effects;
            }
        }

        protected virtual void OnParentSet() { }

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
            OnDescendantAdded(child);
            foreach (var d in child.Descendants()) OnDescendantAdded(d);
        }

        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (child.Parent == this) child.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
            OnDescendantRemoved(child);
            foreach (var d in child.Descendants()) OnDescendantRemoved(d);
        }

        void OnDescendantAdded(Element child)
        {
            DescendantAdded?.Invoke(this, new ElementEventArgs(child));
            _parent?.OnDescendantAdded(child);
        }

        void OnDescendantRemoved(Element child)
        {
            DescendantRemoved?.Invoke(this, new ElementEventArgs(child));
            _parent?.OnDescendantRemoved(child);
        }

        // Containers keep their logical children through these; they set Parent and raise ChildAdded / DescendantAdded.
        internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null) return;
            _logicalChildren.Insert(Math.Max(0, Math.Min(index, _logicalChildren.Count)), child);
            OnChildAdded(child);
        }

        internal void AddLogicalChild(Element child) => InsertLogicalChild(_logicalChildren.Count, child);

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null) return;
            int index = _logicalChildren.IndexOf(child);
            if (index < 0) return;
            _logicalChildren.RemoveAt(index);
            OnChildRemoved(child, index);
        }

        internal void MoveLogicalChild(Element child, int newIndex)
        {
            if (!_logicalChildren.Remove(child)) return;
            _logicalChildren.Insert(Math.Max(0, Math.Min(newIndex, _logicalChildren.Count)), child);
        }

        public IEnumerable<Element> Descendants()
        {
            foreach (var child in _logicalChildren.ToList())
            {
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in _logicalChildren.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        // Resource lookup up the tree, then in the application's resources.
        internal virtual ResourceDictionary OwnResources => null;

        public bool TryGetResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var rd = e.OwnResources;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            var app = Application.Current;
            if (app != null && app.OwnResources != null && app.OwnResources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            lock (_dynamicResources) _dynamicResources[property] = key;
            ApplyDynamicResource(property, key);
        }

        void ApplyDynamicResource(BindableProperty property, string key)
        {
            if (TryGetResource(key, out var value)) SetValueCore(property, value, ValueOrigin.Dynamic);
        }

        internal override void ClearDynamicResource(BindableProperty property)
        {
            lock (_dynamicResources) _dynamicResources.Remove(property);
        }

        // Called when resources visible to this element may have changed: re-resolves dynamic resources and styles below.
        internal void RefreshResources()
        {
            List<KeyValuePair<BindableProperty, string>> dyn;
            lock (_dynamicResources) dyn = _dynamicResources.ToList();
            foreach (var kv in dyn) ApplyDynamicResource(kv.Key, kv.Value);
            OnResourcesRefreshed();
            foreach (var child in _logicalChildren.ToList()) child.RefreshResources();
        }

        internal virtual void OnResourcesRefreshed() { }
    }

    public class Behavior : BindableObject
    {
        internal Behavior() : this(typeof(BindableObject)) { }
        internal Behavior(Type associatedType) { AssociatedType = associatedType; }
        protected Type AssociatedType { get; }
        internal BindableObject AssociatedObject { get; private set; }

        internal void AttachTo(BindableObject bindable)
        {
            if (bindable == null) throw new ArgumentNullException(nameof(bindable));
            if (!AssociatedType.IsInstanceOfType(bindable)) throw new InvalidOperationException("bindable not an instance of AssociatedType");
            AssociatedObject = bindable;
            OnAttachedTo(bindable);
        }

        internal void DetachFrom(BindableObject bindable)
        {
            OnDetachingFrom(bindable);
            AssociatedObject = null;
        }

        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnDetachingFrom(T bindable) { }
    }
}
