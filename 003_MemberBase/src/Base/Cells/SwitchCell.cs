/*
 * Builds a settings row with a bound label on the left and a bound switch in a 55-wide right
 * column, plus a thin separator along the bottom. When an availability binding is given, the
 * switch's visibility follows it, and a bound disabled label takes the switch's place whenever the
 * switch is hidden.
 */
using Xamarin.Forms;
using App.Platform.Forms;

namespace Member.Base.Cells
{
  public class SwitchCell : App.Platform.Forms.ViewCell
  {
    public SwitchCell(string labelBinding, string switchBinding, string isAvailableBinding = null, string disabledLabelBinding = null)
    {
      var label = new Label
      {
        StyleClass = new[] { "SwitchCellStackLayoutLabel" },
      };
      var switcher = new Switch
      {
        StyleClass = new[] { "SwitchCellStackLayoutSwitch" },
      };
      var disabledLabel = new Label
      {
        StyleClass = new[] { "SwitchCellStackLayoutLabelDisabled" },
        ClassId = "Disabled",
        IsVisible = false
      };

      label.SetBinding(Label.TextProperty, labelBinding);
      switcher.SetBinding(Switch.IsToggledProperty, switchBinding);
      // disabledLabelBinding is only applied inside this branch, so it has no effect without
      // isAvailableBinding.
      if (isAvailableBinding != null)
      {
        disabledLabel.SetBinding(Label.TextProperty, disabledLabelBinding);
        switcher.SetBinding(Switch.IsVisibleProperty, isAvailableBinding);
        // The disabled label starts hidden and only changes when the switch's IsVisible property
        // raises a change, keeping exactly one of the two shown in the right column.
        switcher.PropertyChanged += (s, e) =>
        {
          if (e.PropertyName == Switch.IsVisibleProperty.PropertyName)
          {
            disabledLabel.IsVisible = !switcher.IsVisible;
          }
        };
      }

      var ruler = new BoxView
      {
        StyleClass = new[] { "CellSeparator" },
        HeightRequest = 0.5d,
        VerticalOptions = LayoutOptions.End,
        HorizontalOptions = LayoutOptions.Fill
      };

      var view = new Grid
      {
        StyleClass = new[] { "SwitchCellStackLayout" },
        ColumnDefinitions = new ColumnDefinitionCollection {
          new ColumnDefinition {Width = GridLength.Star},
          new ColumnDefinition {Width = 55}
        }
      };
      view.Children.Add(label);
      view.Children.Add(switcher, 1, 0);
      view.Children.Add(disabledLabel, 1, 0);
      // The separator sits in row 0, spans both columns and has VerticalOptions End, so it draws
      // along the bottom of the row beneath the label and switch.
      view.Children.Add(ruler, 0, 0);
      Grid.SetColumnSpan(ruler, 2);
      View = view;
    }
  }
}
