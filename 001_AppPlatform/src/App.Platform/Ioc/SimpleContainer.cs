/*
 * Keeps registrations and builds instances by calling public constructors, resolving each
 * parameter in turn through Resolve. Single registrations sit in one map and collection entries in
 * per-type lists, both guarded by one lock; instances are built outside that lock. A per-thread
 * set of types under construction turns a constructor cycle into a ResolutionException instead of
 * endless recursion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using App.Platform.Ioc.Contracts;
using App.Platform.Ioc.SimpleDI;

namespace App.Platform.Ioc
{
	/// <summary>
	/// A small dependency container. A type resolves to its latest registration; an unregistered
	/// concrete class is constructed, its constructor parameters resolved from the container; an
	/// unregistered interface or abstract class fails with a <see cref="ResolutionException"/>.
	/// </summary>
	public class SimpleContainer : IDependencyContainer
	{
		private readonly object sync = new object();
		/// <summary>
		/// One registration per type; writing again replaces it, so the last Register,
		/// RegisterSingle or Provides class for a type wins.
		/// </summary>
		private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();
		/// <summary>
		/// Every RegisterCollection entry per type, in call order; duplicates are kept, so
		/// registering one class twice yields two instances.
		/// </summary>
		private readonly Dictionary<Type, List<Registration>> collections = new Dictionary<Type, List<Registration>>();
		private readonly IResolver resolver;

		/// <summary>
		/// Per thread, so two threads building the same type at once are not taken for a cycle. It
		/// starts null on every thread, hence the ??= in Construct.
		/// </summary>
		[ThreadStatic]
		private static HashSet<Type> underConstruction;

		public SimpleContainer()
		{
			resolver = new SimpleResolver(this);

			// Constructors can take the container or its resolver as a parameter and receive these
			// exact objects.
			Register<IDependencyContainer>(this);
			Register<IResolver>(resolver);
		}

		public IDependencyContainer Register<TFrom, TTo>() where TTo : TFrom
		{
			return Register(typeof(TFrom), typeof(TTo));
		}

		/// <remarks>A null instance leaves the current registration in place.</remarks>
		public IDependencyContainer Register<T>(T instance)
		{
			if (instance != null)
			{
				Add(typeof(T), Registration.ForInstance(instance));
			}

			return this;
		}

		public IDependencyContainer Register(Type from, Type to)
		{
			Add(from, Registration.ForType(Check(from, to), false));
			return this;
		}

		public IDependencyContainer RegisterSingle<TFrom, TTo>() where TTo : TFrom
		{
			return RegisterSingle(typeof(TFrom), typeof(TTo));
		}

		public IDependencyContainer RegisterSingle<T>(T instance)
		{
			return Register(instance);
		}

		public IDependencyContainer RegisterSingle(Type from, Type to)
		{
			Add(from, Registration.ForType(Check(from, to), true));
			return this;
		}

		public IDependencyContainer RegisterCollection<TFrom, TTo>() where TTo : TFrom
		{
			var registration = Registration.ForType(Check(typeof(TFrom), typeof(TTo)), false);

			lock (sync)
			{
				if (!collections.TryGetValue(typeof(TFrom), out var list))
				{
					list = new List<Registration>();
					collections[typeof(TFrom)] = list;
				}

				list.Add(registration);
			}

			return this;
		}

		public IDependencyContainer AutoregisterImplementations(IEnumerable<Assembly> assemblies)
		{
			if (assemblies == null)
			{
				return this;
			}

			// Null entries are skipped and a repeated assembly is scanned once. Otherwise the
			// given order holds, so a later assembly's class wins for the same provided type.
			foreach (var assembly in assemblies.Where(assembly => assembly != null).Distinct())
			{
				// Shallow classes are registered first: a base of depth 1 goes in before its
				// subclass of depth 2. When both provide one type, the subclass's later entry is
				// kept. Equal depths are ordered by ordinal full name, so the winner is fixed.
				var providers = LoadableTypes(assembly)
					.Where(type => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters)
					.OrderBy(InheritanceDepth)
					.ThenBy(type => type.FullName, StringComparer.Ordinal);

				foreach (var type in providers)
				{
					foreach (var provides in type.GetCustomAttributes<ProvidesAttribute>(false))
					{
						// Attributes are read without inheritance, so a subclass provides only
						// what it declares itself; Check throws if the marked class does not fit
						// the declared type.
						Add(provides.Type, Registration.ForType(Check(provides.Type, type), provides.Singleton));
					}
				}
			}

			return this;
		}

		public IResolver GetResolver()
		{
			return resolver;
		}

		public object Resolve(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}

			var registration = Find(type);

			if (registration != null)
			{
				return registration.GetInstance(this);
			}

			// An unregistered IEnumerable<T> becomes a T[] of every registered T, empty when there
			// are none.
			if (TryGetEnumerableItemType(type, out var itemType))
			{
				return ResolveArray(itemType);
			}

			// Only concrete closed classes other than string, arrays and delegates get here;
			// structs and primitives fall through to the exception.
			if (IsConstructible(type))
			{
				return Construct(type);
			}

			throw new ResolutionException(type, $"Nothing is registered for {Describe(type)} {type.FullName}: "
				+ $"register an implementation or mark one with [Provides(typeof({type.Name}))].");
		}

		public IEnumerable<object> ResolveAll(Type type)
		{
			List<Registration> found;

			lock (sync)
			{
				// The list is copied under the lock and the instances are built after it is
				// released, so other threads can register or resolve while constructors run.
				found = collections.TryGetValue(type, out var list) ? list.ToList() : new List<Registration>();

				// The single registration goes last: collection entries A and B plus single
				// registration C give A, B, C.
				if (registrations.TryGetValue(type, out var single))
				{
					found.Add(single);
				}
			}

			return found.Select(registration => registration.GetInstance(this)).ToList();
		}

		public bool IsRegistered(Type type)
		{
			lock (sync)
			{
				return registrations.ContainsKey(type)
					|| (collections.TryGetValue(type, out var list) && list.Count > 0);
			}
		}

		private void Add(Type type, Registration registration)
		{
			lock (sync)
			{
				registrations[type] = registration;
			}
		}

		private Registration Find(Type type)
		{
			lock (sync)
			{
				if (registrations.TryGetValue(type, out var registration))
				{
					return registration;
				}

				// With no single registration, Resolve hands out the most recent collection entry.
				if (collections.TryGetValue(type, out var list) && list.Count > 0)
				{
					return list[list.Count - 1];
				}

				return null;
			}
		}

		private object Construct(Type type)
		{
			var constructing = underConstruction ??= new HashSet<Type>();

			// Add fails when the type is already being built on this thread: if A needs B and B's
			// constructor needs A, the second visit to A ends here.
			if (!constructing.Add(type))
			{
				throw new ResolutionException(type, $"{type.FullName} depends on itself through its constructor parameters.");
			}

			try
			{
				var constructor = ChooseConstructor(type);
				var arguments = constructor.GetParameters().Select(ResolveParameter).ToArray();

				return constructor.Invoke(arguments);
			}
			catch (TargetInvocationException exception) when (exception.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
				// Never reached, since Throw does not return, but the catch block must still end
				// in a throw.
				throw;
			}
			finally
			{
				// Removed even after a failure, so a later resolution of the same type on this
				// thread is not reported as a cycle.
				constructing.Remove(type);
			}
		}

		private ConstructorInfo ChooseConstructor(Type type)
		{
			// For a class with constructors of 2 and 0 parameters, the 2-parameter one is used
			// when every parameter is injectable, and the parameterless one otherwise.
			var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
				.OrderByDescending(constructor => constructor.GetParameters().Length)
				.ToList();

			if (constructors.Count == 0)
			{
				throw new ResolutionException(type, $"{type.FullName} has no public constructor to resolve it with.");
			}

			// The widest constructor whose parameters all come from the container; failing that the
			// narrowest one, its unregistered class parameters constructed in turn.
			return constructors.FirstOrDefault(constructor => constructor.GetParameters().All(CanInject))
				?? constructors[constructors.Count - 1];
		}

		/// <summary>
		/// An unregistered concrete class parameter does not count here, even though Resolve could
		/// build it. An IEnumerable&lt;T&gt; always counts, since it resolves, possibly to an empty
		/// array.
		/// </summary>
		private bool CanInject(ParameterInfo parameter)
		{
			return parameter.HasDefaultValue
				|| IsRegistered(parameter.ParameterType)
				|| TryGetEnumerableItemType(parameter.ParameterType, out _);
		}

		private object ResolveParameter(ParameterInfo parameter)
		{
			// A registration takes precedence over the default value; an unregistered parameter
			// without a default goes through Resolve and may be constructed or throw.
			if (parameter.HasDefaultValue && !IsRegistered(parameter.ParameterType))
			{
				return parameter.DefaultValue;
			}

			return Resolve(parameter.ParameterType);
		}

		private Array ResolveArray(Type itemType)
		{
			var instances = ResolveAll(itemType).ToList();
			var array = Array.CreateInstance(itemType, instances.Count);

			for (var i = 0; i < instances.Count; i++)
			{
				array.SetValue(instances[i], i);
			}

			return array;
		}

		private static bool TryGetEnumerableItemType(Type type, out Type itemType)
		{
			itemType = null;

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
			{
				itemType = type.GetGenericArguments()[0];
			}

			return itemType != null;
		}

		private static bool IsConstructible(Type type)
		{
			return type.IsClass
				&& !type.IsAbstract
				&& !type.ContainsGenericParameters
				&& !type.IsArray
				&& type != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(type);
		}

		private static Type Check(Type from, Type to)
		{
			if (from == null || to == null)
			{
				throw new ArgumentNullException(from == null ? nameof(from) : nameof(to));
			}

			if (!from.IsAssignableFrom(to) || !IsConstructible(to))
			{
				throw new ResolutionException(from, $"{to.FullName} cannot be registered for {from.FullName}: "
					+ "it must be a concrete class assignable to it.");
			}

			return to;
		}

		private static string Describe(Type type)
		{
			if (type.IsInterface)
			{
				return "interface";
			}

			return type.IsAbstract ? "abstract class" : "type";
		}

		private static int InheritanceDepth(Type type)
		{
			var depth = 0;

			for (var current = type.BaseType; current != null; current = current.BaseType)
			{
				depth++;
			}

			return depth;
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException exception)
			{
				return exception.Types.Where(type => type != null);
			}
		}

		private sealed class Registration
		{
			private readonly object sync = new object();
			private readonly Type implementation;
			private readonly bool singleton;
			/// <summary>
			/// Read and set under sync in GetInstance, so a lazily built singleton is constructed
			/// once even when two threads first resolve it together.
			/// </summary>
			private object instance;
			private bool created;

			private Registration(Type implementation, bool singleton, object instance, bool created)
			{
				this.implementation = implementation;
				this.singleton = singleton;
				this.instance = instance;
				this.created = created;
			}

			public static Registration ForType(Type implementation, bool singleton)
			{
				return new Registration(implementation, singleton, null, false);
			}

			public static Registration ForInstance(object instance)
			{
				return new Registration(instance.GetType(), true, instance, true);
			}

			public object GetInstance(SimpleContainer container)
			{
				if (!singleton)
				{
					return container.Construct(implementation);
				}

				lock (sync)
				{
					if (!created)
					{
						instance = container.Construct(implementation);
						created = true;
					}

					return instance;
				}
			}
		}
	}
}
