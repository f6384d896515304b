/*
 * Empty resource dictionary; it contributes no styles at all.
 */
using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class ProgressiveBookingTrainerPage : ResourceDictionary
    {
    }
}
