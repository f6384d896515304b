/*
 * Turns Vimeo and YouTube page URLs into embeddable player URLs, or into complete HTML pages that
 * host the player in a full-size iframe. Both public methods pick the network by the substrings
 * "vimeo.com/" and "youtube.com/". They take the Vimeo id as the last path segment and get the
 * YouTube id from GetYoutubeVideoId. EmbedVideoCode fills one of the two templates by replacing
 * ___VIDEO_ID___ and ___LOOP___, then may add size attributes to the iframe tag.
 */
using System;
using System.Linq;

namespace App.Platform.Utils
{
	public class VideoNetworks
	{
		public static string ConvertVideoUrlToPlayer(string url)
		{
			if (url.Contains("vimeo.com/"))
			{
				// The id is everything after the last '/'. A trailing slash gives an empty id, and
				// a query such as "123?x=1" stays in the id.
				url = string.Format("http://player.vimeo.com/video/{0}?autoplay=0", url.Split('/').Last());
			}

			// This check runs on url as the Vimeo branch may have rewritten it.
			if (url.Contains("youtube.com/"))
			{
				url = string.Format("http://www.youtube.com/embed/{0}?autoplay=0", GetYoutubeVideoId(url));
			}

			return url;
		}

		private static string GetYoutubeVideoId(string url)
		{
			// Splitting on '?' and '&' separates the query parameters. For "watch?v=abc#t=5&x=1"
			// the part "v=abc#t=5" is found, and the fragment after '#' is cut off, giving "abc".
			var v = url.Split('?', '&').FirstOrDefault(p => p.StartsWith("v="));
			// Without a v= parameter the text after the last '=' is used. With no '=' at all, the
			// whole URL comes back.
			return v != null ? v.Substring(2).Split('#')[0] : url.Split('=').Last();
		}
		/// <summary>
		/// Returns an empty string when url matches neither network. isLoop changes only the Vimeo
		/// page, and size attributes are added only when both width and height are given.
		/// </summary>
		public static string EmbedVideoCode(string url, float? width = null, float? height = null, bool isLoop = false)
		{
			var body = "";

			if (url.Contains("vimeo.com/"))
			{
				// bool.ToString gives "True" or "False", lowered so the template's loop parameter
				// reads true or false.
				body = VimeoEmbedTemplate
					.Replace("___VIDEO_ID___", url.Split('/').Last())
					.Replace("___LOOP___", isLoop.ToString().ToLower());
			}

			if (url.Contains("youtube.com/"))
			{
				body = YoutubeEmbedTemplate
					.Replace("___VIDEO_ID___", GetYoutubeVideoId(url));
			}

			// Each template has a single "<iframe" opening, so the replacement adds the attributes
			// to that one tag.
			if (width.HasValue && height.HasValue)
			{
				// When both values are negative, the iframe gets a width and height of 100%. Any
				// other pair is written as numbers in the current culture, so width 320 and height
				// -1 give width="320" height="-1".
				if (width.Value < 0 && height.Value < 0)
				{
					body = body.Replace("<iframe", string.Format(@"<iframe width=""100%"" height=""100%""", width, height));
				}
				else
				{
					body = body.Replace("<iframe", string.Format(@"<iframe width=""{0}"" height=""{1}""", width, height));
				}
			}

			return body;
		}

		public const string AutoplayJS =
	@"
//                var video = document.getElementsByTagName('video')[0];
//                if (video) {
//                  video.play();
//                } else {
//                  var d = document;
//                  setTimeout(function() {
//                      if (d.getElementsByTagName('video').length == 0) {
//                          var b = d.getElementsByTagName('button')[2];
//                          if (b) { b.click() };
//                      }
//                  }, 1000);
//                }
        ";

		/// <summary>
		/// A full HTML page with a YouTube iframe stretched to the whole viewport. Only
		/// ___VIDEO_ID___ is substituted.
		/// </summary>
		public const string YoutubeEmbedTemplate =
			@"
            <!DOCTYPE html>
            <html>
                <head>
                    <style type=""text/css"">
                        html { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        body { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        iframe { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                    </style>
                    <meta name=""viewport"" content=""user-scalable=no"" />
                </head>

                <body>
                    <iframe src=""https://www.youtube.com/embed/___VIDEO_ID___"" class=""youtube-player"" type=""text/html"" frameborder=""0"" webkitAllowFullScreen mozallowfullscreen allowFullScreen>
                    </iframe>
                </body>
            </html>
        ";

		public const string VimeoEmbedTemplate =
			@"
            <!DOCTYPE html>
            <html>
                <head>
                    <style type=""text/css"">
                        html { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        body { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        iframe { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                    }
                    </style>
                    <meta name=""viewport"" content=""width=device-width, user-scalable=no"">
                </head>

                <body>
                    <iframe src=""https://player.vimeo.com/video/___VIDEO_ID___?autoplay=1&loop=___LOOP___"" class=""vimeo-player"" type=""text/html"" frameborder=""0"" webkitAllowFullScreen mozallowfullscreen allowFullScreen>
                    </iframe>

                    <script src=""https://player.vimeo.com/api/player.js""></script>
                        <script>
                            var iframe = document.querySelector('iframe');
                            var player = new Vimeo.Player(iframe);
                            var firstStart = false;
                            var isPause = true;

                            setInterval(function()
                            {
                                if(!isPause)
                                {
                                    getCurrentTime();
                                }
                            }, 1000);

                            player.on('loaded', function(id) {
                                firstStart = false;

                                window.location.href = 'player://loaded/?id=' + id;
                            });

                            player.on('play', function(data) {
                                isPause = false;
                                if(!firstStart)
                                {
                                    firstStart = true;
                                    window.location.href = 'player://start?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                                }
                                else
                                {
                                    window.location.href = 'player://play?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                                }
                            });

                            player.on('pause', function(data) {
                            isPause = true;
                                window.location.href = 'player://pause?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                            });
                            
                            player.on('ended', function(data) {
                                window.location.href = 'player://ended?data=' + data;
                            });

                            function getCurrentTime()
                            {
                                player.getCurrentTime().then(function(seconds) {
                                    window.location.href = 'player://getcurrenttime?time='+ seconds;
                                });
                            }

                            function getDuration()
                            {
                                player.getDuration().then(function(duration) {
                                    window.location.href = 'player://duration?time='+ duration;
                                });
                            }
                        </script>
                </body>
            </html>
        ";
	}
}
