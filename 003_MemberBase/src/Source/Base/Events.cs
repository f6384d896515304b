/*
 * Static login and logout notifications that any code can subscribe to and raise from anywhere.
 */
namespace Member.Base
{
    public class Events
    {
        public delegate void NoParamsEventHandler();

        /// <summary>
        /// Starting each event with an empty delegate lets the Fire methods invoke it with no
        /// subscribers and no null check.
        /// </summary>
        public static event NoParamsEventHandler UserLogIn = delegate { };
        public static event NoParamsEventHandler UserLogOut = delegate { };


		public static void FireUserLogIn()
		{
			UserLogIn();
		}

		public static void FireUserLogOut()
		{
			UserLogOut();
		}
    }
}
