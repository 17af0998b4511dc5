/*
 * A one-way converter that yields true for null or for a value whose ToString() is empty. So ""
 * gives true, but 0 gives false because it prints as "0". ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class IsNullOrEmptyConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value == null || value.ToString().IsNullOrEmpty();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new InvalidOperationException("IsNullOrEmptyConverter can only be used OneWay.");
    }
  }
}
