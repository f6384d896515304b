/*
 * Adds border, corner, padding, alignment and return-key settings to an entry as bindable
 * properties. Two of them feed the entry's own properties when they change: XAlign is copied into
 * HorizontalTextAlignment, and IOSReturnKey is mapped through ToReturnType into ReturnType.
 * HasBorder, BorderColor, CornerRadius and Padding are only stored here.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// An entry with a border, inner padding, horizontal text alignment and a choice of return key.
	/// </summary>
	public class ExtendedEntry : Entry
	{
		/// <summary>
		/// These are the keys the return key can show; Join has no ReturnType of that name and maps
		/// to Go.
		/// </summary>
		public enum IOSReturnKeyEnum
		{
			Default,
			Next,
			Done,
			Join
		}

		/// <summary>
		/// The value is copied only when it changes, so setting HorizontalTextAlignment directly
		/// later is not reflected in XAlign.
		/// </summary>
		public static readonly BindableProperty XAlignProperty =
			BindableProperty.Create(nameof(XAlign), typeof(TextAlignment), typeof(ExtendedEntry), TextAlignment.Start,
				propertyChanged: (bindable, oldValue, newValue) => ((ExtendedEntry)bindable).HorizontalTextAlignment = (TextAlignment)newValue);

		public static readonly BindableProperty HasBorderProperty =
			BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(ExtendedEntry), true);

		/// <summary>
		/// It defaults to null, unlike the Color.Default the other controls use, since the type is
		/// nullable.
		/// </summary>
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color?), typeof(ExtendedEntry), null);

		public static readonly BindableProperty CornerRadiusProperty =
			BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(ExtendedEntry), 0f);

		public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedEntry), default(Thickness));

		/// <summary>
		/// As with XAlign, the mapping runs only on change, so the Default value never calls
		/// ToReturnType when the entry is created.
		/// </summary>
		public static readonly BindableProperty IOSReturnKeyProperty =
			BindableProperty.Create(nameof(IOSReturnKey), typeof(IOSReturnKeyEnum), typeof(ExtendedEntry), IOSReturnKeyEnum.Default,
				propertyChanged: (bindable, oldValue, newValue) => ((ExtendedEntry)bindable).ReturnType = ToReturnType((IOSReturnKeyEnum)newValue));

		public TextAlignment XAlign
		{
			get { return (TextAlignment)GetValue(XAlignProperty); }
			set { SetValue(XAlignProperty, value); }
		}

		public bool HasBorder
		{
			get { return (bool)GetValue(HasBorderProperty); }
			set { SetValue(HasBorderProperty, value); }
		}

		public Color? BorderColor
		{
			get { return (Color?)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public float CornerRadius
		{
			get { return (float)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}

		/// <summary>The key shown in place of return; it also sets the entry's <see cref="Entry.ReturnType"/>.</summary>
		public IOSReturnKeyEnum IOSReturnKey
		{
			get { return (IOSReturnKeyEnum)GetValue(IOSReturnKeyProperty); }
			set { SetValue(IOSReturnKeyProperty, value); }
		}

		protected static ReturnType ToReturnType(IOSReturnKeyEnum key)
		{
			switch (key)
			{
				case IOSReturnKeyEnum.Next:
					return ReturnType.Next;
				case IOSReturnKeyEnum.Done:
					return ReturnType.Done;
				case IOSReturnKeyEnum.Join:
					return ReturnType.Go;
				// Default and any value outside the enum both map to ReturnType.Default.
				default:
					return ReturnType.Default;
			}
		}
	}
}
