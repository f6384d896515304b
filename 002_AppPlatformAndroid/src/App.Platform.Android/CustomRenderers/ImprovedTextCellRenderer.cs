/*
 * Hides TextCells whose Text is null or empty by collapsing the native cell to zero height and
 * emptying it.
 */
using System;
using App.Platform.Forms.Controls;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Android.CustomRenderers
{
  public class ImprovedTextCellRenderer : TextCellRenderer
  {
      protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Context context)
      {
          // A recycled view that was collapsed here has lost its children, so it is not offered
          // for reuse and the base builds a fresh cell instead.
          var cell = base.GetCellCore(item, convertView != null && convertView.Visibility == global::Android.Views.ViewStates.Gone ? null : convertView, parent, context) as ViewGroup;
          if (String.IsNullOrEmpty((item as TextCell).Text))
          {
              // Hide a TextCell without text.
              cell.Visibility = global::Android.Views.ViewStates.Gone;
              while (cell.ChildCount > 0) cell.RemoveViewAt(0);
              // Remove height to layout and Texts.
              cell.SetMinimumHeight(0);
              cell.SetPadding(0, 0, 0, 0);
          }
          return cell;
      }
  }
}
