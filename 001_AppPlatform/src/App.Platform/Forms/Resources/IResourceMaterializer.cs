using System.Reflection;
using System.Threading.Tasks;

namespace App.Platform.Forms.Resources
{
	/// <summary>
	/// Turns resources embedded in an assembly into files the platform's native views can open.
	/// </summary>
	public interface IResourceMaterializer
	{
		/// <summary>True if <paramref name="assembly"/> embeds a resource of that name.</summary>
		bool ContainsResource(string resourceName, Assembly assembly);

		/// <summary>
		/// Writes the resource to a file (once; later calls answer the same file) and returns its path,
		/// or null when the assembly has no such resource.
		/// </summary>
		Task<string> MaterializeResourceAsync(string resourceName, Assembly assembly);
	}
}
