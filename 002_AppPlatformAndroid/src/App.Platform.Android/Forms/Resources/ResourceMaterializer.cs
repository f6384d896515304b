/*
 * Copies embedded assembly resources into temporary files so callers get a file path. The path is
 * cached per resource name and assembly for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Java.IO;

namespace App.Platform.Android.Forms.Resources
{
    using App.Platform.Forms.Resources;
    using App.Platform.Ioc;

    [Provides( typeof( IResourceMaterializer ), Singleton = true )]
    public class ResourceMaterializer : IResourceMaterializer
    {
        protected Dictionary<string, string> resourcePaths = new Dictionary<string, string>();

        public bool ContainsResource( string resourceName, Assembly assembly )
        {
            return assembly.GetManifestResourceNames().Contains( resourceName );
        }

        public async Task<string> MaterializeResourceAsync( string resourceName, Assembly assembly )
        {
            var key = $"{resourceName}@{assembly.FullName}";

            string resourcePath = null;
            // The cache is checked under a lock but the copy runs outside it. Concurrent first
            // calls for one key may therefore each write a file, and the last stored path wins.
            lock ( this )
            {
                // assume the original resource path stays valid:
                if ( this.resourcePaths.TryGetValue( key, out resourcePath ) )
                {
                    return resourcePath;
                }
            }

            using ( var resourceStream = assembly.GetManifestResourceStream( resourceName ) )
            {
                if ( resourceStream == null )
                {
                    // A missing resource returns null and is not cached, so a later call looks it
                    // up again.
                    return null;
                }

                // The suffix is the text after the last dot: MyApp.Images.logo.png gives .png.
                var materializedFile = Java.IO.File.CreateTempFile( "materialized-resource-file", $".{resourceName.Split( '.' ).Last()}" );
                // The file is marked for deletion when the VM exits and made readable by its owner
                // only.
                materializedFile.DeleteOnExit();
                materializedFile.SetReadable( true, true );

                using ( var materializedFileStream = System.IO.File.OpenWrite( materializedFile.AbsolutePath ) )
                {
                    await resourceStream.CopyToAsync( materializedFileStream );
                }

                resourcePath = materializedFile.AbsolutePath;
            }

            lock ( this )
            {
                this.resourcePaths[key] = resourcePath;
            }

            return resourcePath;
        }
    }
}
