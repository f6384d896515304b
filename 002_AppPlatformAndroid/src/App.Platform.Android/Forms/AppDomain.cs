/*
 * Picks the app's own assemblies from those loaded in the current domain and assigns them to the
 * roles of the shared AppDomain base before OrderAssemblies runs.
 */
using System;
using System.Linq;

namespace App.Platform.Android.Forms
{
    using App.Platform.Forms;

    public class AppDomain : App.Platform.Forms.AppDomain
    {
        public AppDomain() : base()
        {
            this.AppAssemblies = System.AppDomain.CurrentDomain.GetAssemblies()
                .Where( assembly => AppAssemblyNameSubstrings.Where( ans => assembly.FullName.StartsWith( ans ) ).Any() )
                .ToList();
            // First throws if every app assembly carries a platform marker or the base substring.
            this.AppAssembly = this.AppAssemblies.Where( assembly => !assembly.FullName.Contains( ".iOS" )
                    && !assembly.FullName.Contains( ".Android" )
                    && !assembly.FullName.Contains( BaseAssemblyNameSubstring )
                    && !assembly.FullName.Contains( ".Platform" ) )
                .First();

            this.BaseAssembly = this.AppAssemblies.Where( assembly => assembly.FullName.Contains( BaseAssemblyNameSubstring )
                    && !assembly.FullName.Contains( ".iOS" ) && !assembly.FullName.Contains( ".Android" ) && !assembly.FullName.Contains( ".Platform" ) )
                .FirstOrDefault();

            // Matches either a platform assembly or one without the base substring or Platform in
            // its name, so it may equal AppAssembly when that one comes first in the list.
            this.RuntimeAppAssembly = this.AppAssemblies.Where( assembly => assembly.FullName.Contains( ".iOS" ) || assembly.FullName.Contains( ".Android" )
            || ( !assembly.FullName.Contains( BaseAssemblyNameSubstring ) && !assembly.FullName.Contains( ".Platform" ) ) )
                .First();

            this.BaseAssembly = this.BaseAssembly ?? this.AppAssembly;

            OrderAssemblies();
        }
    }
}
