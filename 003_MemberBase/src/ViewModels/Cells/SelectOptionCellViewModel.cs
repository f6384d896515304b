using System.Collections.Generic;
using App.Platform.ViewModels;

namespace Member.Base.ViewModels.Cells
{
    /// <summary>
    /// SelectOptionCellViewModel
    /// </summary>
    public class SelectOptionCellViewModel: ExtendedBindableObject
    {
        private object _selectedItem;
        private string _value;
        private System.Action<object> _callback;
        /// <summary>
        /// Gets or sets the option items.
        /// </summary>
        /// <value>The option items.</value>
        public List<object> OptionItems { get; set; }
        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The callback runs only when SetField returns true, so assigning the value that
                // is already selected does not invoke it again.
                if(SetField(ref _selectedItem, value))
                {
                    _callback?.Invoke(_selectedItem);
                }
            }
        }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get => _value;
            set => SetField(ref _value, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOptionCellViewModel"/> class.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="callback">The callback.</param>
        public SelectOptionCellViewModel(object selectedItem = null, System.Action<object> callback = null)
        {
            _callback = callback;
            // This writes the backing field directly, so the initial selection neither invokes the
            // callback nor raises a change notification.
            _selectedItem = selectedItem;
        }
    }
}
