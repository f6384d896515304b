/*
 * Plain data holder pairing an artist id with its title.
 */
namespace App.Platform.Media.Audio
{
    public class Artist
    {
        public string Id    { get; set; }
        public string Title { get; set; }
    }
}
