/*
 * A one-way converter that yields true only when the bound value is null; anything else, including
 * an empty string, gives false. ConvertBack throws, so a two-way binding fails on write-back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class IsNullConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value == null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
    }

    #endregion
  }
}
