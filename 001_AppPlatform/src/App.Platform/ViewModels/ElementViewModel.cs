/*
 * A bindable view model that carries any model object.
 */
namespace App.Platform.ViewModels
{
	public class ElementViewModel : ExtendedBindableObject {
        public object Model { get; set; }
        
		public ElementViewModel ()
		{
			
		}

        public ElementViewModel(object model) {
            Model = model;
        }
    }    
}
