/*
 * An announcement category cell that adds a title strip beneath the base cell's background image.
 * The background image fills the cell above a 30-unit title row, and a 30 by 30 loading indicator
 * sits near the top-right corner. The title text comes from the model's Title whenever the model
 * changes.
 */
using System;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;
using App.Platform.Forms.Controls;
using Xamarin.Forms;

namespace Member.Base.Views
{
	public class WELTENEXAnnouncementCategoryCell : EscapeAnnouncementCategoryCell
	{
		public const double TitleLabelHeight = 30;

		public Label TitleLabel { get; set; }


		protected override void SetupUI()
		{
			base.SetupUI();
			TitleLabel = new Label{ ClassId = "Title", VerticalTextAlignment = TextAlignment.Center };
		}

		/// <summary>
		/// Layout example for a 300 by 200 cell: the image area is 300 by 170, the title row sits
		/// at y 170 with height 30, and the loading layout is placed at x 260, y 10.
		/// </summary>
		protected override void AddChildrenAndLayout(double width, double height)
		{
			BackgroundImage.Transformations.Clear();

			var contentLayout = new ExtendedStackLayout
			{
				Children =
				{
					BackgroundImage
				},
			};

			Children.Add(contentLayout, new Rectangle(0, 0, width, height - TitleLabelHeight));

			Children.Add(LoadingLayout, new Rectangle(width - 40, 10, WELTENEXAnnouncementCategoryCell.TitleLabelHeight, WELTENEXAnnouncementCategoryCell.TitleLabelHeight));
			Children.Add(TitleLabel, new Rectangle(0, height - TitleLabelHeight, width, TitleLabelHeight));
		}

		public override void OnModelUpdated(object model)
		{
			base.OnModelUpdated(model);

			// The cast assumes Model is an AnnouncementCategory Index.
			TitleLabel.Text = (Model as Api.Models.Serialize.AnnouncementCategory.Index).Title;
		}
	}
}
