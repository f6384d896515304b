/*
 * No-op ISoundPlayer. Every play call completes at once with true without playing anything.
 * SoundIsDisabled always reports true, and stop, pause and resume do nothing.
 */
using System.Reflection;
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
    public class DummySoundPlayer : ISoundPlayer
    {
        public Task<bool> PlayFileAsync(string filename, bool duck)
        {
            return Task.FromResult(true);
        }

        public Task<bool> PlayResourceAsync(string resourceName) { return Task.FromResult(true); }

        public Task<bool> PlayResourceAsync(string resourceName, Assembly assembly)
        {
            return Task.FromResult(true);
        }

        public bool SoundIsDisabled() { return true; }

        public void StopAllSounds() {}

        public void PauseAllSounds() {}

        public void ResumeAllSounds() {}
    }
}
