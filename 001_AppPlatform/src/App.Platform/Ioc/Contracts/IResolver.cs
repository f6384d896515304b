using System;
using System.Collections.Generic;

namespace App.Platform.Ioc.Contracts
{
	/// <summary>The read side of a container: hands out instances, cannot register.</summary>
	public interface IResolver
	{
		T Resolve<T>();

		object Resolve(Type type);

		IEnumerable<T> ResolveAll<T>();

		IEnumerable<object> ResolveAll(Type type);

		bool IsRegistered<T>();

		bool IsRegistered(Type type);
	}
}
