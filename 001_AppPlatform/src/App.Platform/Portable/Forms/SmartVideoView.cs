/*
 * Plays a video URL using one of two players stacked at full size: Vimeo and YouTube links go to
 * an embedded web player, and any other URL or file path goes to the native VideoView, with a
 * centred play button and an optional thumbnail drawn on top. Setting Url or IsLoopEnabled reruns
 * ConfigureView, which picks the visible player. Autoplay, ThumbnailUrl and ThumbnailUrlEnabled
 * are read only at that point, so they must be set before Url. Duration, Percent and Seconds read
 * from whichever player is visible. The play button starts native playback and tapping the native
 * video stops it, with play and pause changes reported through StatusChanged.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Forms.Controls;
using App.Platform.Utils;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace App.Platform.Forms
{
    public class SmartVideoView : RelativeLayout
    {
        public VideoView VideoView;
        protected EmbeddedVideoWebView WebPlayer { get; }
        protected Button PlayButton;
        protected CachedImage ThumbnailImage;
        protected Image NoVideoView;

        public bool Autoplay { get; set; }

        public Action PlayCallback { get; set; }

        /// <summary>
        /// Raised through PlaybackStatusChanged, which receives the web player's own status events
        /// and the Play and Pause states from the play and stop handlers.
        /// </summary>
        public Action<VideoNetworksStatus> StatusChanged;

        /// <summary>
        /// The web player is checked first; before any Url is configured, neither player is visible
        /// and 0 is returned.
        /// </summary>
        public float Duration
        {
            get
            {
                if (WebPlayer.IsVisible)
                {
                    return WebPlayer.Duration;
                }
                if (VideoView.IsVisible)
                {
                    return (float)VideoView.Playback.Duration;
                }

                return 0f;
            }
        }

        public float Percent
        {
            get
            {
                if (WebPlayer.IsVisible)
                {
                    return WebPlayer.Percent;
                }
                if (VideoView.IsVisible)
                {
                    // Gives a fraction of the whole video, for example 30 seconds into a
                    // 120-second video yields 0.25.
                    return (float)(VideoView.Playback.CurrentTime / VideoView.Playback.Duration);
                }

                return 0f;
            }
        }

        public float Seconds
        {
            get
            {
                if (WebPlayer.IsVisible)
                {
                    return WebPlayer.Seconds;
                }
                if (VideoView.IsVisible)
                {
                    return (float)VideoView.Playback.CurrentTime;
                }

                return 0f;
            }
        }

        private string _url;
        public string Url
        {
            get => _url;
            // Every assignment, even of the same value, rebuilds the player configuration.
            set
            {
                _url = value;
                ConfigureView();
            }
        }

        private bool _isLoopEnabled;
        public bool IsLoopEnabled
        {
            get => _isLoopEnabled;
            set
            {
                _isLoopEnabled = value;
                ConfigureView();
            }
        }

        public string ThumbnailUrl { get; set; }

        public ICommand VideoViewClickCommand { get; set; }

        public SmartVideoView()
        {
            WebPlayer = new EmbeddedVideoWebView
            {
                IsVisible = false
            };

            VideoView = new VideoView
            {
                IsVisible = false
            };

            PlayButton = new Button
            {
                StyleClass = new[] { "SmartVideoViewButton" },
                IsVisible = false
            };

            ThumbnailImage = new CachedImage
            {
                IsVisible = false
            };

            NoVideoView = new Image
            {
                IsVisible = false
            };

            // The order of the Add calls sets the stacking: both players at the bottom, the
            // thumbnail above them and the play button on top.
            Children.Add(WebPlayer,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            Children.Add(VideoView,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            Children.Add(ThumbnailImage,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            // Only X and Y are constrained, so the button keeps its requested size and is centred:
            // a parent 300 wide and a WidthRequest of 60 give x = 120.
            Children.Add(PlayButton,
                Constraint.RelativeToParent(parent => (parent.Width * .5) - (PlayButton.WidthRequest * .5)),
                Constraint.RelativeToParent(parent => (parent.Height * .5) - (PlayButton.HeightRequest * .5)));

            // Plays the _url value current at click time; the command argument is ignored here.
            PlayButton.Command = new Xamarin.Forms.Command(async (arg) => await OnPlayButtonClicked(_url));
            // The lambda looks up VideoViewClickCommand at tap time, so the assignment below, or a
            // later replacement by a caller, takes effect.
            VideoView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command((arg) => VideoViewClickCommand.Execute(arg))
            });
            VideoViewClickCommand = new Xamarin.Forms.Command(async (arg) => await OnStopButtonClicked(arg));
        }

        protected void ConfigureView()
        {
            if (string.IsNullOrEmpty(Url))
            {
                return;
            }

            // A plain substring test decides the player, so any URL containing either host
            // fragment goes to the embedded web player.
            if (Url.Contains("vimeo.com/") || Url.Contains("youtube.com/"))
            {
                WebPlayer.Source = new HtmlWebViewSource
                {
                    Html = VideoNetworks.EmbedVideoCode(Url ?? "", (float)Width, (float)Height, IsLoopEnabled),
                    BaseUrl = Url
                };
                // Removing the handler before adding it keeps repeated ConfigureView calls from
                // subscribing it more than once.
                WebPlayer.StatusChanged -= PlaybackStatusChanged;
                WebPlayer.StatusChanged += PlaybackStatusChanged;

                WebPlayer.IsVisible = true;
                VideoView.IsVisible = false;

                ThumbnailImage.IsVisible = false;

                PlayButton.IsVisible = false;
            }
            else
            {
                WebPlayer.IsVisible = false;
                VideoView.IsVisible = true;

                PlayButton.CommandParameter = Url;

                // Without Autoplay the user must press the button; with it, playback starts at
                // once through the same command.
                if (!Autoplay)
                {
                    PlayButton.IsVisible = true;
                }
                else
                {
                    PlayButton.Command.Execute(PlayButton.CommandParameter);
                }
            }

            // Thumbnails apply only to the native-player path, and ThumbnailUrl must be an
            // absolute URI or the Uri constructor throws.
            if (ThumbnailUrlEnabled && !WebPlayer.IsVisible)
            {
                if (!String.IsNullOrEmpty(ThumbnailUrl))
                {
                    ThumbnailImage.IsVisible = true;
                    ThumbnailImage.Source = new UriImageSource { Uri = new Uri(ThumbnailUrl) };
                    ThumbnailImage.Aspect = Aspect.AspectFill;
                    PlayButton.IsVisible = true;
                }
                else
                {
                    ThumbnailImage.IsVisible = false;
                }
            }
        }

        public bool ThumbnailUrlEnabled { get; set; }

        /// <summary>
        /// Play status is reported only when a PlayCallback is set. In fullscreen mode the
        /// thumbnail and button stay visible. The argument's scheme decides between streaming from
        /// a URL and playing a local file.
        /// </summary>
        public async Task OnPlayButtonClicked(object argument)
        {
            var arg = argument as string;

            if (PlayCallback != null)
            {
                PlayCallback.Invoke();
                PlaybackStatusChanged(VideoNetworksStatus.Play);
            }

            if (!VideoView.PlayFullscreen)
            {
                ThumbnailImage.IsVisible = false;
                PlayButton.IsVisible = false;
            }

            if (arg.StartsWith("http://") || arg.StartsWith("https://"))
            {
                await VideoView.PlayAsync(arg);
            }
            else
            {
                await VideoView.PlayFileAsync(arg);
            }
        }

        protected async Task OnStopButtonClicked(object argument)
        {
            // The play button reappears before the stop completes, and Pause is reported only
            // after the await returns.
            PlayButton.IsVisible = true;

            await VideoView.StopAsync();

            PlaybackStatusChanged(VideoNetworksStatus.Pause);
        }

        /// <summary>
        /// Forces the native player back into view and resumes it without reconfiguring from Url.
        /// </summary>
        public async Task ResumeNonWebViewPlayer()
        {
            WebPlayer.IsVisible = false;
            PlayButton.IsVisible = false;
            VideoView.IsVisible = true;

            await VideoView.ResumeAsync();
        }

        public async Task Pause()
        {
            // The two checks are independent, so each visible player is paused in turn.
            if (WebPlayer.IsVisible)
            {
                await WebPlayer.Pause();
            }
            if (VideoView.IsVisible)
            {
                await OnStopButtonClicked(null);
            }
        }

        private void PlaybackStatusChanged(VideoNetworksStatus status)
        {
            StatusChanged?.Invoke(status);
        }
    }
}
