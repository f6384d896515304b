/*
 * Queries the device's media store for music tracks and returns them as Song objects through a
 * task. QuerySongsAsync creates a loader-callback object and registers it with the current
 * activity's LoaderManager, then awaits the object's task. The loader runs a cursor query, and
 * OnLoadFinished reads the returned rows and completes that task exactly once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using Java.Interop;
using Plugin.CurrentActivity;

namespace App.Platform.iOS.Media.Audio
{
    [Provides(typeof(IAudioLibrary))]
    public partial class AudioLibrary : IAudioLibrary
    {
        public async Task<IEnumerable<Song>> QuerySongsAsync()
        {
            AudioLoader manager = new AudioLoader();
            // Loader id 1 is fixed, so repeated calls reuse the same loader slot of the activity
            // rather than creating parallel queries.
            CrossCurrentActivity.Current.Activity.LoaderManager.InitLoader(1, null, manager);
            return await manager.Task;
        }

        private class AudioLoader : Java.Lang.Object, LoaderManager.ILoaderCallbacks
        {
            /// <summary>
            /// Bridges the callback-based loader API to async code; the task completes when
            /// OnLoadFinished calls SetResult.
            /// </summary>
            protected TaskCompletionSource<IEnumerable<Song>> taskSource
                = new TaskCompletionSource<IEnumerable<Song>>();
            public Task<IEnumerable<Song>> Task => taskSource.Task;

            public Loader OnCreateLoader(int id, Bundle args)
            {
                // Only rows whose music flag is nonzero are selected, so non-music audio is
                // excluded.
                string select = MediaStore.Audio.Media.InterfaceConsts.IsMusic + " != 0";
                string[] projection =
                {
                    MediaStore.Audio.Media.InterfaceConsts.Id,
                    MediaStore.Audio.Media.InterfaceConsts.Artist,
                    MediaStore.Audio.Media.InterfaceConsts.Title,
                    "_display_name",
                    MediaStore.Audio.Media.InterfaceConsts.Duration
                };
                return new CursorLoader(CrossCurrentActivity.Current.Activity,
                    MediaStore.Audio.Media.ExternalContentUri, projection, select, null, null);
            }

            public void OnLoadFinished(Loader loader, Java.Lang.Object data)
            {
                if (data == null)
                {
                    taskSource.SetResult(new List<Song>());
                    return;
                }

                // A loader can deliver results more than once; this guard keeps a second delivery
                // from completing the task again.
                if (taskSource.Task.IsCompleted)
                {
                    return;
                }

                var cursor = data.JavaCast<ICursor>();
                if (cursor == null)
                {
                    taskSource.SetResult(new List<Song>());
                    return;
                }

                // An empty cursor makes MoveToFirst false, and the else branch then yields an
                // empty list instead of an unfinished task.
                if (cursor.MoveToFirst())
                {
                    List<Song> files = new List<Song>();

                    do
                    {
                        // Title is read from the display-name column, and the numeric id is turned
                        // into a string.
                        files.Add(new Song()
                        {
                            Id = cursor.GetInt(cursor.GetColumnIndex(MediaStore.Audio.Media.InterfaceConsts.Id))
                                .ToString(),
                            Title = cursor.GetString(cursor.GetColumnIndex("_display_name")),
                            Artist = cursor.GetString(cursor.GetColumnIndex(MediaStore.Audio.Media.InterfaceConsts
                                .Artist))
                        });
                    } while (cursor.MoveToNext());

                    taskSource.SetResult(files);
                }
                else
                {
                    taskSource.SetResult(new List<Song>());
                }
            }

            /// <summary>
            /// No cursor is held after OnLoadFinished, so there is nothing to release on reset.
            /// </summary>
            public void OnLoaderReset(Loader loader)
            {
            }
        }
    }
}
