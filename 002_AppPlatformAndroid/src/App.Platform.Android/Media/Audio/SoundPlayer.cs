/*
 * Plays sound files with Android's MediaPlayer, using a new player for each sound. Each task
 * completes with true when that sound finishes playing. Embedded sounds are first copied into the
 * app's files folder and played from there. Ducking lowers the players of every live music queue
 * to 0.2 before the sound starts and sets them back to 1 when it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Media;

namespace App.Platform.Android.Media.Audio
{
    using App.Platform.Ioc;
    using App.Platform.Media.Audio;

    [Provides( typeof( ISoundPlayer ), Singleton = true )]
    public class SoundPlayer : ISoundPlayer
    {
        private const float DuckedVolume = 0.2f;

        public Task<bool> PlayFileAsync( string filename, bool duck )
        {
            return this.PlayAsync( filename, duck );
        }

        public Task<bool> PlayResourceAsync( string resourceName )
        {
            // A resource named "Sounds/Start.mp3" is copied once to Sounds/Start.mp3 under the
            // files folder; later calls find the file and play it directly.
            var path = Path.Combine( global::Android.App.Application.Context.FilesDir.AbsolutePath, resourceName );

            if ( !File.Exists( path ) )
            {
                using ( var resource = ResourceHelper.LoadStreamFromResource( resourceName ) )
                {
                    if ( resource == null )
                    {
                        return Task.FromResult( false );
                    }

                    // The resource name may contain folders, and they must exist before
                    // File.Create.
                    Directory.CreateDirectory( Path.GetDirectoryName( path ) );

                    using ( var file = File.Create( path ) )
                    {
                        resource.CopyTo( file );
                    }
                }
            }

            return this.PlayAsync( path, false );
        }

        // Plays the file to its end; with duck, the music queues play quieter meanwhile.
        protected Task<bool> PlayAsync( string path, bool duck )
        {
            var mediaPlayer = new MediaPlayer();
            var played = new TaskCompletionSource<bool>();

            try
            {
                mediaPlayer.SetDataSource( path );
                mediaPlayer.Prepare();
            }
            catch ( Java.IO.IOException )
            {
                // A file that cannot be opened or prepared gives false at once, with its player
                // released.
                mediaPlayer.Release();
                return Task.FromResult( false );
            }

            // Releasing the player, restoring the music volume and completing the task all happen
            // only when playback reaches its end.
            mediaPlayer.Completion += ( sender, e ) =>
            {
                mediaPlayer.Release();

                if ( duck )
                {
                    this.SetMusicVolume( 1 );
                }

                played.TrySetResult( true );
            };

            if ( duck )
            {
                this.SetMusicVolume( DuckedVolume );
            }

            mediaPlayer.Start();
            return played.Task;
        }

        protected void SetMusicVolume( float volume )
        {
            if ( !( Resolver.Resolve<IMusicPlayer>() is MusicPlayer musicPlayer ) )
            {
                return;
            }

            // The queues are held by weak references, so a queue that has been collected is
            // skipped; the list is copied before it is walked.
            foreach ( var reference in musicPlayer.musicQueues.ToList() )
            {
                if ( reference.TryGetTarget( out var musicQueue ) )
                {
                    foreach ( var mediaPlayer in musicQueue.MediaPlayers )
                    {
                        mediaPlayer.SetVolume( volume, volume );
                    }
                }
            }
        }
    }
}
