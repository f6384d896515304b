/*
 * Describes a workout and manages its offline copy. DownloadContent loads the details through
 * WorkoutsController when showModel is null, then downloads each content url in turn through the
 * FileDownloader from the resolver. ContentDownloaded and ImageSourceOf check that downloader's
 * Files map to tell whether a url is on the device. ContentUrls supplies the same url list to both
 * methods, so what counts as downloaded matches what was downloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Xamarin.Forms;

namespace Member.Base.Api.Models.Serialize.Workout
{
    [DataContract]
    public class Index
    {
        [DataContract]
        public enum VisibilityEnum
        {
            [EnumMember(Value = "public")]
            Public = 0,

            [EnumMember(Value = "private")]
            Private = 1,
        }

        [DataContract]
        public enum ItemTypeEnum
        {
            [EnumMember(Value = "workout")]
            Workout = 0,

            [EnumMember(Value = "preview")]
            Preview = 1,

            [EnumMember(Value = "video")]
            Video = 2,
        }

        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "sub_title", EmitDefaultValue = false)]
        public string SubTitle { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "category_name", EmitDefaultValue = false)]
        public string CategoryName { get; set; }

        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }

        [DataMember(Name = "landing_image_url", EmitDefaultValue = false)]
        public string LandingImageUrl { get; set; }

        /// <summary>Seconds the whole workout takes.</summary>
        [DataMember(Name = "total_time", EmitDefaultValue = false)]
        public long? TotalTime { get; set; }

        [DataMember(Name = "starred")]
        public bool Starred { get; set; }

        [DataMember(Name = "visibility")]
        public VisibilityEnum Visibility { get; set; }

        [DataMember(Name = "item_type")]
        public ItemTypeEnum ItemType { get; set; }

        /// <summary>The workout's details, loaded by <see cref="DownloadContent"/>.</summary>
        [IgnoreDataMember]
        public Show showModel { get; set; }

        /// <summary>The landing image: the downloaded copy when there is one, otherwise the server's.</summary>
        [IgnoreDataMember]
        public ImageSource LandingImageSource => ImageSourceOf(LandingImageUrl);

        /// <summary>Whether the details and every file the workout plays are on the device.</summary>
        public Task<bool> ContentDownloaded()
        {
            // With no details loaded, the content urls are unknown, so the workout counts as not
            // downloaded.
            if (showModel == null)
            {
                return Task.FromResult(false);
            }

            var files = Resolver.Resolve<FileDownloader>().Files;

            // Every url needs a completed entry in Files. A workout with no http urls yields true,
            // because All is true for an empty list.
            return Task.FromResult(ContentUrls(showModel).All(url => files.TryGetValue(url, out var file) && file.Completed));
        }

        /// <summary>
        /// Loads the workout's details and downloads the files it plays (images and exercise videos),
        /// reporting the share done, from 0 to 1, to <paramref name="progressCallback"/>.
        /// </summary>
        public async Task DownloadContent(Action<double> progressCallback)
        {
            if (showModel == null)
            {
                // A null response, or one without a workout, leaves showModel null, and the check
                // below then ends the method.
                var response = await new WorkoutsController().ShowAsync(Id);
                showModel = response?.Workout;
            }

            if (showModel == null)
            {
                progressCallback?.Invoke(1);
                return;
            }

            var urls = ContentUrls(showModel).ToList();
            var downloader = Resolver.Resolve<FileDownloader>();

            for (var i = 0; i < urls.Count; i++)
            {
                // Copies i into a local so each progress lambda keeps its own file's index, even
                // if it is called after the loop moves on.
                var done = i;
                // Each file is one equal share of the progress. If the downloader reports 0.5 for
                // the second of four files, the callback gets (1 + 0.5) / 4 = 0.375.
                await downloader.DownloadFile(urls[i], progress => progressCallback?.Invoke((done + progress) / urls.Count));
                // After each file, progress moves to the end of its share, (1 + 1) / 4 = 0.5 for
                // that file. With no urls the loop is skipped and only the final 1 is reported.
                progressCallback?.Invoke((double)(i + 1) / urls.Count);
            }

            progressCallback?.Invoke(1);
        }

        /// <summary>
        /// A null or empty url gives null, and a completed download gives its local file. An
        /// absolute url is loaded from the network, and any other string is taken as a file path.
        /// </summary>
        internal static ImageSource ImageSourceOf(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            if (Resolver.Resolve<FileDownloader>().Files.TryGetValue(url, out var file) && file.Completed)
            {
                return ImageSource.FromFile(file.Path);
            }

            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? ImageSource.FromUri(uri) : ImageSource.FromFile(url);
        }

        private static IEnumerable<string> ContentUrls(Show workout)
        {
            var urls = new List<string> { workout.LandingImageUrl };

            foreach (var exercise in workout.Excercises ?? new List<Excercise.Show>())
            {
                urls.Add(exercise.ThumbnailUrl);
                urls.Add(exercise.LoopVideo?.FileUrl);
                urls.Add(exercise.PreviewVideo?.FileUrl);
            }

            // Nulls, empty strings and urls not starting with http are dropped; the test ignores
            // case and also matches https. Repeats are removed, so a file used by several
            // exercises is fetched and counted once.
            return urls.Where(url => !string.IsNullOrEmpty(url) && url.StartsWith("http", StringComparison.OrdinalIgnoreCase)).Distinct();
        }
    }
}
