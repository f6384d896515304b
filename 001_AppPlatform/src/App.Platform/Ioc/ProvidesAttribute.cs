using System;

namespace App.Platform.Ioc
{
	/// <summary>
	/// Marks a class as the implementation the container hands out for <see cref="Type"/>.
	/// Assemblies registered later override earlier ones, so an app's class replaces the base's.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class ProvidesAttribute : Attribute
	{
		public ProvidesAttribute(Type type)
		{
			Type = type ?? throw new ArgumentNullException(nameof(type));
		}

		public Type Type { get; }

		/// <summary>One instance for the container's whole life instead of a new one per resolution.</summary>
		public bool Singleton { get; set; }
	}
}
