/*
 * Forwards each resolving call to the wrapped container and casts the result to the requested
 * type.
 */
using System;
using System.Collections.Generic;
using App.Platform.Ioc.Contracts;

namespace App.Platform.Ioc.SimpleDI
{
	/// <summary>The resolving view of a <see cref="SimpleContainer"/>, what <see cref="Resolver.SetResolver"/> takes.</summary>
	public class SimpleResolver : IResolver
	{
		private readonly SimpleContainer container;

		public SimpleResolver(SimpleContainer container)
		{
			this.container = container ?? throw new ArgumentNullException(nameof(container));
		}

		public T Resolve<T>()
		{
			return (T)container.Resolve(typeof(T));
		}

		public object Resolve(Type type)
		{
			return container.Resolve(type);
		}

		public IEnumerable<T> ResolveAll<T>()
		{
			// Being an iterator, this asks the container only when enumerated, and again on every
			// enumeration, so transient items are new objects each pass.
			foreach (var instance in container.ResolveAll(typeof(T)))
			{
				yield return (T)instance;
			}
		}

		public IEnumerable<object> ResolveAll(Type type)
		{
			return container.ResolveAll(type);
		}

		public bool IsRegistered<T>()
		{
			return container.IsRegistered(typeof(T));
		}

		public bool IsRegistered(Type type)
		{
			return container.IsRegistered(type);
		}
	}
}
