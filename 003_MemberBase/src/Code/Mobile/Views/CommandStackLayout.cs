/*
 * A StackLayout that runs a command on tap: it attaches one TapGestureRecognizer at construction,
 * and Command reads and writes that recognizer's command.
 */
namespace Member.Base.Views
{
    public class CommandStackLayout : Xamarin.Forms.StackLayout
    {
        protected Xamarin.Forms.TapGestureRecognizer gestureRecognizer;

        public System.Windows.Input.ICommand Command
        {
            get { return gestureRecognizer.Command; }
            set { gestureRecognizer.Command = value; }
        }

        /// <summary>
        /// A StackLayout that supports tapping with a Command
        /// </summary>
        public CommandStackLayout()
        {
            gestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();
            this.GestureRecognizers.Add(gestureRecognizer);
        }
    }
}
