/*
 * Base class for view models, with no state or behavior.
 */
namespace App.Platform.ViewModels
{
    public class BaseViewModel
    {

		public BaseViewModel ()
        {
            
        }
    }
}
