using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A table view whose separators can be hidden and whose rows can be inset by <see cref="Padding"/>.
	/// </summary>
	public class TableView : Xamarin.Forms.TableView
	{
		public static readonly BindableProperty SeparatorVisibilityProperty =
			BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(TableView), SeparatorVisibility.Default);

		public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(TableView), default(Thickness));

		public TableView()
		{
		}

		public TableView(TableRoot root) : base(root)
		{
		}

		public SeparatorVisibility SeparatorVisibility
		{
			get { return (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); }
			set { SetValue(SeparatorVisibilityProperty, value); }
		}

		public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
	}
}
