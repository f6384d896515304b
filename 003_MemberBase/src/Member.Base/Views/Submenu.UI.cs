/*
 * Builds the submenu: an empty entry list, an items stack placed at the end of the available
 * height, and a tap recognizer on the submenu that runs CancelAsync.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public partial class Submenu
    {
        public Submenu()
        {
            Entries = new List<SubmenuItem>();

            StyleClass = new[] { "Submenu" };
            ClassId = "Submenu";
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            itemsLayout = new StackLayout
            {
                StyleClass = new[] { "SubmenuStackLayoutItems" },
                ClassId = "Items",
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(CancelAsync)
            });
        }
    }
}
