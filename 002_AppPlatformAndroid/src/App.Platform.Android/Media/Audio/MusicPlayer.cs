/*
 * Plays media-store audio items one after another. Each queue made by the player gets one
 * MediaPlayer per id. The player's data source loads in the background, and the player is prepared
 * only when its turn comes in PlayAsync. The completion handler stops the finished player and
 * starts the next one, wrapping to the first when Loop is set and stopping the queue otherwise.
 * The player keeps only weak references to the queues it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Media;
using Android.Provider;
using Plugin.CurrentActivity;

using Uri = Android.Net.Uri;

namespace App.Platform.Android.Media.Audio
{
    using App.Platform.Ioc;
    using App.Platform.Media.Audio;

    [Provides( typeof( IMusicPlayer ), Singleton = true )]
    public class MusicPlayer : IMusicPlayer
    {
        public IMusicQueue CreateQueueFromLibraryItems( IEnumerable<string> ids )
        {
            var musicQueue = new MusicQueue();
            musicQueue.InitializeMediaPlayers( ids );
            // Weak references leave the queue's lifetime to the caller.
            this.musicQueues.Add( new WeakReference<MusicQueue>( musicQueue ) );
            return musicQueue;
        }

        internal List<WeakReference<MusicQueue>> musicQueues = new List<WeakReference<MusicQueue>>();

        internal class MusicQueue : IMusicQueue
        {
            internal Dictionary<MediaPlayer, Task> MediaPlayerTasks = new Dictionary<MediaPlayer, Task>();
            internal List<MediaPlayer> MediaPlayers = new List<MediaPlayer>();
            private HashSet<MediaPlayer> preparedMediaPlayers = new HashSet<MediaPlayer>();
            protected MediaPlayer CurrentMediaPlayer;

            public bool Loop { get; set; }

            public void InitializeMediaPlayers( IEnumerable<string> ids )
            {
                foreach ( var id in ids )
                {
                    var mediaPlayer = new MediaPlayer();
                    // The id is appended to the external audio content URI, so id 42 names item 42
                    // of the media store. The returned task is stored so PlayAsync can await it
                    // before Prepare.
                    var task = mediaPlayer.SetDataSourceAsync( CrossCurrentActivity.Current.Activity, Uri.WithAppendedPath( MediaStore.Audio.Media.ExternalContentUri, id ) );

                    MediaPlayers.Add( mediaPlayer );
                    MediaPlayerTasks[mediaPlayer] = task;

                    mediaPlayer.Completion += this.OnMediaPlayerCompletion;
                }
            }

            public async Task PlayAsync()
            {
                if ( MediaPlayers.Count == 0 )
                {
                    return;
                }

                // Keeps the player chosen by the completion handler or left by Pause. After Stop,
                // the queue starts again at the first item.
                this.CurrentMediaPlayer = this.CurrentMediaPlayer ?? MediaPlayers.First();

                await MediaPlayerTasks[this.CurrentMediaPlayer];
                this.CurrentMediaPlayer.Prepare();
                // Recorded so that Stop calls Stop only on players that have been prepared.
                this.preparedMediaPlayers.Add( this.CurrentMediaPlayer );
                // Each call starts the item from the beginning; continuing a paused item is done
                // by Resume.
                this.CurrentMediaPlayer.SeekTo( 0 );
                this.CurrentMediaPlayer.Start();
            }

            public void Pause()
            {
                if ( this.CurrentMediaPlayer == null )
                {
                    return;
                }

                this.CurrentMediaPlayer.Pause();
            }

            public void Resume()
            {
                if ( this.CurrentMediaPlayer == null )
                {
                    return;
                }

                this.CurrentMediaPlayer.Start();
            }

            public void Stop()
            {
                foreach ( var mediaPlayer in MediaPlayers )
                {
                    if ( this.preparedMediaPlayers.Contains( mediaPlayer ) )
                    {
                        mediaPlayer.Stop();
                    }
                }

                // Clearing the current player makes a later completion event return early and the
                // next PlayAsync begin at the first item.
                this.CurrentMediaPlayer = null;
            }

            protected async void OnMediaPlayerCompletion( object sender, EventArgs e )
            {
                if ( this.CurrentMediaPlayer == null )
                {
                    return;
                }

                this.CurrentMediaPlayer.Stop();

                // Uses the current player, not the sender. With three items, finishing index 2
                // gives 3, which is past the end and so wraps or stops.
                var nextIndex = MediaPlayers.IndexOf( this.CurrentMediaPlayer ) + 1;

                if ( nextIndex >= MediaPlayers.Count )
                {
                    if ( Loop )
                    {
                        this.CurrentMediaPlayer = MediaPlayers[0];
                        await this.PlayAsync();
                    }
                    else
                    {
                        this.Stop();
                    }
                }
                else
                {
                    this.CurrentMediaPlayer = MediaPlayers[nextIndex];
                    await this.PlayAsync();
                }
            }
        }
    }
}
