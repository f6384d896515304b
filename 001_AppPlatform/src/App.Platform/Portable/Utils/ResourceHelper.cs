/*
 * Helpers for Xamarin.Forms resources: typed lookup of style values, and loading embedded images
 * and streams. Lookups prefer the app assembly over the base assembly.
 */
using System;
using System.IO;
using System.Linq;
using App.Platform.Forms;
using Xamarin.Forms;

namespace App.Platform
{
	public static class ResourceHelper
	{
		public static T GetStyle<T>(this ResourceDictionary resource, string key)
		{
			try
			{
				object value;

				// Merged dictionaries are searched first, in order. The dictionary's own entry is
				// used only when none of them has the key.
				foreach (var lib in resource.MergedDictionaries)
				{
					object buffer;
					lib.TryGetValue(key, out buffer);
					if (buffer != null) return (T)buffer;
				}

				resource.TryGetValue(key, out value);

				return (T)value;
			}
			catch (Exception)
			{
				// A failed cast, or a missing key when T is a value type, ends here with
				// default(T).
				return default(T);
			}
		}

		public static ImageSource FromAssembly(string image)
		{
			var appAssembly = Ioc.Resolver.Resolve<Forms.AppDomain>().AppAssembly;
			var baseAssembly = Ioc.Resolver.Resolve<Forms.AppDomain>().BaseAssembly;
			var resourceNames = appAssembly.GetManifestResourceNames();

			// Uses the app assembly only when it has a resource with exactly this name; otherwise
			// it uses the base assembly.
			return ImageSource.FromResource(image, resourceNames.Contains(image) ? appAssembly : baseAssembly);
		}

		public static Stream LoadStreamFromResource(string image)
		{
			var assemblies = new [] { Ioc.Resolver.Resolve<Forms.AppDomain>().AppAssembly, Ioc.Resolver.Resolve<Forms.AppDomain>().BaseAssembly };

			foreach (var assembly in assemblies)
			{
				var stream = assembly.GetManifestResourceStream(image);
				if (stream != null) return stream;
			}
			Ioc.Resolver.Resolve<Providers.ILoggingServiceProvider>().Debug($"Error retrieving {image} file – make sure Build Action is Embedded Resource", null);
			return null;
		}
	}
}
