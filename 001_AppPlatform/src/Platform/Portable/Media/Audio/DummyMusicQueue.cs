/*
 * No-op IMusicQueue: the playback calls return at once and do nothing, and Loop is only stored.
 */
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
    public class DummyMusicQueue : IMusicQueue
    {
        public bool Loop { get; set; }

        public Task PlayAsync() { return Task.FromResult(false); }

        public void Resume() {}

        public void Pause() {}

        public void Stop() {}
    }
}
