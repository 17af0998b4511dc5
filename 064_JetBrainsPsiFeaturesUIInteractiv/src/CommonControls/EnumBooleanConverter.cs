/*
 * Binds an enum value to a bool by comparing it with the member named in the converter parameter;
 * for example, value Red with parameter "Red" gives true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class EnumBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter,
      CultureInfo culture)
    {
      string parameterString = parameter as string;
      if (parameterString == null)
        return DependencyProperty.UnsetValue;

      if (Enum.IsDefined(value.GetType(), value) == false)
        return DependencyProperty.UnsetValue;

      object parameterValue = Enum.Parse(value.GetType(), parameterString);

      return parameterValue.Equals(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter,
      CultureInfo culture)
    {
      string parameterString = parameter as string;
      // The incoming bool is not read: any call with a string parameter returns the member that
      // parameter names, parsed against the target type.
      return parameterString != null ? Enum.Parse(targetType, parameterString) : DependencyProperty.UnsetValue;
    }
  }
}
