namespace App.Platform.Utils
{
	/// <summary>Reads a property of any object by its name, as <see cref="Kvc"/> does, written as a call on the object.</summary>
	public static class PropertyAccessorExtensions
	{
		public static object GetPropertyValue(this object instance, string propertyName)
		{
			return Kvc.GetPropertyValue(instance, propertyName);
		}
	}
}
