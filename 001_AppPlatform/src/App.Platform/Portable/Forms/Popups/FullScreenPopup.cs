/*
 * Shows a full-screen overlay that holds an optional content view and closes when tapped anywhere.
 * Showing resets the hiding flag and swaps in the current content. A tap then hides the overlay
 * once.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Forms.Popups;
using Xamarin.Forms;

namespace App.Platform.Forms.Popups
{
    public class FullScreenPopup: Overlay
    {
        private readonly Action _onCancelAction;
        private bool _isHiding = false;
        
        public View Content { get; set; }

        public FullScreenPopup()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(CancelAsync)
            });
        }

        public async Task ShowAsync()
        {
            _isHiding = false;
            // Clears first, so content from an earlier show is removed before the current one is
            // added.
            Children.Clear();

            if (Content != null)
            {
                Children.Add(Content);
            }
            Show();
        }

        protected async void CancelAsync()
        {
             // Stops repeated taps during one hide from calling the cancel action and Hide again;
             // the flag is reset only by the next show.
             if (_isHiding) return;

            _isHiding = true;

            _onCancelAction?.Invoke();
            Hide();
        }
    }
}
