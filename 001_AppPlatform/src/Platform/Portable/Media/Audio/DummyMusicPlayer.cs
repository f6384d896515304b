/*
 * No-op IMusicPlayer; it ignores the ids and returns a queue that plays nothing.
 */
using System.Collections.Generic;

namespace App.Platform.Media.Audio
{
    public class DummyMusicPlayer : IMusicPlayer
    {
        public IMusicQueue CreateQueueFromLibraryItems(IEnumerable<string> ids) { return new DummyMusicQueue(); }
    }
}
