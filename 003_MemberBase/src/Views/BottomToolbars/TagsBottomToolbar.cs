/*
 * Shows the current tag's name as the toolbar title, and its left button opens a submenu with one
 * entry per tag from the runtime settings. Choosing an entry stores that tag as current, updates
 * the title, and runs OnTagChanged.
 */
using System.Linq;

using Xamarin.Forms;
using static Member.Base.Api.Tags;
using Member.Base.Services;

namespace Member.Base.Views.BottomToolbars
{
    public class TagsBottomToolbar : BottomToolbar
    {
        public TagsBottomToolbar():base(null,null)
        {
            LeftButton.Command = new Command(ShowBottomMenu);
            LeftButton.IsVisible = true;
            // Null-conditional access leaves the title empty when there are no tags or no current
            // tag.
            TitleLabel.Text = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags?.Current?.Name;

        }

        protected async void ShowBottomMenu()
        {
            var entries = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.All.Select(tag =>
            {
                return new Submenu.SubmenuItem() 
                {   Title = tag.Name,
                    ClassId = tag.Name == App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.Current.Name ? "Selected" : "",
                    Command = new Command(() =>
                    {
                        TagChanged(tag);
                    })
                };

            }).ToList();

            await new Submenu() { Entries = entries }.ShowAsync();
        }

        public System.Action OnTagChanged;

        protected void TagChanged(CombinedTag tag)
        {
            App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.Current = tag;
            // The title is read back from the settings after the write, so it shows what was
            // stored.
            TitleLabel.Text = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.Current.Name;
            OnTagChanged?.Invoke();
        }
    }
}
