using System.Windows.Input;
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A search bar whose cancel button runs <see cref="CancelCommand"/> after clearing the text.
	/// The platform reports the cancel button through <see cref="SendCancelPressed"/>.
	/// </summary>
	public class SearchBar : Xamarin.Forms.SearchBar
	{
		public static readonly BindableProperty CancelCommandProperty =
			BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(SearchBar), null);

		public ICommand CancelCommand
		{
			get { return (ICommand)GetValue(CancelCommandProperty); }
			set { SetValue(CancelCommandProperty, value); }
		}

		public void SendCancelPressed()
		{
			Text = string.Empty;
			Unfocus();

			var command = CancelCommand;
			if (command != null && command.CanExecute(null))
			{
				command.Execute(null);
			}
		}
	}
}
