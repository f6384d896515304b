/*
 * A Frame that fills its parent with no padding or shadow and exposes Swiped and Tapped events.
 * TriggerSwiped and TriggerTapped raise these events with empty EventArgs.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Forms
{
    public class GestureView : Frame
    {
        /// <summary>
        /// Each event starts with a no-op handler, so Invoke needs no null check.
        /// </summary>
        public event EventHandler Swiped = (a, b) => { };
        public event EventHandler Tapped = (a, b) => { };

        public GestureView()
        {
            VerticalOptions = LayoutOptions.Fill;
            HorizontalOptions = LayoutOptions.Fill;
            Padding = new Thickness(0);
            HasShadow = false;
        }

        public virtual void TriggerSwiped()
        {
            Swiped.Invoke(this, new EventArgs());
        }


        public virtual void TriggerTapped()
        {
            Tapped.Invoke(this, new EventArgs());
        }
    }

}
