using System;

namespace App.Platform.Ioc
{
	/// <summary>Thrown when the container cannot hand out an instance of a type.</summary>
	public class ResolutionException : Exception
	{
		public ResolutionException(Type type, string message)
			: base(message)
		{
			Type = type;
		}

		public Type Type { get; }
	}
}
