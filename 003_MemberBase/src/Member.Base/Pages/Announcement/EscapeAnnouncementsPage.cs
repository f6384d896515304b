/*
 * Extends the announcements page with a tag-filtering bottom toolbar that reloads the page
 * whenever the selected tag changes, and titles the page from its intent.
 */
using Member.Base.Views.BottomToolbars;

namespace Member.Base.Pages.Announcement
{
    public class EscapeAnnouncementsPage : AnnouncementsPage
    {
        protected virtual bool HasBottomToolbar { get => true; }

        protected override void SetupControls()
        {
            base.SetupControls();
            if (HasBottomToolbar)
            {
                BottomToolbar = new TagsBottomToolbar
                {
                    OnTagChanged = () => Reload()
                };

                // When the progressive bottom bar is configured, a rollers toolbar with the same
                // reload hook replaces the plain tags toolbar.
                if (UIConfig.IsProgressiveBottomBar)
                {
                    BottomToolbar = new RollersBottomToolbar().WithTags(() => Reload()).Build();
                }
            }
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();
            Title = Intent.Title;
        }
    }
}
