/*
 * Locks the current Android activity to the orientations of an element's OrientationEffect while
 * the effect is attached. On detach it puts back the orientations the Forms application supports.
 */
namespace App.Platform.Android.Effects
{
    using System.Linq;

    using App.Platform.Forms.Effects;
    using App.Platform.Ioc;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using Xamarin.Essentials;
    using App.Platform.Android.Utils;

    public class AndroidOrientationEffect : PlatformEffect
    {
        /// <summary>
        /// Kept from OnAttached so that OnDetached resets the same activity even if another one has
        /// become current since.
        /// </summary>
        private global::Android.App.Activity _activity;

        protected override void OnAttached()
        {
            this._activity = Xamarin.Essentials.Platform.CurrentActivity;

            var effect = Element.Effects.FirstOrDefault( x => x is OrientationEffect ) as OrientationEffect;

            if ( effect != null )
            {
                this._activity.RequestedOrientation = effect.Orientations.ToNative();
            }
        }

        protected override void OnDetached()
        {
            this._activity.RequestedOrientation = Resolver.Resolve<App.Platform.Forms.Application>().SupportedIntefaceOrientations.ToNative();
        }
    }
}
