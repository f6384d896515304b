/*
 * Builds the app's assembly list by walking references from the gym's app assembly and the
 * platform assembly, then adding app assemblies already loaded. Collect is recursive and shares
 * one list, which holds the results and stops repeat visits. BaseAssembly is set before
 * OrderAssemblies runs because the base class's ranking reads it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace App.Platform.Forms
{
	/// <summary>
	/// The app's assemblies found from the gym's app assembly: it and the app assemblies it references,
	/// directly or through each other, plus those of them already loaded (e.g. the device's app).
	/// </summary>
	public class AssemblyAppDomain : AppDomain
	{
		public AssemblyAppDomain(Assembly appAssembly)
		{
			var found = new List<Assembly>();

			Collect(appAssembly, found);
			Collect(typeof(AppDomain).Assembly, found);

			foreach (var loaded in System.AppDomain.CurrentDomain.GetAssemblies().Where(IsAppAssembly))
			{
				Collect(loaded, found);
			}

			AppAssemblies = found;
			AppAssembly = appAssembly;
			// Where several names match, the first one found wins; with none, the app assembly is
			// used as the base.
			BaseAssembly = found.FirstOrDefault(assembly => NameOf(assembly).Contains(BaseAssemblyNameSubstring) && !IsDeviceAssembly(assembly))
				?? appAssembly;
			RuntimeAppAssembly = found.FirstOrDefault(assembly => IsDeviceAssembly(assembly) && !IsPlatformAssembly(assembly))
				?? appAssembly;

			OrderAssemblies();
		}

		private void Collect(Assembly assembly, List<Assembly> found)
		{
			// Returning on an assembly already in the list keeps references that loop back from
			// being walked again.
			if (assembly == null || found.Contains(assembly) || !IsAppAssembly(assembly))
			{
				return;
			}

			found.Add(assembly);

			foreach (var reference in assembly.GetReferencedAssemblies().Where(name => IsAppName(name.Name)))
			{
				// An assembly that fails to load with an IOException, including
				// FileNotFoundException, is skipped and the walk goes on.
				try
				{
					Collect(Assembly.Load(reference), found);
				}
				catch (System.IO.IOException)
				{
				}
			}
		}

		private bool IsAppAssembly(Assembly assembly)
		{
			return !assembly.IsDynamic && IsAppName(NameOf(assembly));
		}

		private bool IsAppName(string name)
		{
			return name != null && AppAssemblyNameSubstrings.Any(name.StartsWith);
		}

		private static bool IsDeviceAssembly(Assembly assembly)
		{
			var name = NameOf(assembly);

			return name.Contains(".Android") || name.Contains(".iOS");
		}

		private static bool IsPlatformAssembly(Assembly assembly)
		{
			return NameOf(assembly).StartsWith("App.Platform");
		}

		private static string NameOf(Assembly assembly)
		{
			return assembly.GetName().Name ?? string.Empty;
		}
	}
}
