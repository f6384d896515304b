using System.Collections.Generic;
using System.Reflection;
using App.Platform.Ioc.Contracts;

namespace App.Platform.Ioc
{
	/// <summary>
	/// The write side of a container. A later registration for a type replaces the earlier one.
	/// </summary>
	public interface IDependencyContainer
	{
		/// <summary>A new <typeparamref name="TTo"/> each time <typeparamref name="TFrom"/> is resolved.</summary>
		IDependencyContainer Register<TFrom, TTo>() where TTo : TFrom;

		/// <summary>Always this instance for <typeparamref name="T"/>.</summary>
		IDependencyContainer Register<T>(T instance);

		/// <summary>One <typeparamref name="TTo"/>, created on first resolution, for <typeparamref name="TFrom"/>.</summary>
		IDependencyContainer RegisterSingle<TFrom, TTo>() where TTo : TFrom;

		IDependencyContainer RegisterSingle<T>(T instance);

		/// <summary>Adds <typeparamref name="TTo"/> to the implementations <c>ResolveAll&lt;TFrom&gt;</c> returns.</summary>
		IDependencyContainer RegisterCollection<TFrom, TTo>() where TTo : TFrom;

		/// <summary>Registers every class marked <see cref="ProvidesAttribute"/>, assembly by assembly, later ones overriding earlier ones.</summary>
		IDependencyContainer AutoregisterImplementations(IEnumerable<Assembly> assemblies);

		IResolver GetResolver();
	}
}
