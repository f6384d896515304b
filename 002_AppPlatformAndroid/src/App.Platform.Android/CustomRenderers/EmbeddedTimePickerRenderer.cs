/*
 * Renders EmbeddedTimePicker as a native 24-hour TimePicker and keeps its Time in sync in both
 * directions. Element changes reach the picker through UpdateTime, and picker changes come back
 * through OnTimeChanged. The updatingTime flag breaks the loop, since setting Hour and Minute
 * fires OnTimeChanged.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Boolean = Java.Lang.Boolean;
using TimePicker = Android.Widget.TimePicker;

namespace App.Platform.Android.CustomRenderers
{
    public class EmbeddedTimePickerRenderer : ViewRenderer<EmbeddedTimePicker, TimePicker>, TimePicker.IOnTimeChangedListener
    {  
        /// <summary>
        /// True only while UpdateTime writes to the picker; OnTimeChanged ignores callbacks during
        /// that window.
        /// </summary>
        protected bool updatingTime;
        
        protected TimePicker TimePicker => Control;
        
        protected override void OnElementChanged (ElementChangedEventArgs<EmbeddedTimePicker> e)
        {
            base.OnElementChanged (e);
            
            if (Control == null) {
                SetNativeControl (new TimePicker(Context));
            }

            if (e.NewElement != null) {
                TimePicker.SetIs24HourView(Boolean.True);
                TimePicker.SetOnTimeChangedListener (this);
                UpdateTime ();
                                
                // Looks up the framework's internal toggle_mode id by name. The null check covers
                // the case where no view with that id is found; when one is found, it is removed
                // from layout.
                int AndroidSDKInternalResId = this.Resources.GetIdentifier("toggle_mode", "id", "android");
                var hourMinutePicker = base.FindViewById(AndroidSDKInternalResId);
                
                if (hourMinutePicker != null)
                {
                    hourMinutePicker.Visibility = global::Android.Views.ViewStates.Gone;
                }
            }

        }
        
        protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == nameof(EmbeddedTimePicker.Time)) {
                UpdateTime ();
            }
        }

        private void UpdateTime ()
        {
            if (Element == null || Control == null) return;

            updatingTime = true;
            try {
                // Only the Hours and Minutes components are used: 1.02:30 (one day and 2.5 hours)
                // shows 02:30, and seconds are ignored.
                TimePicker.Hour = Element.Time.Hours;
                TimePicker.Minute = Element.Time.Minutes;
            } finally {
                updatingTime = false;
            }
        }
        
        public EmbeddedTimePickerRenderer(Context context) : base(context) {}
        
        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            if (Element == null || Control == null) return;
            if (updatingTime) return;
                       
            // Seconds are set to zero, so a Time that had seconds loses them once the user changes
            // the picker.
            Element.Time = new TimeSpan(hourOfDay, minute, 0);
        }
    }
}
