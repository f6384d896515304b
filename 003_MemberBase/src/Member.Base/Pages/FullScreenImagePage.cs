/*
 * Full-screen viewer for an image passed in as the intent, shown on a black background with an
 * orientation effect. Pinch zooms the image between 1x and 3x, and pan moves it. Both gestures act
 * on the same Image, and each pan step is scaled by the current zoom.
 */
using App.Platform.Forms.Effects;
using App.Platform.Ioc;
using App.Platform.Forms.Pages;
using Xamarin.Forms;

namespace Member.Base.Pages
{
  [Provides(typeof(FullScreenImagePage))]
  public class FullScreenImagePage : AsyncContentPageWithIntent<object>
  {
    Image _imagepopup;
    public FullScreenImagePage()
    {
      BackgroundColor = Xamarin.Forms.Color.Black;
      Effects.Add(new OrientationEffect());
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // Removes the orientation effect added in the constructor once the page leaves.
      Effects.Clear();
    }

    protected override void SetupControls()
    {
      base.SetupControls();

      _imagepopup = new Image
      {
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
      };

      double deltaX = 0;
      double deltaY = 0;

      var panGesture = new PanGestureRecognizer();
      // Pan totals are cumulative within a gesture, so deltaX and deltaY hold the previous totals
      // and only the increase is applied. Example: totals of 10 then 25 at scale 2 move the image
      // by 20 then 30.
      panGesture.PanUpdated += (sender, args) =>
      {
        if (args.TotalX != 0)
          _imagepopup.TranslationX += (args.TotalX - deltaX) * _imagepopup.Scale;
        if (args.TotalY != 0)
          _imagepopup.TranslationY += (args.TotalY - deltaY) * _imagepopup.Scale;

        deltaX = args.TotalX;
        deltaY = args.TotalY;

        if (args.StatusType == GestureStatus.Completed)
        {
          deltaX = 0;
          deltaY = 0;
          // At normal size, a finished pan snaps the image back to the centre.
          if (_imagepopup.Scale == 1)
          {
            _imagepopup.TranslationX = 0;
            _imagepopup.TranslationY = 0;
          }
        }
      };

      var pinch = new PinchGestureRecognizer();
      pinch.PinchUpdated += (sender, args) =>
      {
        // The pinch scale is relative to each update. Example: a current scale of 1.5 and a pinch
        // of 1.2 give 1.7. The result is clamped to the range 1 to 3, and anything at or below 1
        // becomes 1.
        var d = 1 - args.Scale;

        var newScale = _imagepopup.Scale - d;

        if (newScale > 1 && newScale < 3)
          _imagepopup.Scale = newScale;
        else if (newScale >= 3)
          _imagepopup.Scale = 3;
        else
          _imagepopup.Scale = 1;
      };

      _imagepopup.GestureRecognizers.Add(pinch);
      _imagepopup.GestureRecognizers.Add(panGesture);
    }

    protected override void SetupLayout()
    {
      base.SetupLayout();

      Content = new Grid
      {
        Children = { _imagepopup }
      };
    }

    protected override void OnIntentSet()
    {
      base.OnIntentSet();

      // An intent of any other type leaves the image unchanged.
      if (Intent is ImageSource source)
      {
        _imagepopup.Source = source;
      }
    }
  }
}
