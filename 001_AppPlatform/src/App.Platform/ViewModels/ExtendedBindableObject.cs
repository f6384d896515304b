using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace App.Platform.ViewModels
{
	/// <summary>
	/// A bindable object whose plain properties notify their bindings through <see cref="SetField{T}"/>.
	/// </summary>
	public class ExtendedBindableObject : BindableObject
	{
		/// <summary>
		/// Stores the value and raises PropertyChanged when it differs from the field's value.
		/// </summary>
		/// <returns>True when the value changed.</returns>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
