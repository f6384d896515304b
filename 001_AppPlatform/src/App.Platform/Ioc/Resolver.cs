/*
 * Gives the whole application static access to one resolver. SetResolver stores it and replaces
 * any earlier one, and every other member forwards to it. Calling any of them before SetResolver
 * throws an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using App.Platform.Ioc.Contracts;

namespace App.Platform.Ioc
{
	/// <summary>The application-wide access point to the container set up at start.</summary>
	public static class Resolver
	{
		private static IResolver current;

		public static void SetResolver(IResolver resolver)
		{
			current = resolver ?? throw new ArgumentNullException(nameof(resolver));
		}

		public static T Resolve<T>()
		{
			return Current.Resolve<T>();
		}

		public static object Resolve(Type type)
		{
			return Current.Resolve(type);
		}

		public static IEnumerable<T> ResolveAll<T>()
		{
			return Current.ResolveAll<T>();
		}

		public static bool IsRegistered<T>()
		{
			return Current.IsRegistered<T>();
		}

		public static bool IsRegistered(Type type)
		{
			return Current.IsRegistered(type);
		}

		/// <summary>
		/// This is resolved again on each read, so whether it returns the same object each time
		/// depends on how that type is registered.
		/// </summary>
		public static App.Platform.Forms.AppDomain AppDomain => Resolve<App.Platform.Forms.AppDomain>();

		private static IResolver Current
		{
			get
			{
				return current ?? throw new InvalidOperationException(
					"No resolver has been set: call Resolver.SetResolver(container.GetResolver()) at start.");
			}
		}
	}
}
