/*
 * A RelativeLayout that runs a command on tap: it attaches one TapGestureRecognizer at
 * construction, and Command reads and writes that recognizer's command.
 */
namespace Member.Base.Views
{
    public class CommandRelativeLayout : Xamarin.Forms.RelativeLayout
    {
        protected Xamarin.Forms.TapGestureRecognizer gestureRecognizer;

        public System.Windows.Input.ICommand Command
        {
            get { return gestureRecognizer.Command; }
            set { gestureRecognizer.Command = value; }
        }

        /// <summary>
        /// A RelativeLayout that supports tapping with a Command
        /// </summary>
        public CommandRelativeLayout()
        {
            gestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();
            this.GestureRecognizers.Add(gestureRecognizer);
        }
    }
}
