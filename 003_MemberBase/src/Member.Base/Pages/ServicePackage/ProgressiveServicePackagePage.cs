/*
 * Gives the service package detail page a 16:9 cover image across the top, with the package
 * details filling the rest of the screen below it. The base page still creates the controls and
 * fills them in. This class rearranges them and restyles the title and buy area. Once a package
 * with a video has loaded, it lays that video over the cover image in the same frame.
 */
using System.Collections.Generic;
using System.Linq;
using App.Platform.Forms;
using App.Platform.Ioc;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Member.Base.Services;
using Xamarin.Forms;

namespace Member.Base.Pages.ServicePackage
{
    public class ProgressiveServicePackagePage : ServicePackagePage
    {
        protected override void SetupLayout()
        {
            // Whenever the title text changes, it is passed through UIConfig.ToUpperIfConfigured
            // and given the ProgressiveBold style, so text set later by OnPageLoaded is restyled
            // too.
            TitleLabel.PropertyChanged += (s, e) =>
            {
                // Only Text changes get past here; the StyleClass and ClassId writes below raise
                // their own property changes, which return at once.
                if (e.PropertyName != Label.TextProperty.PropertyName) return;
                TitleLabel.Text = UIConfig.ToUpperIfConfigured(TitleLabel.Text);
                TitleLabel.StyleClass = new List<string> { "ProgressiveBold" };
                TitleLabel.ClassId += " ProgressiveBold";
            };

            BuyButtonLayout.StyleClass = new List<string> { "ProgressiveBottomLayout" };
            BuyButtonLayout.ClassId = "ProgressiveBottomLayout";

            Content = new RelativeLayout
            {
                Children =
                {
                    {
                        new CachedImage
                        {
                            Source = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
                            Aspect = Aspect.AspectFill
                        },
                        Constraint.Constant(0d),
                        Constraint.Constant(0d),
                        Constraint.RelativeToParent(parent => parent.Width),
                        Constraint.RelativeToParent(parent => parent.Width / 16 * 9)
                    },
                    {
                        new StackLayout
                        {
                            StyleClass = new List<string> { "StackLayoutLabelsLayout" },
                            ClassId = "LabelsLayout",
                            Children =
                            {
                                TitleLabel,
                                ExpirationLayout,
                                PriceValueLabel,
                                new ContentView
                                {
                                    StyleClass = new List<string> { "Separator" },
                                    ClassId = "Separator",
                                    StyleId = "Separator"
                                },
                                new ScrollView
                                {
                                    ClassId = "Scroller",
                                    Content = DescriptionLabel
                                },
                                BuyButtonLayout
                            }
                        },
                        Constraint.Constant(0d),
                        Constraint.RelativeToParent(parent => parent.Width / 16 * 9),
                        Constraint.RelativeToParent(parent => parent.Width),
                        Constraint.RelativeToParent(parent => (parent.Height - parent.Width / 16 * 9) + 1)
                    }
                }
            };
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (Model?.Video?.FileUrl == null) return;

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!(Content is RelativeLayout parentLayout)) return;
                // A video view from an earlier load is removed first, since each reload calls this
                // method again; ToList copies the children so removing doesn't alter the sequence
                // being walked.
                foreach (var existingVideo in parentLayout.Children.OfType<SmartVideoView>().ToList())
                    parentLayout.Children.Remove(existingVideo);
                // Added last, the video sits above the cover image in the same 16:9 frame, with
                // the package image as its thumbnail.
                parentLayout.Children.Add(
                    new SmartVideoView
                    {
                        ThumbnailUrl = Model.ServicePackageImageUrl,
                        Url = Model.Video.FileUrl
                    },
                    Constraint.Constant(0d),
                    Constraint.Constant(0d),
                    Constraint.RelativeToParent(parent => parent.Width),
                    Constraint.RelativeToParent(parent => parent.Width / 16 * 9)
                );
            });
        }
    }
}
