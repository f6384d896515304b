/*
 * Shows a single announcement as a looping video at the top, a separator, and a scrollable area
 * below. The scrollable area switches between a loading indicator, the title, subtitle and
 * description, and the failure view. The video's height follows the root stack's width at 16:9
 * whenever that stack's layout changes. OnPageLoaded passes the model's thumbnail and video URLs
 * to the video view.
 */
using System;
using Xamarin.Forms;
using Member.Base.Cells;
using Member.Base.Api.Models.Announcements;
using Member.Base.Views;
using App.Platform.Forms;
using Member.Base.Api.Models.Serialize.Announcement;
using App.Platform.Api;
using App.Platform.Ioc;
using Member.Base.Services;
using App.Platform.Providers;
using Xamarin.Essentials;

namespace Member.Base.Pages.Announcement
{
    public class EscapeAnnouncementPage : AnnouncementPage
    {
        #region Properties

        /// <summary>
        /// Created when the page is constructed, so the same looping view exists before SetupLayout
        /// places it.
        /// </summary>
        public SmartVideoView VideoView {
            get;
            set;
        } = new SmartVideoView {
			IsLoopEnabled = true,
		};

		public StackLayout BottomLayout { get; set; }

		public View Separator { get; set; }

		public ScrollView BottomScrollView { get; set; }

		#endregion

		#region Layout and UI management

		protected override void SetupControls()
        {
            base.SetupControls();

			BottomScrollView = new ScrollView {
				ClassId = "BottomScroller",
				VerticalOptions = LayoutOptions.FillAndExpand
			};
        }

        protected override void SetupLayout()
        {
            // Uses BottomScrollView, so SetupControls must run before this method.
            base.SetupLayout();

			BottomLayout = new StackLayout {
				StyleClass = new string[] {
					"StackLayoutStackLayoutText"
				},
				ClassId = "Text",
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			BottomScrollView.Content = BottomLayout;

			Separator = new StackLayout {
				StyleClass = new string[] {
					"Separator"
				},
				ClassId = "Separator",
				StyleId = "Separator"
			};

			// The LayoutChanged handler attached after this resizes VideoView each time the root
			// stack lays out.
			Content = new StackLayout {
				StyleClass = new string[] {
					"StackLayout"
				},
				Children = {
					new StackLayout {
						Children = {
							VideoView
						}
					},
					Separator,
					BottomScrollView
				}
			};

			(Content as StackLayout).LayoutChanged += OnRootStackLayoutChanged;
        }

		protected virtual void OnRootStackLayoutChanged(object sender, EventArgs args) {
			var rootStack = Content as StackLayout;
			// Width inside the padding, scaled to 16:9. For example, width 360 with no padding
			// gives 360 / 16 × 9 = 202.5.
			VideoView.HeightRequest = (rootStack.Width - rootStack.Padding.Left - rootStack.Padding.Right) / 16 * 9;
		}

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            VideoView.ThumbnailUrl = Model.ThumbnailUrl;
            VideoView.Url = Model.Url;
        }

        protected override void SetupLoadingLayout()
		{
			// Every state method clears BottomLayout first, so only one state shows at a time.
			BottomLayout.Children.Clear();
			BottomLayout.Children.Add(ActivityIndicator);
        }

        protected override void SetupLoadedLayout()
		{
			BottomLayout.Children.Clear();
			BottomLayout.Children.Add(new StackLayout {
				ClassId = "TitleLayout",
				Children = {
					TitleLabel,
					SubtitleLabel
				}
			});
			BottomLayout.Children.Add(new StackLayout {
				ClassId = "DescriptionLayout",
				Children = {
					DescriptionLabel
				}
			});
        }

		protected override void SetupFailedLayout()
		{
			BottomLayout.Children.Clear();
			// The failure view replaces the scrollable content, while the video and separator stay
			// in place.
			BottomLayout.Children.Add(PageLoadFailedView);
		}

		#endregion
	}
}
