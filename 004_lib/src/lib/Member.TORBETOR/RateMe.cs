/*
 * Decides when the rate-the-app alert appears, based on the stored booking count: normally at
 * every multiple of three, and at every multiple of five once the user has pressed later. Pressing
 * later resets the count to zero. Provides registers this as one shared instance in place of the
 * base RateMe.
 */
using App.Platform.Ioc;
using Member.Base;
using Member.Base.Pages.Schedule;

namespace Member.TORBETOR
{
    [Provides(typeof(Base.RateMe), Singleton = true)]
    public class RateMe : Base.RateMe
    {
        protected override bool ShouldShowAlert()
        {
            if (settings.LaterPressed)
            {
                if ((settings.BookingCount % 5) == 0)
                {
                    return true;
                }
            }
            else if ((settings.BookingCount % 3) == 0)
            {
                return true;
            }

            return false;
        }

        protected override void LaterButtonAction()
        {
            settings.BookingCount = 0;
        }
    }
}
