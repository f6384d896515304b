/*
 * A StackLayout that is shown and hidden by telling an IOverlayManager from the IoC container.
 * When it is built, it copies the stylesheet switch from the current detail navigation page. If a
 * stylesheet is registered, it also attaches a styler that later EnableStylesheet changes are
 * passed to.
 */
using App.Platform.Forms.Pages;
using System;
using Xamarin.Forms;

namespace App.Platform.Forms
{
    public class Overlay : StackLayout
    {
        public interface IOverlayManager
        {
            void NoticeOverlay(Overlay overlay);
            void DiscardOverlay(Overlay overlay);
        }

        protected FSS.Styler styler;

        private Boolean _enableStylesheet;

        public Overlay()
        {
            _enableStylesheet = true;

            // Styling stays enabled unless the main page is a MasterDetailPage whose Detail is the
            // platform NavigationPage.
            var detail = Application.Instance?.MainPage as MasterDetailPage;
            var navPage = detail?.Detail as Pages.NavigationPage;
            if (navPage != null)
            {
                _enableStylesheet = navPage.EnableStylesheet;
            }


            if (Ioc.Resolver.IsRegistered(typeof(FSS.Stylesheet)))
            {
                var node = FSS.Node.Create(Ioc.Resolver.Resolve<FSS.Stylesheet>());
                styler = new FSS.Styler(this, node, _enableStylesheet);
            }
        }


        public float? RealHeight { set; get; }


        public void Show()
        {
            Ioc.Resolver.Resolve<IOverlayManager>().NoticeOverlay(this);

            // With RealHeight set, the overlay sits at the bottom of the requested area:
            // HeightRequest 600 with RealHeight 200 gives a box 200 high starting at y 400.
            if (RealHeight.HasValue)
            {
                Layout(new Rectangle(0, this.HeightRequest - RealHeight.Value, this.WidthRequest, RealHeight.Value));
            }
            else
            {
                Layout(new Rectangle(0, 0, this.WidthRequest, this.HeightRequest));
            }

        }

        public void Hide()
        {
            Ioc.Resolver.Resolve<IOverlayManager>().DiscardOverlay(this);

        }
        public Object Renderer { get; set; }

        public bool InterceptAndroidKeys { get; set; }


        public bool EnableStylesheet
        {
            get => _enableStylesheet;
            set
            {
                _enableStylesheet = value;
                // The styler is null when no stylesheet was registered, so then only the flag
                // changes.
                styler?.EnableStylesheet(_enableStylesheet);
            }
        }
    }
}
