namespace Member.Base.Views.Base
{
	/// <summary>
	/// LayoutView
	/// </summary>
	public class LayoutView
    {

    }
}
