/*
 * Turns a set of allowed interface orientations into the single Android screen orientation that
 * permits them.
 */
using global::Android.Content.PM;

namespace App.Platform.Android.Utils
{
    using App.Platform.Forms;

    public static class OrientationUtils
    {
        /// <summary>
        /// The screen orientation Android is asked for to allow the given interface orientations.
        /// </summary>
        public static ScreenOrientation ToNative( this InterfaceOrientations orientations )
        {
            bool portrait = ( orientations & InterfaceOrientations.Portrait ) != 0;
            bool upsideDown = ( orientations & InterfaceOrientations.PortraitUpsideDown ) != 0;
            bool left = ( orientations & InterfaceOrientations.LandscapeLeft ) != 0;
            bool right = ( orientations & InterfaceOrientations.LandscapeRight ) != 0;
            bool anyPortrait = portrait || upsideDown;
            bool anyLandscape = left || right;

            // Mixed sets hand control to the sensor: Portrait plus LandscapeLeft gives Sensor,
            // while all four flags give FullSensor.
            if ( anyPortrait && anyLandscape )
            {
                return portrait && upsideDown && left && right ? ScreenOrientation.FullSensor : ScreenOrientation.Sensor;
            }

            if ( anyPortrait )
            {
                // Both portrait flags give SensorPortrait, Portrait alone gives Portrait, and
                // PortraitUpsideDown alone gives ReversePortrait; the landscape branch works the
                // same way.
                return portrait && upsideDown ? ScreenOrientation.SensorPortrait : portrait ? ScreenOrientation.Portrait : ScreenOrientation.ReversePortrait;
            }

            if ( anyLandscape )
            {
                return left && right ? ScreenOrientation.SensorLandscape : left ? ScreenOrientation.Landscape : ScreenOrientation.ReverseLandscape;
            }

            // With no flag set, the orientation is left to the system.
            return ScreenOrientation.Unspecified;
        }
    }
}
