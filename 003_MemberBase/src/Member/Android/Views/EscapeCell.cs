/*
 * Builds a clipped absolute-layout tile whose subviews are created in SetupUI during construction
 * but are only added and placed on the first size allocation where width and height are both
 * non-negative. Placement uses fixed pixel rectangles taken from that first width and height.
 * Subclasses override SetupUI to create extra views, override AddChildrenAndLayout to place them
 * after calling the base, and override StarButtonClick to react to the star button inside the
 * loading layout.
 */
using App.Platform.Forms.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Work;

namespace Member.Base.Views
{
	public class EscapeCell : AbsoluteLayout
	{
		public CachedImage BackgroundImage { get; set; }
		public EscapeTitleLabel TitleLabel { get; set; }
		public Image CornerImage { get; set; }
		public Button StarButton { get; set; }
		public LoadingStackLayout LoadingLayout { get; set; }

		public virtual bool BackgroundImagePadding{
			get { return false; }
		}

		public EscapeCell()
		{
			SetupUI();
		}

		/// <summary>
		/// Children are added only while the layout is empty, so later size changes keep the
		/// rectangles computed from the first allocation.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			//Skip layout while the cell has a negative width or height
			if (width < 0 || height < 0)
				return;
			
			if (Children.Count == 0)
				AddChildrenAndLayout(width, height);
			
			base.OnSizeAllocated(width, height);
		}

		/// <summary>
		/// Returning false stops each Children.Add call inside AddChildrenAndLayout from asking for
		/// a new layout pass.
		/// </summary>
		protected override bool ShouldInvalidateOnChildAdded(View child)
		{
			return false;
		}

		protected virtual void AddChildrenAndLayout(double width, double height)
		{
			// With padding on a 200x100 cell, the background is at (1,1,198,98) and the title is
			// at (0,40,200,50), ending 10 px above the bottom. The 21 px corner image starts 20 px
			// from the right edge, so 1 px overhangs and is clipped.
			this.Children.Add(BackgroundImage, new Rectangle(BackgroundImagePadding ? 1 : 0, BackgroundImagePadding ? 1 : 0, width - (BackgroundImagePadding ? 2 : 0), height - (BackgroundImagePadding ? 2 : 0)), AbsoluteLayoutFlags.None);
			this.Children.Add(TitleLabel, new Rectangle(0, height - 60, width, 50), AbsoluteLayoutFlags.None);
			this.Children.Add(CornerImage, new Rectangle(width - 20, 0, 21, 21), AbsoluteLayoutFlags.None);
			this.Children.Add(LoadingLayout, new Rectangle(width - 43, 0, 43, 43), AbsoluteLayoutFlags.None);
		}

		protected virtual void SetupUI()
		{
			// Clipping hides the corner image overhang and anything that subclasses place past the
			// cell edges.
			IsClippedToBounds = true;

			// The FFImageLoading crop zooms the source by 1.1 with no offset before AspectFill
			// fills the tile.
			BackgroundImage = new CachedImage
			{
				ClassId = "Background",
				Aspect = Aspect.AspectFill,
				Transformations = new List<ITransformation> { new CropTransformation(1.1, 0, 0) },
			};

            TitleLabel = new EscapeTitleLabel();

            CornerImage = new Image
            {
                StyleClass = new [] { "EscapeCellImageCornerImage" },
                ClassId = "CornerImage"
            };

            StarButton = new Button
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command(StarButtonClick)
            };

            // The star button is not placed directly; it sits inside the 43x43 loading layout,
            // whose WaitFor is awaited by subclasses around star requests.
            LoadingLayout = new LoadingStackLayout
            {
                Children =
                {
                    StarButton
                }
            };
		}

		/// <summary>
		/// Base hook does nothing; subclasses that show a star override it.
		/// </summary>
		protected virtual void StarButtonClick()
		{
		}
	}
}
