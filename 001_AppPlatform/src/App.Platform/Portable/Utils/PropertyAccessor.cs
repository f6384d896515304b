/*
 * Reads a public property by its name from an object's runtime type.
 */
using System;
using System.Reflection;

namespace App.Platform
{
	public static class Kvc
	{
        public static object GetPropertyValue(object instance, string propertyName)
        {
            if (instance == null || String.IsNullOrEmpty(propertyName))
                return false;
    
            PropertyInfo propertyInfo = instance.GetType().GetRuntimeProperty(propertyName);
    
            // Gives null when the runtime type has no public property of that name.
            return propertyInfo?.GetValue(instance);
        }
    }
}
