// Stand-in for Xamarin.Forms: effects, routing effects and their export attributes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResolutionGroupNameAttribute : Attribute
    {
        public ResolutionGroupNameAttribute(string name) { ShortName = name; }
        internal string ShortName { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportEffectAttribute : Attribute
    {
        public ExportEffectAttribute(Type effectType, string uniqueName)
        {
            if (uniqueName.Contains(".")) throw new ArgumentException("uniqueName must not contain a .");
            Type = effectType;
            Id = uniqueName;
        }
        internal string Id { get; }
        internal Type Type { get; }
    }

    public abstract class Effect
    {
        internal Effect() { }

        public Element Element { get; internal set; }
        public bool IsAttached { get; private set; }
        public string ResolveId { get; internal set; }

        protected abstract void OnAttached();
        protected abstract void OnDetached();

        // Called by the platform when the effect's element gets / loses its native view.
        public virtual void SendAttached()
        {
            if (IsAttached) return;
            OnAttached();
            IsAttached = true;
        }

        public virtual void SendDetached()
        {
            if (!IsAttached) return;
            OnDetached();
            IsAttached = false;
        }

        public virtual void SendOnElementPropertyChanged(PropertyChangedEventArgs args) { }

        static Dictionary<string, Type> s_registry;

        // Finds the effect exported as "<ResolutionGroupName>.<uniqueName>" in the loaded assemblies.
        public static Effect Resolve(string name)
        {
            if (s_registry == null || !s_registry.ContainsKey(name)) s_registry = Scan();
            Effect result = s_registry.TryGetValue(name, out var type) ? (Effect)Activator.CreateInstance(type) : new NullEffect();
            result.ResolveId = name;
            return result;
        }

        static Dictionary<string, Type> Scan()
        {
            var map = new Dictionary<string, Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                object[] exports, groups;
                try
                {
                    exports = asm.GetCustomAttributes(typeof(ExportEffectAttribute), false);
                    groups = asm.GetCustomAttributes(typeof(ResolutionGroupNameAttribute), false);
                }
                catch (Exception) { continue; }
                if (exports.Length == 0) continue;
                var group = groups.OfType<ResolutionGroupNameAttribute>().FirstOrDefault()?.ShortName ?? "Xamarin";
                foreach (ExportEffectAttribute ex in exports) map[group + "." + ex.Id] = ex.Type;
            }
            return map;
        }
    }

    internal sealed class NullEffect : Effect
    {
        protected override void OnAttached() { }
        protected override void OnDetached() { }
    }

    public class RoutingEffect : Effect
    {
        Effect _inner;
        readonly string _effectId;

        protected RoutingEffect(string effectId) { _effectId = effectId; ResolveId = effectId; }

        // The platform effect this one routes to, resolved by its id.
        public Effect Inner => _inner ?? (_inner = Resolve(_effectId));

        protected override void OnAttached() { }
        protected override void OnDetached() { }

        public override void SendAttached() { Inner.Element = Element; Inner.SendAttached(); base.SendAttached(); }
        public override void SendDetached() { Inner.SendDetached(); base.SendDetached(); }
        public override void SendOnElementPropertyChanged(PropertyChangedEventArgs args) => Inner.SendOnElementPropertyChanged(args);
    }

    public abstract class PlatformEffect<TContainer, TControl> : Effect where TContainer : class where TControl : class
    {
        public TContainer Container { get; set; }
        public TControl Control { get; set; }

        protected virtual void OnElementPropertyChanged(PropertyChangedEventArgs args) { }

        public override void SendOnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            if (IsAttached) OnElementPropertyChanged(args);
        }
    }
}
