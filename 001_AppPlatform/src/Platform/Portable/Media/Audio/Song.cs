/*
 * Plain data holder for a song: its id, title and artist as text.
 */
namespace App.Platform.Media.Audio
{
    public class Song
    {
        public string Id     { get; set; }
        public string Title  { get; set; }
        public string Artist { get; set; }
    }
}
