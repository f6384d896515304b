/*
 * Table view renderer that removes row dividers when the custom TableView's SeparatorVisibility is
 * None. It checks when the element changes and whenever that property changes.
 */
using System.ComponentModel;
using Android.Content;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using View = Xamarin.Forms.View;
using TableView = App.Platform.Forms.Controls.TableView;
using Android.Graphics.Drawables;

namespace App.Platform.Android.CustomRenderers
{
    public class TableViewRenderer : Xamarin.Forms.Platform.Android.TableViewRenderer
    {
        public TableViewRenderer(Context context) : base(context)
        {
        }

        protected void SetSeparatorVisibility()
        {
            if (Control == null) return;
            // Only None changes anything: the divider becomes a transparent drawable with zero
            // height, and any other value leaves the current divider as it is. The element must be
            // the custom TableView for this cast.
            if ((Element as TableView).SeparatorVisibility == SeparatorVisibility.None)
            {           
                Control.Divider = new ColorDrawable(Color.Transparent);
                Control.DividerHeight = 0;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TableView> ee)
        {
            base.OnElementChanged(ee);
            SetSeparatorVisibility();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == TableView.SeparatorVisibilityProperty.PropertyName)
            {
                SetSeparatorVisibility();
            }
        }
    }

}
