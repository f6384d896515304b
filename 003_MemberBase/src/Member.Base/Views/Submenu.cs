/*
 * Slides a bottom panel of buttons up over the screen, one button per entry with an optional title
 * above, and slides it back down before hiding. Each button runs its entry's command together with
 * ApplyAsync through a CompositeCommand, so any choice also closes the menu. CancelAsync also
 * closes the menu, after first calling the cancel action passed to the constructor. Title and
 * Entries must be set before ShowAsync is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Commands;
using App.Platform.Forms;
using App.Platform.Ioc;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public partial class Submenu : Overlay
    {
        public class SubmenuItem 
        {
            public string Title { get; set; }
            public ICommand Command { get; set; }
            public string StyleId { get; set; } 
            public string ClassId { get; set; } 
        }

        private readonly Action _onCancelAction;

        public List<SubmenuItem> Entries { get; set; }
        public string Title { get; set; }
        protected StackLayout itemsLayout;
        /// <summary>
        /// Set by the first apply or cancel, so further taps during the slide-out animation do not
        /// start a second hide.
        /// </summary>
        private bool _isHiding;
        public Submenu(Action onCancelAction) : this() 
        {
            _onCancelAction = onCancelAction;
        }

        public async Task ShowAsync()
        {
            // The overlay's content is reset to just the items panel, which then receives a
            // separator, the optional title and the buttons.
            Children.Clear();
            Children.Add(itemsLayout);

            itemsLayout.Children.Add(new ContentView 
            { 
                StyleClass = new [] { "SubmenuTopSeparator" },
                ClassId = "TopSeparator"
            });
            if (!String.IsNullOrEmpty(Title))
            {
                itemsLayout.Children.Add(new Label
                {
                    Text = Title,
                });
            }
            foreach (var item in Entries)
            {
                itemsLayout.Children.Add(new Button
                {
                    StyleClass = new[] { "SubmenuStackLayoutItemsButton" },
                    Text = item.Title,
                    Command = new CompositeCommand(
                        item.Command,
                        new Command(ApplyAsync)),
                    StyleId = item.StyleId,
                    ClassId = item.ClassId,  
                });
            }

            base.Show();
            // Forces a layout pass so that Height is measured before it is used as the start
            // offset.
            itemsLayout.ForceLayout();
            // Starts the panel its own height below its resting place, then animates it up to
            // zero.
            itemsLayout.TranslationY = itemsLayout.Height;
            await itemsLayout.TranslateTo(0, 0);
        }

        protected async void ApplyAsync() 
        {
            if (_isHiding) { return; }
            _isHiding = true;
            await HideAsync();
        }
        protected async void CancelAsync() 
        {
            if (_isHiding) { return; }
            _isHiding = true;
            _onCancelAction?.Invoke();
            await HideAsync();
        }

        protected async Task HideAsync() 
        {
            // Reverses the show animation; the overlay is hidden only after the panel has slid
            // out.
            await itemsLayout.TranslateTo(0, itemsLayout.Height);
            Hide();
        }
    }
}
