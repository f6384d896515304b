/*
 * List pages with a toolbar star that toggles a starred filter and then reloads; the intent-less
 * variant re-applies its empty intent on every UpdateView.
 */
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace Member.Base.Pages
{
    public class AsyncStarredListViewPage<CellType> : AsyncStarredListViewPageWithIntent<EmptyIntent, CellType>
        where CellType : class
    {
        public override void UpdateView()
        {
            base.UpdateView();
            SetIntent(Intent);
        }
    }

    public class AsyncStarredListViewPageWithIntent<TIntent, CellType> : AsyncBaseListViewPageWithIntent<TIntent, CellType>
        where CellType : class
    {
        /// <summary>
        /// Null means the star is off; the toggle only ever sets this to true or null, never false.
        /// </summary>
        protected bool? ShowStarred { get; set; }

        protected override void SetupToolbar()
        {
            ToolbarStarButton = new Button
            {
                StyleClass = new string[] { "ToolbarLayoutButtonEmptyToolbarStarButton" },
                StyleId = "Empty Toolbar Star Button",
                ClassId = "EmptyToolbarStarButton",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            ToolbarStarButton.Command = new Command((x) =>
            {
                // Toggle: null becomes true and true becomes null. The style id, class id and
                // style class then follow the new state before the reload.
                ShowStarred = ShowStarred.HasValue ? (bool?)null : true;
                ToolbarStarButton.StyleId = ShowStarred.HasValue ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                ToolbarStarButton.ClassId = ShowStarred.HasValue ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
                var styleClass = ShowStarred.HasValue ? "ToolbarLayoutButtonFilledToolbarStarButton" : "ToolbarLayoutButtonEmptyToolbarStarButton";

                ToolbarStarButton.StyleClass = new string[] { styleClass };
                Reload();
            });

            // Added before the base toolbar setup runs, so the star comes ahead of any locations
            // button.
            ToolbarElements.Add(ToolbarStarButton);

            base.SetupToolbar();
        }
    }
}
