/*
 * Provides a list cell base whose Model follows the cell's binding context. Each non-null model is
 * passed to OnModelUpdated and any open swipe actions view is closed, which matters when a cell is
 * reused for another item. Subclasses build their UI in SetupUI and may use the lazily created
 * arrow image.
 */
using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	public class ViewCell : Xamarin.Forms.ViewCell
	{
        /// <summary>
        /// The change callback routes every new binding value through the Model setter, so subclass
        /// updates happen there.
        /// </summary>
        public static BindableProperty ModelProperty =
            BindableProperty.Create("Model", typeof(object), typeof(ViewCell), null, BindingMode.TwoWay, null,
                (bindable, oldValue, newValue) =>
                {
                    ((ViewCell)bindable).Model = newValue;
                    
                }, null, null, null);

        public Label NameLabel { get; set; }
        public TintImage ArrowImage { get; set; }

        internal Controls.ListView ParentListView;
        internal AbsoluteLayout ActionsLayout;
        internal View ActionsView;
        internal View ContentView;

        public ViewCell() : base()
        {
            // Binding to "." ties Model to the BindingContext; it is set before SetupUI runs.
            SetBinding(ModelProperty, new Binding("."));
            SetupUI();
        }

		public object Model
		{
			get
			{
				return GetValue(ModelProperty);
			}
			set
			{
				this.SetValue(ModelProperty, value);
				// A null model skips both the update and the closing of actions.
				if(value != null)
				{
                    OnModelUpdated(value);
                    CloseActionView();
				}
			}
		}

        private void CloseActionView()
        {
            // Only cells whose View is a SwipeToView have an actions view to close.
            if(View is SwipeToView)
            {
                (View as SwipeToView).DismissActionView(); 
            }
        }

        protected virtual void SetupUI()
        {
        }

        protected virtual void OnModelUpdated(object model)
        {
        }

        protected virtual Image GetArrowImage()
        {
            // Created once and kept in ArrowImage, so later calls return the same instance,
            // including one assigned from outside.
            if(ArrowImage == null)
            {
                ArrowImage = new TintImage
                {
                    StyleClass = new[]
                    {
                        "ImageViewCellArrowImage"
                    },
                    ClassId = "ViewCellArrowImage"
                };
            }

            return ArrowImage;
        }

        public bool ShouldHighLight
        {
            get;
            set;
        }

		public virtual void SetBindings(params string[] propNameBindings)
		{
		}
	}
}
