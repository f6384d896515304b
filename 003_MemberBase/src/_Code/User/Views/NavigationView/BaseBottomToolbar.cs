/*
 * Base stack layout for bottom toolbars, with an overridable title and a no-op Update hook.
 */
using Xamarin.Forms;

namespace Member.Base.Views
{
	public class BaseBottomToolbar : StackLayout
	{
		public virtual string Title { get; set; } = string.Empty;

		public virtual void Update()
		{
		}
	}
}
