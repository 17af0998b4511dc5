/*
 * Converts between a bool and a tree-grid SelectionMode for bindings. True gives Single, false
 * gives NonSelectedValue, and Inverted flips the bool in both directions.
 */
using System;
using System.Globalization;
using JetBrains.UI.Controls.TreeGrid.Revised;
using JetBrains.UI.Wpf.Converters;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class BooleanToSelectionModeConverter : MarkupConverterBase
  {
    public BooleanToSelectionModeConverter()
    {
      // This is the default for false, so a converter left as is makes rows non-selectable unless
      // the markup sets another mode.
      NonSelectedValue = SelectionMode.NonSelectable;
    }

    public bool Inverted { get; set; }

    public SelectionMode NonSelectedValue { get; set; }

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return null;

      if (targetType != typeof (SelectionMode))
        return null;

      bool boolValue;

      if (value is bool)
        boolValue = (bool) value;
      else
        return null;

      if (Inverted)
        boolValue = !boolValue;

      return boolValue ? SelectionMode.Single : NonSelectedValue;
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (targetType != typeof(bool))
        return null;

      if (!(value is SelectionMode))
        return null;

      // Only Single maps back to true, and NonSelectable or any other mode maps to false, so a
      // NonSelectedValue round-trips as false.
      var boolValue = (SelectionMode) value == SelectionMode.Single;
      if (Inverted)
        boolValue = !boolValue;

      return boolValue;
    }
  }
}
