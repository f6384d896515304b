/*
 * A label-and-arrow row, built in the constructor, whose text comes from a data binding rather
 * than from model updates.
 */
namespace Member.Base.Cells
{
    using App.Platform.Api.Fields;
    using App.Platform.Forms;
    using App.Platform.Ioc;
    using Xamarin.Forms;

    [Provides(typeof(ArrowCell))]
    public class ArrowCell : App.Platform.Forms.ViewCell
    {
        public ArrowCell()
        {
            this.NameLabel = new Label { StyleClass = new[] { "ArrowCellStackLayoutLabel" } };
            this.View = new StackLayout
            {
                StyleClass = new[] { "ArrowCellStackLayout" },
                Children =
                {
                    this.NameLabel, this.GetArrowImage()
                }
            };
        }

        /// <summary>
        /// Only the first property name is used, bound to the label text; any others are ignored,
        /// and at least one must be passed.
        /// </summary>
        public override void SetBindings(params string[] propNameBindings)
        {
            this.NameLabel.SetBinding(Label.TextProperty, propNameBindings[0]);
        }
    }
}
