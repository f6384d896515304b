using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace App.Platform.Forms
{
	/// <summary>
	/// The assemblies that make up the running app, found by their names: the platform's, the base
	/// app's, the gym's app and the runtime (Android) app. A platform subclass fills them in.
	/// </summary>
	public abstract class AppDomain
	{
		/// <summary>Prefixes of the names of the assemblies that belong to the app.</summary>
		public virtual IEnumerable<string> AppAssemblyNameSubstrings => new[] { "App.Platform", "Member." };

		/// <summary>Part of the name of the base app's assembly.</summary>
		public virtual string BaseAssemblyNameSubstring => "Member.Base";

		/// <summary>Every app assembly; after <see cref="OrderAssemblies"/>, platform first and the app last.</summary>
		public IList<Assembly> AppAssemblies { get; protected set; } = new List<Assembly>();

		/// <summary>The gym's app (its pages and styles override the base's).</summary>
		public Assembly AppAssembly { get; protected set; }

		public Assembly BaseAssembly { get; protected set; }

		/// <summary>The app assembly built for the device (e.g. the Android one).</summary>
		public Assembly RuntimeAppAssembly { get; protected set; }

		/// <summary>
		/// Orders <see cref="AppAssemblies"/> so that registering them in turn lets each override the
		/// ones it builds on: platform, base, app, each followed by its device-specific assembly.
		/// </summary>
		protected void OrderAssemblies()
		{
			AppAssemblies = AppAssemblies
				.Where(assembly => assembly != null)
				.Distinct()
				.OrderBy(Rank)
				.ToList();
		}

		private int Rank(Assembly assembly)
		{
			var name = assembly.GetName().Name ?? string.Empty;
			var device = name.Contains(".Android") || name.Contains(".iOS") ? 1 : 0;

			if (name.StartsWith("App.Platform") || name.Contains(".Platform"))
			{
				return device;
			}

			if (assembly == BaseAssembly || name.Contains(BaseAssemblyNameSubstring))
			{
				return 2 + device;
			}

			return 4 + device;
		}
	}
}
