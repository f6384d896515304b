using App.Platform.ViewModels;
using Member.Base.Api.Models.Serialize.Occurrence;

namespace Member.Base.ViewModels.Cells
{
    /// <summary>
    /// OccurrenceIndexViewModel
    /// </summary>
    /// <seealso cref="App.Platform.ViewModels.ElementViewModel" />
    public class OccurrenceIndexViewModel : ElementViewModel
    {
		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		public Index Model { get; set; }

	}
}
