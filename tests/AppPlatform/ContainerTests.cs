using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using App.Platform.Ioc;
using Xunit;

namespace Tests.AppPlatform
{
	public interface IGreeter
	{
	}

	public interface ITally
	{
	}

	public interface INeverRegistered
	{
	}

	public interface ISink
	{
	}

	/// <summary>
	/// BaseGreeter carries [Provides], so scanning this assembly maps IGreeter to it. OtherGreeter
	/// has none and is used only where a test registers it explicitly.
	/// </summary>
	[Provides(typeof(IGreeter))]
	public class BaseGreeter : IGreeter
	{
	}

	public class OtherGreeter : IGreeter
	{
	}

	/// <summary>
	/// Singleton = true makes the resolver hand out one Tally for every ITally request, as
	/// SingletonIsKept checks.
	/// </summary>
	[Provides(typeof(ITally), Singleton = true)]
	public class Tally : ITally
	{
	}

	public class FirstSink : ISink
	{
	}

	public class SecondSink : ISink
	{
	}

	public class GreeterPage
	{
		public GreeterPage()
		{
		}

		/// <summary>
		/// The resolver must pick this constructor over the parameterless one. It fills the
		/// IEnumerable from every collection registration, in the order they were registered.
		/// </summary>
		public GreeterPage(IGreeter greeter, IEnumerable<ISink> sinks)
		{
			Greeter = greeter;
			Sinks = sinks.ToList();
		}

		public IGreeter Greeter { get; }

		public List<ISink> Sinks { get; }
	}

	public class ContainerTests
	{
		private static readonly Assembly BaseAssembly = typeof(ContainerTests).Assembly;

		[Fact]
		public void ProvidedClassIsWhatAnInterfaceResolvesTo()
		{
			var container = new SimpleContainer();
			container.AutoregisterImplementations(new[] { BaseAssembly });
			var resolver = container.GetResolver();

			Assert.IsType<BaseGreeter>(resolver.Resolve<IGreeter>());
			// Without a singleton flag, each Resolve builds a new instance.
			Assert.NotSame(resolver.Resolve<IGreeter>(), resolver.Resolve<IGreeter>());
		}

		[Fact]
		public void LaterAssemblyOverridesEarlierOne()
		{
			var appAssembly = AppAssemblyOverridingGreeter();

			var appLast = new Container();
			// The same two assemblies are scanned in opposite orders. A later [Provides] for the
			// same interface replaces an earlier one, so order alone decides which greeter wins.
			appLast.AutoregisterImplementations(new[] { BaseAssembly, appAssembly });
			var baseLast = new Container();
			baseLast.AutoregisterImplementations(new[] { appAssembly, BaseAssembly });

			Assert.Equal("AppGreeter", appLast.GetResolver().Resolve<IGreeter>().GetType().Name);
			Assert.IsType<BaseGreeter>(baseLast.GetResolver().Resolve<IGreeter>());
		}

		[Fact]
		public void LaterRegistrationReplacesEarlierOne()
		{
			var container = new SimpleContainer();
			// The resolver is taken before anything is registered, and it still sees the later
			// registrations.
			var resolver = container.GetResolver();

			container.AutoregisterImplementations(new[] { BaseAssembly });
			container.Register<IGreeter, OtherGreeter>();
			Assert.IsType<OtherGreeter>(resolver.Resolve<IGreeter>());

			var instance = new BaseGreeter();
			container.Register<IGreeter>(instance);
			Assert.Same(instance, resolver.Resolve<IGreeter>());
		}

		[Fact]
		public void SingletonIsKept()
		{
			var container = new SimpleContainer();
			container.AutoregisterImplementations(new[] { BaseAssembly });
			container.RegisterSingle<IGreeter, OtherGreeter>();
			var resolver = container.GetResolver();

			Assert.Same(resolver.Resolve<ITally>(), resolver.Resolve<ITally>());
			Assert.Same(resolver.Resolve<IGreeter>(), resolver.Resolve<IGreeter>());
		}

		[Fact]
		public void UnregisteredInterfaceFailsClearly()
		{
			var resolver = new SimpleContainer().GetResolver();

			Assert.False(resolver.IsRegistered<INeverRegistered>());
			var error = Assert.Throws<ResolutionException>(() => resolver.Resolve<INeverRegistered>());
			Assert.Contains(nameof(INeverRegistered), error.Message);
		}

		[Fact]
		public void UnregisteredClassIsBuiltFromRegisteredDependencies()
		{
			var container = new SimpleContainer();
			container.Register<IGreeter, OtherGreeter>();
			container.RegisterCollection<ISink, FirstSink>();
			container.RegisterCollection<ISink, SecondSink>();

			var page = container.GetResolver().Resolve<GreeterPage>();

			Assert.IsType<OtherGreeter>(page.Greeter);
			Assert.Equal(new[] { typeof(FirstSink), typeof(SecondSink) }, page.Sinks.Select(sink => sink.GetType()));
		}

		private static Assembly AppAssemblyOverridingGreeter()
		{
			// A second [Provides(IGreeter)] class in this assembly would make BaseAssembly provide
			// two greeters. Building AppGreeter at run time keeps it in an assembly of its own.
			var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Member.App.Overrides"), AssemblyBuilderAccess.Run);
			var type = assembly.DefineDynamicModule("Member.App.Overrides")
				.DefineType("AppGreeter", TypeAttributes.Public | TypeAttributes.Class, typeof(BaseGreeter));

			// The container needs a public parameterless constructor to build AppGreeter.
			type.DefineDefaultConstructor(MethodAttributes.Public);
			type.SetCustomAttribute(new CustomAttributeBuilder(
				typeof(ProvidesAttribute).GetConstructor(new[] { typeof(Type) }),
				new object[] { typeof(IGreeter) }));
			// Types of a dynamic assembly exist only once created, so this must run before the
			// assembly is scanned.
			type.CreateType();

			return assembly;
		}
	}
}
