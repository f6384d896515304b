using App.Platform.Ioc;
using Member.Base.Pages.Menu;
using Xamarin.Forms;

namespace Member.Base.Cells
{
	/// <summary>
	/// A row of the menu: the item's title. The tapped row is marked "Current"; a submenu closed
	/// without a choice gives the mark back to the row that had it before.
	/// </summary>
	[Provides(typeof(MenuCell))]
	public class MenuCell : App.Platform.Forms.ViewCell
	{
		private const string CurrentClassId = "Current";

		private static MenuCell current;
		private static MenuCell previous;

		public MenuCell()
		{
			NameLabel = new Label
			{
				StyleClass = new[] { "MenuCellStackLayoutLabel" },
				ClassId = "Title",
			};

			View = new StackLayout
			{
				StyleClass = new[] { "MenuCellStackLayout" },
				Children = { NameLabel },
			};

			Tapped += (sender, e) => Select(this);
		}

		public Item Item => Model as Item;

		protected override void OnModelUpdated(object model)
		{
			var item = model as Item;

			NameLabel.Text = item?.Title;
			View.StyleId = item?.StyleId;
			View.AutomationId = item?.Title?.Replace(" ", "_").ToLower() + "_id";

			if (ReferenceEquals(current, this) || (current == null && item?.InitialClassId == CurrentClassId))
			{
				current = this;
				Mark(this, true);
			}
			else
			{
				Mark(this, false);
			}
		}

		/// <summary>Gives the "Current" mark back to the row that had it before the last tap.</summary>
		public static void RestorePreviousState()
		{
			if (previous == null)
			{
				return;
			}

			Mark(current, false);
			current = previous;
			previous = null;
			Mark(current, true);
		}

		private static void Select(MenuCell cell)
		{
			if (ReferenceEquals(current, cell))
			{
				return;
			}

			Mark(current, false);
			previous = current;
			current = cell;
			Mark(cell, true);
		}

		private static void Mark(MenuCell cell, bool isCurrent)
		{
			if (cell?.View == null)
			{
				return;
			}

			cell.View.ClassId = isCurrent ? CurrentClassId : cell.Item?.ClassId;
			cell.NameLabel.ClassId = isCurrent ? CurrentClassId : "Title";
		}
	}
}
