// Stand-in for Mono.Android's Android.Provider: the media store's audio table and its column names.
namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Audio
        {
            public static class Media
            {
                // Songs on the device's shared storage; rows are added through ContentResolver.Insert.
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/audio/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Title = "title";
                    public const string Artist = "artist";
                    public const string Duration = "duration";
                    public const string IsMusic = "is_music";
                    public const string DisplayName = "_display_name";
                    public const string Data = "_data";
                }
            }
        }
    }
}
