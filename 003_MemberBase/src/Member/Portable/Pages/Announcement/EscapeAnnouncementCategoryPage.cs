/*
 * Shows one announcement category as a logo image with a title and a corner image, above a column
 * of tag buttons. LoadPageAsync fetches the category's tags sorted by name and saves them per
 * category, or reads the saved copy when the request fails and offline mode is allowed. It merges
 * tags that share a name into CombinedTag entries, stores them in the runtime settings service and
 * builds one button per stored entry. Tapping a button makes that entry current and opens the
 * announcements page for the category. SetupControls builds the logo layout, whose heights pass
 * through sanitazeHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using Xamarin.Forms;
using Member.Base.Views;
using App.Platform.Commands.Navigation;
using static Member.Base.Api.Tags;
using Member.Base.Services;
using App.Platform.Ioc;

namespace Member.Base.Pages.Announcement
{
    public class EscapeAnnouncementCategoryPage : AnnouncementCategoryPage
    {
        public StackLayout TagsLayout { get; set; }

        /// <summary>
        /// Static switch that makes FetchTags call IndexMobileAsync instead of IndexAsync, for
        /// every instance.
        /// </summary>
        public static bool UseMobileTags = false;

        public RelativeLayout LogoLayout { get; set; }

        public FFImageLoading.Forms.CachedImage LogoImage { get; set; }

        public EscapeTitleLabel TitleLabel { get; set; }

        public Image CornerImage { get; set; }

        public View Footer { get; set; }

        protected override async Task LoadPageAsync()
        {
            // Requests only tags of this category (Intent.Id), sorted by name.
            var request = new Api.Models.Tags.Index.Request {
				UnifiedFilters = new Api.Models.Tags.Index.Request.UnifiedFiltersHash {
					AnnouncementCategoryId = Intent.Id
				},
				UnifiedSorting = new Api.Models.Tags.Index.Request.UnifiedSortingHash {
					Name = true
				}
            };

			List<Api.Models.Serialize.Tag.Index> Tags = null;
			var response = await FetchTags(request);

			if (response.StatusCode == StatusCode.Success) {
				Tags = response.Tags;
				// Successful results are saved under the category id, so the offline branch can
				// read them back later.
				await Api.Models.Serialize.Tag.Index.Save(Tags, Intent.Id);
			} else if (Resolver.Resolve<Api.Configuration>().AllowOfflineMode) {
				Tags = await Api.Models.Serialize.Tag.Index.All(Intent.Id);
			}

			// Tags that share a Name are merged into one entry. For example, [A(1), B, A(2)] gives
			// A holding both tags in All, and B holding one. Name and TagImageUrl come from the
			// first tag seen.
			var combinedTags = new List<CombinedTag>();
			foreach (var tag in Tags) {
				var combinedTag = combinedTags.Find(x => x.Name == tag.Name);
				if (combinedTag == null) {
					combinedTag = new CombinedTag {
						Name = tag.Name,
						TagImageUrl = tag.TagImageUrl,
						All = new List<Api.Models.Serialize.Tag.Index>()
					};
					combinedTags.Add(combinedTag);
				}

				combinedTag.All.Add(tag);
			}

			Resolver.Resolve<IRuntimeSettingsService>().Tags.SetTags(combinedTags);

			TagsLayout.Children.Clear();
			// Buttons are built from the service's Tags.All, not from combinedTags, so they show
			// whatever SetTags stored, in that order.
			foreach (var combinedTag in Resolver.Resolve<IRuntimeSettingsService>().Tags.All) {
				Button button;
				TagsLayout.Children.Add(button = new Button {
					StyleClass = new string[] {
						"ButtonTag"
					},
					Text = combinedTag.Name,
					ClassId = "Tag",
					Command = new Command(() => {
						// Each button's closure captures its own combinedTag, because a foreach
						// variable is new on each iteration.
						Resolver.Resolve<IRuntimeSettingsService>().Tags.Current = combinedTag;
						new NavigationCommand<Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementsPage>(Navigation, null, true).Execute(Intent);
					}),
				});
			}
        }

		protected virtual async Task<Api.Models.Tags.Index.Response> FetchTags(Api.Models.Tags.Index.Request request) {
			if (!EscapeAnnouncementCategoryPage.UseMobileTags) {
				return await (new Api.Controllers.Tags.TagsController()).IndexAsync(request);
			}

			return await (new Api.Controllers.Tags.TagsController()).IndexMobileAsync(request);
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();

			// A null or empty LogoUrl leaves the image source unchanged.
			if (!String.IsNullOrEmpty(Intent.LogoUrl)) {
				LogoImage.Source = ImageSource.FromUri(new Uri(Intent.LogoUrl));
			}

			// TitleLabel and LogoImage exist only after SetupControls has run.
			TitleLabel.Text = Intent.Title;
		}

        protected override void SetupControls()
        {
            base.SetupControls();

            TagsLayout = new StackLayout {
                ClassId = "Tags",
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(15)
            };

            LogoLayout = new RelativeLayout();

            LogoImage = new FFImageLoading.Forms.CachedImage {
                ClassId = "Background",
                Aspect = Aspect.AspectFill,
            };

            // Converts the display height from pixels to device-independent units. For example,
            // 2400 / 3 = 800.
            var deviceHeight = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            var lastSaneHeight = 0.0;

            // Accepts h only when it leaves room for the tags, the footer and a 50-unit margin;
            // otherwise it returns the last accepted height, starting at 0. Example: device 800,
            // tags 200, footer 50 gives a limit of 500. h = 450 is accepted, and a later h = 600
            // returns 450.
            Func<double, double> sanitazeHeight = (double h) => {
                var f = Footer != null ? Footer.Height : 0;
                if (h < deviceHeight - TagsLayout.Height - f - 50) {
                    lastSaneHeight = h;
                }

                return lastSaneHeight;
            };

            // The logo is inset 15 on every side within the accepted height.
            LogoLayout.Children.Add(LogoImage,
                                    Constraint.RelativeToParent((p) => { return 15; }),
                                    Constraint.RelativeToParent((p) => { return 15; }),
            Constraint.RelativeToParent((p) => { return p.Width - 15 - 15; }),
                    Constraint.RelativeToParent((p) => { return sanitazeHeight(p.Height) - 15 - 15; })
                                   );

            TitleLabel = new EscapeTitleLabel();
            // The title is inset 30 left and right, starts 200 above the bottom of the accepted
            // height and is 170 tall, so it ends 30 above that bottom.
            LogoLayout.Children.Add(TitleLabel,
                                    Constraint.RelativeToParent((p) => { return 30; }),
                                    Constraint.RelativeToParent((p) => { return sanitazeHeight(p.Height) - 200; }),
                                    Constraint.RelativeToParent((p) => { return p.Width - 30 - 30; }),
                                    Constraint.RelativeToParent((p) => { return 170; })
                                   );

            CornerImage = new Image {
                StyleClass = new string[] {
                    "ImageCornerImage"
                },
                ClassId = "CornerImage"
            };

            // A 50 × 50 image pinned 15 from the top and right edges.
            LogoLayout.Children.Add(CornerImage,
                                    Constraint.RelativeToParent((p) => { return p.Width - 50 - 15; }),
                                    Constraint.RelativeToParent((p) => { return 15; }),
                                    Constraint.RelativeToParent((p) => { return 50; }),
                                    Constraint.RelativeToParent((p) => { return 50; })
                                   );
        }

		protected override void SetupLoadingLayout()
		{
			// The footer cast assumes DefaultLoadingLayout sets Content to a StackLayout.
			DefaultLoadingLayout();

			if (Resolver.IsRegistered<IEscapeAnnouncementCategoryPageFooter>()) {
				((Content as StackLayout).Children).Add(Resolver.Resolve<IEscapeAnnouncementCategoryPageFooter>() as View);
			}
		}

        protected override void SetupLoadedLayout()
        {
			if (Resolver.IsRegistered<IEscapeAnnouncementCategoryPageFooter>()) {
				// Stored in Footer so that sanitazeHeight subtracts the footer's height.
				Footer = Resolver.Resolve<IEscapeAnnouncementCategoryPageFooter>() as View;

				Content = new StackLayout {
					Spacing = 0,
					Children = {
						new StackLayout {
							// The expanding wrapper gives the logo all the height left above the
							// tags and the footer.
							VerticalOptions = LayoutOptions.FillAndExpand,
							Children = {
								LogoLayout
							}
						},
						TagsLayout,
						Footer
					}
				};

				return;
			}

            Content = new StackLayout {
                Spacing = 0,
                Children = {
                    new StackLayout {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            LogoLayout
                        }
                    },
                    TagsLayout
                }
            };
        }
    }
}
